/*
 * Spins the object about its up axis by a leftward drag, then hands the spin to physics on
 * release. A press stops any spin; while held, a drag more than 20 px left of the start rotates at
 * rotate_speed degrees per second; release adds torque along up.
 */
using UnityEngine;

public class TouchToRotate : MonoBehaviour
{
	public float 		rotate_speed = 200f;
	public float 		torque = 50f;

	private Vector2 	init_pos;
	private Vector2 	final_pos;
	private Vector2 	delta_pos;
	private float 		move_dir;
	private float 		move_dist;
	
	private Rigidbody 	mybody;
	private bool 		spinning = false;

	void Start () 
	{
		mybody = GetComponent<Rigidbody>();
	}
	
	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			init_pos = Input.mousePosition;
			mybody.angularVelocity = Vector3.zero;
		}

		if(Input.GetMouseButton(0))
		{
			final_pos = Input.mousePosition;
			delta_pos = final_pos - init_pos;
			move_dir = Mathf.Sign(delta_pos.x);
			move_dist = Mathf.Abs(delta_pos.x);
			
			if(move_dist > 20 && move_dir < 0)
			{
				spinning = true;
				transform.Rotate(transform.up * rotate_speed * Time.deltaTime);
			}
			
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			// move_dir is -1 for a leftward drag, so -move_dir gives positive torque.
			if(spinning)
				mybody.AddTorque(transform.up * torque * (-move_dir));
			spinning=false;
		}
	}
}
