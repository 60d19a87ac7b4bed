/*
 * Draws a debug line at the bottom-left of the screen showing average ping, render and fixed-step
 * rates, and the resource version. Ping samples arrive through the static AddPingValue. Update
 * counts rendered frames and FixedUpdate counts fixed steps, and OnGUI shows the results. The GUI
 * styles are static and shared by all instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetWorkPing : MonoBehaviour
{
	static GUIStyle pingStyle = new GUIStyle();
	static float m_perPingValue = 0f;
	static List<float> m_listPingValue = new List<float>();
	int m_intInterval = 0;

	/// <summary>
	/// Keeps a window of the last five samples: after 0.1 to 0.5, a new 0.6 drops 0.1 and the
	/// average becomes 0.4. The colour follows the newest sample, not the average, and turns red
	/// above 0.5.
	/// </summary>
	public static void AddPingValue(float value)
	{
		if (m_listPingValue.Count >= 5)
			m_listPingValue.RemoveAt(0);
		m_listPingValue.Add(value);
		float tempTatol = 0;

		for(int i=0; i<m_listPingValue.Count; i++)
		{
			tempTatol = m_listPingValue[i] + tempTatol;
		}

		m_perPingValue = tempTatol / m_listPingValue.Count;

		if(value > 0.5f)
		{
			pingStyle.fontSize = 20;
			pingStyle.normal.textColor = new Color(1f, 0f, 0f);
		}
		else
		{
			pingStyle.fontSize = 20;
			pingStyle.normal.textColor = new Color(0f, 1f, 0f);
		}
	}

	double renderLastInterval;
	int renderFrames;
	double renderfps;
	public double renderInterval = 0.5;
	
	double logicLastInterval;
	int logicFrames;
	double logicfps;
	public double logicInterval = 0.5;
	
	static GUIStyle renderFpsStyle = new GUIStyle();
	static GUIStyle logicFpsStyle = new GUIStyle();

	// Use this for initialization
	void Start()
	{
		pingStyle.fontSize = 20;
		pingStyle.normal.textColor = new Color(0f, 1f, 0f);

		renderFpsStyle.fontSize = 20;
		logicFpsStyle.fontSize = 20;
	}

	// Update is called once per frame
	void Update()
	{
		renderFrames++;
		
		float timeNow = Time.realtimeSinceStartup;
		// Frames are counted until more than renderInterval real seconds pass, e.g. 30 frames over
		// 0.5 s gives 60. The first window runs from startup, since renderLastInterval starts at
		// 0.
		if (timeNow > renderLastInterval + renderInterval)
		{
			renderfps = renderFrames / (timeNow - renderLastInterval);
			renderFrames = 0;
			renderLastInterval = timeNow;
		}
	}

	void FixedUpdate()
	{
		logicFrames++;
		
		// This is measured against real time, so the result is fixed steps per real second.
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > logicLastInterval + logicInterval)
		{
			logicfps = logicFrames / (timeNow - logicLastInterval);
			logicFrames = 0;
			logicLastInterval = timeNow;
		}
	}
	
	void OnGUI()
	{
		if (renderfps > 10)
		{
			renderFpsStyle.normal.textColor = new Color(0f, 1f, 0f);
		}
		else
		{
			renderFpsStyle.normal.textColor = new Color(1f, 0f, 0f);
		}
		
		if (logicfps > 5)
		{
			logicFpsStyle.normal.textColor = new Color(0f, 1f, 0f);
		}
		else
		{
			logicFpsStyle.normal.textColor = new Color(1f, 0f, 0f);
		}
		
		GUI.Label(new Rect(175, Screen.height - 30, 100f, Screen.height), "rps:" + renderfps.ToString("0"), renderFpsStyle);
		GUI.Label(new Rect(115, Screen.height - 30, 100f, Screen.height), "lps:" + logicfps.ToString("0"), logicFpsStyle);
		GUI.Label(new Rect(10, Screen.height - 30, 100f, Screen.height), "ping:" + m_perPingValue.ToString("0.000"), pingStyle);
		
		GUI.Label(new Rect(240, Screen.height - 30, 100f, Screen.height), "resV:" + Resource.UpdateParmsData.version, logicFpsStyle);
	}
}
