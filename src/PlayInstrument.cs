/*
 * Plays an instrument scene: each tap is raycast from this camera, in 3D or 2D by type, and a hit
 * object plays its sound and animation. Every fifth hit changes the active character's animation,
 * and CharChange cycles which child of CharacterParent is shown. Escape returns to scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayInstrument : MonoBehaviour
{
	public enum Tap_Type {Play2D, Play3D};
	public Tap_Type type;
	public LayerMask DetectionLayer;
	Camera InstrumentCamera;
	RaycastHit hit;
	Ray mousepos3D;
	RaycastHit2D hit2d;
	Vector2 mousepos2D;

	public Transform CharacterParent;
	/// <summary>
	/// Index of the character CharChange shows next; starts at 1 because Start makes child 0
	/// active.
	/// </summary>
	int charcounter=1;
	GameObject[] characters;
	[HideInInspector] public CharacerAnimation ActiveCharacter;
	/// <summary>
	/// Counts hits from 1; the fifth hit resets it and calls ChangeAnim, so hits 5, 10, 15 change
	/// the animation.
	/// </summary>
	int tapcount=1;
	public Sprite[] charSprites;
	public Image Char_Change_Btn;
	public GameObject bannerAds;      

	// Use this for initialization
	void Start ()
	{
		InstrumentCamera = GetComponent<Camera>();

		characters = new GameObject[CharacterParent.childCount];

		for(var i=0; i<characters.Length; i++)
		{
			characters[i] = CharacterParent.GetChild(i).gameObject;
		}

		ActiveCharacter = characters[0].GetComponent<CharacerAnimation>();
	}

	public void CharChange()
	{

		for(var i=0; i<characters.Length; i++)
		{
			if(i == charcounter)
			{
				characters[i].gameObject.SetActive(true);
				ActiveCharacter = characters[i].GetComponent<CharacerAnimation>();
			}
			else{
				characters[i].gameObject.SetActive(false);
			}
		}

		if(charcounter == characters.Length-1)
		{
			charcounter=0;
		}
		else{
			charcounter++;
		}
		// The button shows the sprite of the character the next tap will bring up, so charSprites
		// needs one sprite per character.
		Char_Change_Btn.sprite = charSprites[charcounter];

	}

	void Play2dInstrument()
	{
		if (tapcount < 5) {
			tapcount++;	
		} else {
			tapcount = 1;
			ActiveCharacter.ChangeAnim();
		}
		hit2d.collider.gameObject.GetComponent<AudioSource>().Play();
		hit2d.collider.gameObject.GetComponent<Animation>().Play();
	}

	void Play3dInstrument()
	{
		if (tapcount < 5) {
			tapcount++;	
		} else {
			tapcount = 1;
			ActiveCharacter.ChangeAnim();
		}
		hit.collider.gameObject.GetComponent<AudioSource>().Play();
		hit.collider.gameObject.GetComponent<Animation>().Play();
	}

	public void Back()
	{
		SceneManager.LoadScene(0);
	}

	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Back();
		}

		if (Input.GetMouseButtonDown (0))
		{
			if(type == Tap_Type.Play3D)
			{
				mousepos3D = InstrumentCamera.ScreenPointToRay(Input.mousePosition);
				Debug.DrawRay(mousepos3D.origin, mousepos3D.direction*5000);
				
				if (Physics.Raycast (mousepos3D, out hit, 1000, DetectionLayer))
				{
					Play3dInstrument();
				}
			}
			else if(type == Tap_Type.Play2D)
			{
				mousepos2D = InstrumentCamera.ScreenToWorldPoint(Input.mousePosition);
				// A zero direction makes the 2D raycast test only the tapped point.
				hit2d = Physics2D.Raycast(mousepos2D, Vector2.zero, 1000, DetectionLayer);
				
				if (hit2d.collider != null)
				{
					Play2dInstrument();
				}
			}
		}

		// In 3D mode a held press replays a hit object once its sound has finished, so holding
		// keeps it playing.
		if (Input.GetMouseButton (0))
		{
			if(type == Tap_Type.Play3D)
			{
				mousepos3D = InstrumentCamera.ScreenPointToRay(Input.mousePosition);
				Debug.DrawRay(mousepos3D.origin, mousepos3D.direction*5000);
				
				if (Physics.Raycast (mousepos3D, out hit, 1000, DetectionLayer))
				{
					if(!hit.collider.gameObject.GetComponent<AudioSource>().isPlaying)
					{
						Play3dInstrument();
					}
				}
			}
		}
	}
}
