/*
 * Stops the Animation on this object when StopAnimation is called.
 */
using UnityEngine;

public class StopAnim : MonoBehaviour
{
	void StopAnimation()
	{
		GetComponent<Animation>().Stop();
	}
}
