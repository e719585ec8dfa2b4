/*
 * Runs the game's scenes without the Unity player. Main fixes the culture and takes the platform
 * from its first argument when one is given. It then loads scene 0 and hands each line of standard
 * input to Run until input ends. Run turns a command into Input flags held over one or more
 * frames, a message, text typed into a field, a wait, a scene load or a printout of the active
 * objects. It then steps one more frame, or two when that frame swapped the scene, and clears the
 * one-frame key and release flags. The scene builders create every object and component in code
 * through small helpers, and fill private serialized fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: builds its scenes as they were saved, loads the menu, and runs a
/// frame for each command typed on standard input.
/// </summary>
public static class Player
{
	/// <summary>
	/// The folder beside the program's binaries; Menu reads Languages.txt and the ad feed ads.xml
	/// from it.
	/// </summary>
	static string data = Path.Combine(AppContext.BaseDirectory, "Data");

	public static void Main(string[] args)
	{
		// Makes float.Parse of commands such as "wait 0.1", and every printed number, use a dot
		// whatever the system's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (args.Length > 0)
			Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
		Start();
		// Start's frame only built the menu; this one runs its Start methods and first Update
		// before the first command is read.
		PlayerLoop.Frame();
		string line;
		// ReadLine gives null at the end of input, which ends the program; blank lines reach Run
		// and are ignored there.
		while ((line = Console.ReadLine()) != null)
			Run(line);
	}

	// Loads the menu; it starts in the next frame.
	public static void Start()
	{
		// The list index is the build index used by LoadScene and the load command: 0 Menu, 1
		// Piano, 2 Drums, 3 FlurryTest.
		SceneManager.scenes = new List<Action> { Menu, Piano, Drums, FlurryTest };
		SceneManager.LoadScene(0);
		PlayerLoop.Frame();
	}

	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		try
		{
			switch (words[0])
			{
			case "click":
				// Both points start at words[1], so a click presses and releases at one spot: with
				// frames 1 the loop runs two frames at (x, y), the first with mouseDown.
				Touch(words, 1, 1, 1);
				break;
			case "drag":
				// drag x1 y1 x2 y2 holds for 11 frames, moving a tenth of the way each time; drag
				// 600 300 500 300 steps x by -10 per frame.
				Touch(words, 1, 3, 10);
				break;
			case "key":
				Input.keyDown = Enum.Parse<KeyCode>(words[1]);
				break;
			case "send":
				// An optional fourth word is passed as a string, which MonoBehaviour.Send converts
				// to the method's parameter type, so "false" reaches a bool; with no fourth word
				// the value is null.
				Find(words[1]).SendMessage(words[2], words.Length > 3 ? words[3] : null);
				break;
			case "type":
				// The remaining words are rejoined with single spaces and appended, so text
				// already in the field stays.
				Find(words[1]).GetComponent<InputField>().text += string.Join(" ", words.Skip(2));
				break;
			case "wait":
				// Runs one frame fewer than seconds / deltaTime, because the frame after the
				// switch makes up the last one: with deltaTime 0.1, wait 1 runs frames 1 to 9 here
				// plus that one, 10 in all, while wait 0.1 runs only that one.
				for (int frame = 1; frame < float.Parse(words[1]) / Time.deltaTime; frame++)
					PlayerLoop.Frame();
				break;
			case "load":
				SceneManager.LoadScene(int.Parse(words[1]));
				break;
			case "screen":
				PrintScreen(SceneManager.objects.Where(o => o.transform.parent == null).Select(o => o.transform), "");
				break;
			default:
				Console.WriteLine("Unknown command: " + words[0]);
				break;
			}
			// A scene loaded in the frame starts in one more, before the next input, as in Unity.
			List<GameObject> scene = SceneManager.objects;
			PlayerLoop.Frame();
			// LoadPending replaces the objects list, so a different reference means this frame
			// loaded a scene.
			if (SceneManager.objects != scene)
				PlayerLoop.Frame();
		}
		catch (Exception e)
		{
			// A bad number, an unknown key name, a missing word or a missing object prints only
			// its message and abandons the rest of the command; the flags below are still cleared.
			Console.WriteLine(e.Message);
		}
		// Cleared after the frames, so a key press or a release counts in exactly one frame;
		// mouseDown and mouseHeld are cleared in Touch itself.
		Input.keyDown = null;
		Input.mouseUp = false;
	}

	// Presses at one point, moves to the other over the given frames while held, and releases there
	// in the frame that follows.
	static void Touch(string[] words, int from, int to, int frames)
	{
		// All four numbers are parsed before any mouse state is set, so a bad number leaves Input
		// untouched.
		float x1 = float.Parse(words[from]), y1 = float.Parse(words[from + 1]), x2 = float.Parse(words[to]), y2 = float.Parse(words[to + 1]);
		Input.mouseDown = Input.mouseHeld = true;
		for (int frame = 0; frame <= frames; frame++)
		{
			Input.mousePosition = new Vector3(x1 + (x2 - x1) * frame / frames, y1 + (y2 - y1) * frame / frames);
			PlayerLoop.Frame();
			Input.mouseDown = false;
		}
		Input.mouseHeld = false;
		// The release shows in the frame Run steps after Touch returns, and Run clears it after
		// that frame.
		Input.mouseUp = true;
	}

	static GameObject Find(string name)
	{
		GameObject found = GameObject.Find(name);
		// GameObject.Find sees only objects active in the hierarchy, so a hidden panel also gives
		// this error, which Run prints.
		if (found == null)
			throw new ArgumentException("No active object named " + name);
		return found;
	}

	// Each active object, under its parent, with what it shows.
	static void PrintScreen(IEnumerable<Transform> level, string indent)
	{
		foreach (GameObject o in level.Select(t => t.gameObject).Where(o => o.activeSelf))
		{
			string line = indent + o.name;
			Text text = o.GetComponent<Text>();
			InputField field = o.GetComponent<InputField>();
			Image image = o.GetComponent<Image>();
			Animation animation = o.GetComponent<Animation>();
			// Parts are appended in a fixed order: text, field, image and playing clip, then
			// rotation and position only when not zero, as in "DrumBtn sprite=DrumBtn alpha=1
			// at=(-80.0, 150.0)".
			if (text != null)
				line += " \"" + text.text + "\"";
			if (field != null)
				line += " [" + field.text + "]";
			if (image != null)
				line += " sprite=" + (image.sprite == null ? "none" : image.sprite.name) + " alpha=" + image.color.a;
			if (animation != null && animation.playing != null)
				line += " playing=" + animation.playing.name;
			if (!o.transform.eulerAngles.Equals(Vector3.zero))
				line += " rotation=" + o.transform.eulerAngles;
			// The cast holds because every GameObject's transform here is a RectTransform.
			if (!((RectTransform)o.transform).anchoredPosition.Equals(Vector2.zero))
				line += " at=" + ((RectTransform)o.transform).anchoredPosition;
			Console.WriteLine(line);
			PrintScreen(o.transform.children, indent + "  ");
		}
	}

	static void Menu()
	{
		GameObject canvas = Make("Canvas");
		GameManager game = Make("GameManager").AddComponent<GameManager>();
		game.LoadingScreen = Label("LoadingScreen", canvas, "Loading...").gameObject;
		game.LoadingScreen.SetActive(false);
		game.ExitPanel = game.exitPanel = Make("ExitPanel", canvas, false);

		LangLocalization localization = game.gameObject.AddComponent<LangLocalization>();
		localization.MainLogo = Picture("MainLogo", canvas, "Logo").gameObject;
		localization.LocalLogo = Label("LocalLogo", canvas, "").gameObject;
		localization.PianoBtn = Button("PianoBtn", canvas, new Vector2(80, 50));
		localization.DrumBtn = Button("DrumBtn", canvas, new Vector2(-80, 50));
		localization.Exittxt = Label("ExitText", game.ExitPanel, "Do you want to exit?").gameObject;
		localization.yesbtntxt = Label("YesText", game.ExitPanel, "Yes").gameObject;
		localization.nobtntxt = Label("NoText", game.ExitPanel, "No").gameObject;
		// Each line of Languages.txt is a public field name of LangLocalization followed by its
		// values, all separated by '|'; the values go into that field as a string array.
		foreach (string[] language in File.ReadAllLines(Path.Combine(data, "Languages.txt")).Select(l => l.Split('|')))
			typeof(LangLocalization).GetField(language[0]).SetValue(localization, language.Skip(1).ToArray());

		GameObject bannerAds = Make("BannerAds", canvas);
		BannerAdsScript banner = bannerAds.AddComponent<BannerAdsScript>();
		// Each banner image is a child of a bar image; both start with no sprite and alpha 0, and
		// the private fields are filled through Set.
		Set(banner, "topBanner", Picture("TopBanner", Picture("TopBar", bannerAds, null, 0).gameObject, null, 0));
		Set(banner, "bottomBanner", Picture("BottomBanner", Picture("BottomBar", bannerAds, null, 0).gameObject, null, 0));
		Set(banner, "defaultBannerImg", new Sprite { name = "DefaultBanner" });
		banner.bannerType = BannerAdsScript.BannerType.Bottom;
		banner.Analytics_appname = "KidsMusic";
		banner.ParentalGate = Make("ParentalGate", canvas, false);
		banner.parental_questtext = Label("ParentalQuestion", banner.ParentalGate, "");
		banner.parental_inputtext = Make("ParentalAnswer", banner.ParentalGate).AddComponent<InputField>();
		Make("GAv4").AddComponent<GoogleAnalyticsV4>();

		game.XmlCanvas = Make("XmlCanvas");
		// A file URI into the data folder; a test may replace it before the next frame, when the
		// downloader's Start reads it.
		game.XmlCanvas.AddComponent<XmlDownloaderUnityScript>().xmlUrl = new Uri(Path.Combine(data, "ads.xml")).AbsoluteUri;
		ButtonIconScript icon = game.XmlCanvas.AddComponent<ButtonIconScript>();
		icon.interstitialImage = Picture("Interstitial", game.XmlCanvas, null);
		icon.InterstitialAd = icon.interstitialImage.gameObject;
		// The interstitial starts hidden until ButtonIconScript gets an ad with a link.
		icon.InterstitialAd.SetActive(false);
	}

	// Keys are 90 x 200 px, centred at y 120 and x 100, 200, ... 700 for C to B.
	static void Piano()
	{
		Instrument(PlayInstrument.Tap_Type.Play2D);
		string[] notes = { "C", "D", "E", "F", "G", "A", "B" };
		for (int i = 0; i < notes.Length; i++)
			Part("Key" + notes[i], new Vector3(100 + 100 * i, 120), "Piano" + notes[i]).AddComponent<BoxCollider2D>().size = new Vector2(90, 200);
		Find("KeyC").AddComponent<StopAnim>();
	}

	// Drums are 140 px boxes centred at y 120 and x 160, 320, 480, 640; the globe that spins is at
	// the top.
	static void Drums()
	{
		Instrument(PlayInstrument.Tap_Type.Play3D);
		string[] drums = { "Snare", "Tom", "Cymbal", "BassDrum" };
		for (int i = 0; i < drums.Length; i++)
			Part(drums[i], new Vector3(160 + 160 * i, 120), drums[i]).AddComponent<BoxCollider>().size = new Vector3(140, 140, 40);
		GameObject globe = Make("Globe");
		globe.transform.position = new Vector3(400, 400);
		globe.AddComponent<TouchToRotate>();
		// The Rigidbody makes PlayerLoop.Frame turn the globe by its angularVelocity each frame.
		globe.AddComponent<Rigidbody>();
	}

	static void FlurryTest()
	{
		Make("FlurryTest").AddComponent<FlurryAnalyticsTest>();
	}

	// The camera shows the screen's pixels as world units; the characters stand behind the parts.
	static void Instrument(PlayInstrument.Tap_Type type)
	{
		GameObject camera = Make("Camera");
		// With the camera at (400, 240) and orthographicSize 240 on the 800 x 480 screen,
		// ScreenToWorldPoint scales by 2 * 240 / 480 = 1, so a pixel maps to the same world
		// coordinates.
		camera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10);
		camera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
		PlayInstrument instrument = camera.AddComponent<PlayInstrument>();
		instrument.type = type;
		// Bit 8, the layer that Part gives each key or drum.
		instrument.DetectionLayer = 1 << 8;
		instrument.CharacterParent = Make("CharacterParent").transform;
		string[] characters = { "Bear", "Bunny", "Cat" };
		foreach (string name in characters)
		{
			// Only the first character, Bear, starts active.
			GameObject character = Make(name, instrument.CharacterParent.gameObject, name == characters[0]);
			character.AddComponent<CharacerAnimation>();
			// The first clip, Idle, becomes the default and starts playing, so the screen prints
			// Bear playing=BearIdle.
			Animate(character, "Idle", "Dance", "Jump").Play();
		}
		instrument.charSprites = characters.Select(name => new Sprite { name = name }).ToArray();
		instrument.Char_Change_Btn = Picture("CharChangeBtn", null, characters[1]);
	}

	static GameObject Part(string name, Vector3 position, string sound)
	{
		GameObject part = Make(name);
		part.layer = 8;
		part.transform.position = position;
		// A 0.3 s clip keeps AudioSource.isPlaying true for three frames of 0.1 s.
		part.AddComponent<AudioSource>().clip = new AudioClip { name = sound, length = 0.3f };
		Animate(part, "Press");
		return part;
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		GameObject made = new GameObject(name);
		if (parent != null)
			made.transform.parent = parent.transform;
		made.SetActive(active);
		return made;
	}

	static Animation Animate(GameObject animated, params string[] clips)
	{
		Animation animation = animated.AddComponent<Animation>();
		foreach (string clip in clips)
			animation.AddClip(new AnimationClip { name = animated.name + clip }, clip);
		// The first added clip becomes the default; every caller passes at least one, which First
		// needs.
		animation.clip = animation.Cast<AnimationState>().First().clip;
		return animation;
	}

	static Image Picture(string name, GameObject parent, string sprite, float alpha = 1)
	{
		Image image = Make(name, parent).AddComponent<Image>();
		image.sprite = sprite == null ? null : new Sprite { name = sprite };
		image.color = new Color(1, 1, 1, alpha);
		return image;
	}

	static Text Label(string name, GameObject parent, string text)
	{
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static RectTransform Button(string name, GameObject parent, Vector2 anchoredPosition)
	{
		RectTransform button = (RectTransform)Picture(name, parent, name).transform;
		button.anchoredPosition = anchoredPosition;
		return button;
	}

	// Sets a private [SerializeField], as a scene load does.
	static void Set(object target, string field, object value)
	{
		// Looks the field up on the runtime type only, so a private field declared in a base class
		// is not found.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
