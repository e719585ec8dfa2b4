/*
 * Draws a two-row grid of test buttons that send Flurry events, so each call of the analytics
 * wrapper can be tried by hand on a device. Each event name ends with the platform name, so the
 * timed start and end buttons share one name and pair up on the same device; Escape quits the app.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryAnalyticsTest : MonoBehaviour {
	
	/*====================================================================================================
	* Private Members
	*===================================================================================================*/
	/// <summary>
	/// Button width fits three buttons and four 10-pixel gaps: (min side - 40) / 3, e.g. 720
	/// gives 226.7 each.
	/// </summary>
	private float _buttonWidth = (Mathf.Min(Screen.height, Screen.width) - 40f) / 3.0f;
	/// <summary>
	/// Rows sit at y 100 and 200 and are 60 px tall, leaving a 40 px gap between them.
	/// </summary>
	private float _buttonHeight = 60f;
	
	/*====================================================================================================
	* Private Methods
	*===================================================================================================*/
	
	/*----------------------------------GUI METHODS----------------------------------*/
	private void OnGUI()
	{
		if(GUI.Button(new Rect(10, 100, _buttonWidth, _buttonHeight), "Log Event"))
		{
			FlurryAnalytics.Instance().LogEvent("TEST_EVENT_NO_PARAMS_" + Application.platform.ToString());
		}
		
		// Columns start at 10, 20 + w and 30 + 2w, leaving 10 px between buttons of width w.
		if(GUI.Button(new Rect(20 + _buttonWidth, 100, _buttonWidth, _buttonHeight), "Log Event\n(With params)"))
		{
			Dictionary<string, string> paramMap = new Dictionary<string, string>();
			paramMap.Add("key0", "val0");
			paramMap.Add("key1", "val1");
			paramMap.Add("key2", "val2");
			
			FlurryAnalytics.Instance().LogEvent("TEST_EVENT_WITH_PARAMS_" + Application.platform.ToString(), paramMap, false);
		}
		
		if(GUI.Button(new Rect(30 + 2*_buttonWidth, 100, _buttonWidth, _buttonHeight), "Log Timed Event"))
		{
			FlurryAnalytics.Instance().LogTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString());
		}
		
		if(GUI.Button(new Rect(10, 200, _buttonWidth, _buttonHeight), "Log Timed Event\n(With params)"))
		{
			Dictionary<string, string> paramMap = new Dictionary<string, string>();
			paramMap.Add("key0", "val0");
			paramMap.Add("key1", "val1");
			paramMap.Add("key2", "val2");
			
			FlurryAnalytics.Instance().LogTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString(), paramMap);
		}
		
		if(GUI.Button(new Rect(20 + _buttonWidth, 200, _buttonWidth, _buttonHeight), "End Timed Event"))
		{
			// Ends the timed event started by either timed button, since both use the same name.
			FlurryAnalytics.Instance().EndTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString());
		}
		
		// Same event name as above, with its own end-only parameters.
		if(GUI.Button(new Rect(30 + 2*_buttonWidth, 200, _buttonWidth, _buttonHeight), "End Timed Event\n(With params)"))
		{
			Dictionary<string, string> paramMap = new Dictionary<string, string>();
			paramMap.Add("end_key0", "end_val0");
			paramMap.Add("end_key1", "end_val1");
			paramMap.Add("end_key2", "end_val2");
			
			FlurryAnalytics.Instance().EndTimedEvent("TEST_EVENT_TIMED_" + Application.platform.ToString(), paramMap);
		}
		
		
	}//OnGUI
	
	/*----------------------------------UPDATE----------------------------------*/
	private void Update()
	{
		
		/* Quit the application */
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			Application.Quit();
		}
	}//Update
	
	
}//FlurryAnalyticsTest
