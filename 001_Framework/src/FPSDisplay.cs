/*
 * Shows a smoothed frames-per-second figure in the lower-left corner of the screen. Update folds
 * each frame's duration into a running average, and OnGUI turns that average into a rounded fps
 * label using a 30-point black style.
 */
using UnityEngine;


public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;

    private GUIStyle outStyle;
    private Rect fpsRect;
    private Rect codeVesionRect;
    private Rect resVesionRect;

    void Start()
    {
        int sw = Screen.width;
        int sh = Screen.height;
        // With LowerLeft alignment, ending this rect 20 pixels above the screen bottom places the
        // label 20 pixels above the bottom edge.
        fpsRect = new Rect(0, 0, sw, sh - 20);
        codeVesionRect = new Rect(0, 0, sw, sh - 10);
        resVesionRect = new Rect(0, 0, sw, sh);

        
        outStyle = new GUIStyle();
        outStyle.alignment = TextAnchor.LowerLeft;
        outStyle.normal.textColor = Color.black;
        outStyle.fontStyle = FontStyle.Normal;
        outStyle.fontSize = 30;

    }	

	void Update()
	{
        // This is a moving average with weight 0.1: an average of 0.016 and a 0.026 s frame give
        // 0.016 + 0.001 = 0.017.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps); 

        GUI.Label(fpsRect, string.Format("({0:0.} fps)", fps), outStyle);
    }
    
}
