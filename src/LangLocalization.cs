/*
 * Translates the menu when the device language is one of sixteen listed. Start matches the system
 * language name against the array fields; a match passes that array to Localize, and any other
 * language keeps the main logo.
 */
using UnityEngine;
using UnityEngine.UI;

public class LangLocalization : MonoBehaviour {
	public GameObject MainLogo;
	public GameObject LocalLogo;
	public RectTransform DrumBtn;
	public RectTransform PianoBtn;
	public GameObject Exittxt;
	public GameObject yesbtntxt;
	public GameObject nobtntxt;

	/// <summary>
	/// Each array needs at least four entries: logo text, exit prompt, yes label and no label, in
	/// that order.
	/// </summary>
	public string[]
		French,
		Spanish,
		Chinese,
		Japanese,
		Korean,
		German,
		Italian,
		Portuguese,
		Danish,
		Greek,
		Indonesian,
		Norwegian,
		Russian,
		Swedish,
		Turkish,
		Vietnamese;
	void Start() {
		switch (Application.systemLanguage.ToString()) {
		case "French": 
			Localize(French);
			break;
		case "Spanish": 
			Localize(Spanish);
			break;
		case "Chinese": 
			Localize(Chinese);
			break;
		case "Japanese": 
			Localize(Japanese);
			break;
		case "Korean": 
			Localize(Korean);
			break;
		case "German": 
			Localize(German);
			break;
		case "Italian": 
			Localize(Italian);
			break;
		case "Portuguese": 
			Localize(Portuguese);
			break;
		case "Danish": 
			Localize(Danish);
			break;
		case "Greek": 
			Localize(Greek);
			break;
		case "Indonesian": 
			Localize(Indonesian);
			break;
		case "Norwegian": 
			Localize(Norwegian);
			break;
		case "Russian": 
			Localize(Russian);
			break;
		case "Swedish": 
			Localize(Swedish);
			break;
		case "Turkish": 
			Localize(Turkish);
			break;
		case "Vietnamese": 
			Localize(Vietnamese);
			break;
		default: 
			// Unlisted languages show the main logo and leave the texts as authored.
			LocalLogo.SetActive(false);
			MainLogo.SetActive(true);
			break;
		}
	}
	
	void Localize(string[] LangArray) {
		// The localized layout moves the two buttons to fixed spots 160 units apart at height 150.
		DrumBtn.anchoredPosition = new Vector3 (-80f, 150f, 0);
		PianoBtn.anchoredPosition = new Vector3 (80f, 150f, 0);
		LocalLogo.SetActive(true);
		MainLogo.SetActive(false);
		LocalLogo.GetComponent<Text>().text = LangArray[0];
		Exittxt.GetComponent<Text>().text = LangArray[1];
		yesbtntxt.GetComponent<Text>().text  = LangArray[2];
		nobtntxt.GetComponent<Text>().text = LangArray[3];
	}
}
