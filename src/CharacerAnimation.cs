using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cycles a character through every clip on its Animation component, one clip per call.
/// </summary>
public class CharacerAnimation : MonoBehaviour
{
	Animation myAnimation;
	/// <summary>
	/// Starts at 1 because clip 0 is already playing when the scene opens.
	/// </summary>
	int counter = 1;
	List<AnimationState> characterAnims = new List<AnimationState>();

	void Start ()
	{
		myAnimation = GetComponent<Animation>();

		foreach (AnimationState state in myAnimation){
			characterAnims.Add(state);
		}
	}

	public void ChangeAnim()
	{
		/*
		 * counter is taken as 1 because we already has one animation on character initially.
		 * Next animations to run on the character is starting with 1 not 0 because 0 is the 
		 * initial anim attached to the character.
		 */

		GetComponent<Animation>().clip = characterAnims[counter].clip;
		GetComponent<Animation>().Play();

		// Wraps back to 0 after the last clip, so the initial clip is replayed in later cycles.
		if(counter == characterAnims.Count-1)
		{
			counter = 0;
		}
		else{
			counter++;
		}
	}
}
