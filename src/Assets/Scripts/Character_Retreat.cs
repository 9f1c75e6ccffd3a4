/*
 * Slides the object downward at 0.5 local units per second, scaled by direction, while enabled.
 */
using UnityEngine;

public class Character_Retreat : MonoBehaviour
{
	private Vector3 StartPosition;
	public Vector3 moveVector;

	public float direction = 1.0f;


	public void OnEnable()
	{

		// Each enable records the current position and resets the speed and direction.
		this.StartPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);

		this.moveVector = new Vector3(0f, -0.5f, 0f);
		this.direction = 1f;
	}

	public void Update()
	{
		this.transform.localPosition += this.moveVector * this.direction * Time.deltaTime;
	}
}
