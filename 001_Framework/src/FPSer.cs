/*
 * Measures the average frame rate: Update adds timeScale divided by deltaTime and counts frames,
 * and a coroutine started in Start turns the sum into fps every frequency seconds and resets it.
 * FPSstr formats fps with nbDecimal places, clamped to 0 to 10, and caches the string until the
 * next sample.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FPSer : MonoBehaviour {
	public float frequency = 0.5f;
	public int nbDecimal = 1;
	private float accum = 0f;
	private int frames = 0;
	private string m_sFPS = "";
    private bool isRecordRoList = true;
    private List<string> fpsResults = new List<string>();

	
    public string FPSstr
    {
        get
        {
		    if (string.IsNullOrEmpty(m_sFPS))
            {
                m_sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10)) + "FPS";
            }
            return m_sFPS;
        }
    }

	#region UNITY_FUNC
	void Start () {
        StartCoroutine(FPS());
	}
		
	// Update is called once per frame
	void Update () {
		accum += Time.timeScale / Time.deltaTime;
		++frames;
	}

	#endregion

	#region PRIVATE_FUNC
	
	IEnumerator FPS()
	{
		while(true)
		{	
            fps = accum/frames;
			m_sFPS = "";
			accum = 0f;
			frames = 0;
			yield return new WaitForSeconds(frequency);
		}
	}

	#endregion

    #region 调试窗口
    public float fps = 0;
    #endregion
}
