/*
 * Shows a draggable on-screen window with the current FPS, an FPS figure sampled ten times less
 * often, total allocated memory, and a button that opens a log viewer. Awake stores the static
 * Self, adds two FPSer components and hides the object. OnEnable sets their sampling intervals and
 * restarts a coroutine that tints the window by FPS. OnGUI draws the window on each GUI pass and
 * keeps its rect on screen.
 */
using UnityEngine;
using UnityEngine.Profiling;
using System.Collections;

public class DebugReportGUI : MonoBehaviour
{
	public Rect startRect = new Rect(0f, 0f, 200, 130);
	public bool updateColor = true;
	public bool allowDrag = true;
	public float frequency = 0.5F;
	public int nbDecimal = 1;

	private float accum = 0;
	private int frames = 0;
	private Color color = Color.white;
	private string sFPS = "";
	private GUIStyle style;
	public FPSer fpser;
	public FPSer fpser10s;

	public static DebugReportGUI Self;

	void Awake()
	{
		Self = this;
		fpser = gameObject.AddComponent<FPSer>();
		fpser10s = gameObject.AddComponent<FPSer>();
		ShowWindow(false);
	}

	void OnEnable()
	{
		// Stops any earlier FPSColor loop so that re-enabling never runs two loops at once.
		StopAllCoroutines();
		fpser.frequency = frequency;
		fpser10s.frequency = frequency * 10f;

		StartCoroutine(FPSColor());
	}

	IEnumerator FPSColor()
	{
		float fps = 0f;
		while (true)
		{
			fps = fpser.fps;
			// The thresholds are inclusive: 45 gives green, 20 gives yellow and 8 gives red.
			color = fps >= 30 ? Color.green : (fps <= 10 ? Color.red : Color.yellow);
			yield return new WaitForSeconds(frequency);
		}
	}

	void OnGUI()
	{
		if (style == null)
		{
			style = new GUIStyle(GUI.skin.label);
			style.normal.textColor = Color.white;
			style.alignment = TextAnchor.MiddleCenter;
		}

		GUI.color = updateColor ? color : Color.white;

		startRect = GUI.Window(0, startRect, DoMyWindow, "Debug Window");

		// The clamping runs after GUI.Window because dragging can leave the returned rect partly
		// off screen.
		if (startRect.x < 0)
		{
			startRect.x = 0;
		}

		if (startRect.x + startRect.width > Screen.width)
		{
			startRect.x = Screen.width - startRect.width;
		}

		if (startRect.y < 0)
		{
			startRect.y = 0;
		}

		if (startRect.y + startRect.height > Screen.height)
		{
			startRect.y = Screen.height - startRect.height;
		}
	}



	void DoMyWindow(int windowID)
	{
		var fps = fpser.FPSstr;
		var fps10s = fpser10s.FPSstr;
		// Converts bytes to MiB; nbDecimal is clamped to 0–10 and used as the format precision, so
		// 1 gives "f1".
		var mem = ((float)Profiler.GetTotalAllocatedMemory() / 1024 / 1024).ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));

		// Placeholder {3} is the slow sampler's interval; a frequency of 0.5 prints "5.0".
		var str = string.Format("{0} {1}({3}s) {2}MEM ", fps, fps10s, mem, fpser10s.frequency.ToString("f1"));
		GUILayout.Label(str, style);

		if (GUILayout.Button("LogViewer")) {
			// Opens only when a Reporter instance exists and is not already shown, calling doShow
			// on the Reporter on this GameObject.
			if (Reporter.Self && !Reporter.Self.show) {
				GetComponent<Reporter>().doShow();
			}
		}

		if (allowDrag) GUI.DragWindow(new Rect(0, 0, Screen.width, Screen.height));
	}
	
	public void ShowWindow(bool b)
	{
		enabled = b;
		gameObject.SetActive(b);
	}
}
