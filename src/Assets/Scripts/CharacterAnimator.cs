/*
 * Moves the object's local position along two curves, offset from startPos, over a set duration,
 * with an optional repeat, disable-on-finish, or pause while not walking.
 */
using UnityEngine;

public class CharacterAnimator : MonoBehaviour
{
	public AnimationCurve xMovement;

	public AnimationCurve yMovement;

	/// <summary>
	/// -1 keeps Update idle until a BeginAnimation call sets a real duration.
	/// </summary>
	private float timeToRun = -1f;

	public float timer;

	public float xMultiplier = 1f;

	public float yMultiplier = 1f;

	public Vector2 startPos = default(Vector2);

	public bool StartAutomatically;

	public bool repeat;

	public float repeatDelay;

	private float repeatTimer;

	public bool disableOnComplete;

	public float defaultTime = 1f;

	public bool restrictToWalking;

	private void Start()
	{
		Init();
	}

	/// <summary>
	/// On first activation both Start and OnEnable run, so the animation restarts twice; each start
	/// only zeroes the timer.
	/// </summary>
	private void OnEnable()
	{
		Init();
	}

	private void Init()
	{
		if (StartAutomatically)
		{
			BeginAnimation();
		}
	}

	private void Update()
	{
		// While restricted, the animation freezes mid-way instead of advancing when the character
		// isn't walking.
		if (restrictToWalking && !ApplicationManager.instance.gameManager.locationManager.IsWalking)
		{
			return;
		}
		if (timer <= timeToRun)
		{
			timer += Time.deltaTime;
			// Timer is normalised by duration: with timeToRun 2 and timer 1 the curves are sampled
			// at 0.5. The last frame can overshoot slightly past 1.
			base.transform.localPosition = new Vector2(startPos.x + xMovement.Evaluate(timer / timeToRun) * xMultiplier, startPos.y + yMovement.Evaluate(timer / timeToRun) * yMultiplier);
		}
		else if (repeat)
		{
			// Waits repeatDelay seconds after finishing, then zeroes both timers to replay.
			if (repeatTimer <= repeatDelay)
			{
				repeatTimer += Time.deltaTime;
			}
			else
			{
				timer = 0f;
				repeatTimer = 0f;
			}
		}
		else if (disableOnComplete)
		{
			base.gameObject.SetActive(false);
		}
	}

	public void StopAnimation()
	{
		base.transform.localPosition = new Vector2(startPos.x, startPos.y);
		// Pushing the timer past the end stops the curve updates; with repeat on, it still
		// restarts after the delay.
		timer = timeToRun + 1f;
	}

	public void BeginAnimation()
	{
		timer = 0f;
		timeToRun = defaultTime;
	}

	public void BeginAnimation(float time)
	{
		timer = 0f;
		timeToRun = time;
	}

	public void SetPosition(Vector2 _startPos)
	{
		startPos = _startPos;
		base.transform.localPosition = startPos;
	}
}
