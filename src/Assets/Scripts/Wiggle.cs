/*
 * Loops a small curve-driven local offset around startPos, starting at a random phase so that
 * several objects don't move in step.
 */
using UnityEngine;

public class Wiggle : MonoBehaviour
{
	public AnimationCurve xMovement;

	public AnimationCurve yMovement;

	private float timeToRun = -1f;

	public float timer;

	public bool repeat;

	public float xMultiplier = 1f;

	public float yMultiplier = 1f;

	private Vector2 startPos = default(Vector2);

	private void Update()
	{
		if (timer <= timeToRun)
		{
			timer += Time.deltaTime;
			// When repeating, an overrun wraps to 0 in the same frame, so the curve restarts with
			// no pause.
			if (timer > timeToRun && repeat)
			{
				timer = 0f;
			}
			base.transform.localPosition = new Vector2(startPos.x + xMovement.Evaluate(timer / timeToRun) * xMultiplier, startPos.y + yMovement.Evaluate(timer / timeToRun) * yMultiplier);
		}
	}

	public void BeginAnimation(float time, bool _repeat = false)
	{
		// The random start phase within [0, time] desynchronises objects that begin together.
		timer = Random.Range(0f, time);
		timeToRun = time;
		repeat = _repeat;
	}

	public void SetPosition(Vector2 _startPos)
	{
		base.transform.localPosition = _startPos;
		startPos = _startPos;
	}

	public void Stop(bool resetPos = true)
	{
		repeat = false;
		// Pushing the timer past the end makes Update idle until the next BeginAnimation.
		timer = timeToRun + 1f;
		if (resetPos)
		{
			base.transform.localPosition = startPos;
		}
	}
}
