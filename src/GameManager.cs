/*
 * Runs the menu scene: Piano and Drums show the loading screen and load scenes 1 and 2, and Update
 * turns Escape into closing an open interstitial or opening the exit panel. The static flags are
 * shared with other scripts and read each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	public GameObject LoadingScreen;
	public GameObject ExitPanel;
	public GameObject XmlCanvas;
	public bool exited;
	public GameObject exitPanel;
	/// <summary>
	/// Statics outlive scene loads, so Start resets them each time this scene opens.
	/// </summary>
	public static bool isplaybtnclicked=false;
	public static bool exitapp,backpressed;

	// Use this for initialization
	void Start ()
	{
		isplaybtnclicked = false;
		exitapp = false;
		backpressed = false;
	}

	public void Piano()
	{
		isplaybtnclicked = true;
		XmlCanvas.SetActive(false);
		LoadingScreen.SetActive(true);
		SceneManager.LoadScene(1);
	}

	public void Drums()
	{
		isplaybtnclicked = true;
		XmlCanvas.SetActive(false);
		LoadingScreen.SetActive(true);
		SceneManager.LoadScene(2);
	}

	// Update is called once per frame
	void Update ()
	{

		Debug.Log ("Update");
		if (Input.GetKeyDown (KeyCode.Escape) && !isplaybtnclicked && Application.loadedLevel < 1) {

			// Back while an interstitial shows closes it through ButtonIconScript instead of
			// asking to exit.
			if (ButtonIconScript.interstitialAdsShowing) {
				backpressed = true;
				XmlCanvas.GetComponent<ButtonIconScript> ().InterstialAdClickedOrClosed (false);
			} else {
				exitapp = true;
			}
				
		} else if (isplaybtnclicked && Input.GetKeyDown (KeyCode.Escape) && Application.loadedLevel < 1) {
			Application.LoadLevel (0);
		}
			

		if (exitapp) {
			exitapp = false;
			backpressed = false;
			// exited keeps the panel from being reopened every frame; cancel clears it.
			if (!exited) {
				exited = true;
				exitPanel.SetActive (true);
				XmlCanvas.GetComponent<ButtonIconScript> ().InterstialAdClickedOrClosed (false);
			}
		}
			

		// A back press that closed an interstitial opens no dialog.
		if(Input.GetKeyDown(KeyCode.Escape) && !backpressed)
		{
			ExitPanel.SetActive(true);
		}
	}

	public void exit()
	{
		Debug.Log ("Exit");
		Application.Quit();
	}

	public void cancel()
	{
		Debug.Log ("Cancel");
		exited = false;
		ExitPanel.SetActive(false);
	}
}
