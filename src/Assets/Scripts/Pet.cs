/*
 * Pet that wiggles while the party walks, runs to nearby tappable objects and taps them, then
 * returns to a fixed local home spot.
 */
using UnityEngine;

public class Pet : MonoBehaviour
{
	private bool chaseItem;

	private bool returnHome;

	private GameObject target;

	private float speed = 5f;

	public Wiggle wiggle;

	public SpriteRenderer spriteRenderer;

	private void Start()
	{
		// Subscribes to the walking events to start and stop the wiggle.
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedWalking, StartWalking);
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.StoppedWalking, StopWalking);
	}

	private void StartWalking()
	{
		// A repeating 0.3-second wiggle with a random start phase.
		wiggle.BeginAnimation(0.3f, _repeat: true);
	}

	private void StopWalking()
	{
		// Passing false stops the wiggle without snapping the pet back to its start position.
		wiggle.Stop(false);
	}

	private void Update()
	{
		if (ApplicationManager.instance.gameManager.tapObjectManager.CurrentSpawnedObjects.Count > 0)
		{
			GameObject spawnedObject = ApplicationManager.instance.gameManager.tapObjectManager.CurrentSpawnedObjects[0];
			for (int i = 0; i < ApplicationManager.instance.gameManager.tapObjectManager.CurrentSpawnedObjects.Count; i++)
			{
				spawnedObject = ApplicationManager.instance.gameManager.tapObjectManager.CurrentSpawnedObjects[i];
				if (spawnedObject == null)
				{
					continue;
				}
				TappableObject tappable = spawnedObject.GetComponent<TappableObject>();
				// A new target is chosen only when the pet is neither chasing nor returning. It
				// must not be mid-destruction and must sit below world y 3 and no more than 2
				// units below the pet.
				if (!tappable.startDestruction && !chaseItem && !returnHome && spawnedObject.transform.position.y < 3f && spawnedObject.transform.position.y > base.transform.position.y - 2f)
				{
					chaseItem = true;
					target = spawnedObject;
					break;
				}
			}
			if (chaseItem)
			{
				Vector3 position = target.transform.position;
				float maxDistanceDelta = speed * Time.deltaTime;
				// Moves at speed × deltaTime world units per frame, e.g. 5 × 0.02 = 0.1, without
				// overshooting.
				base.transform.position = Vector3.MoveTowards(base.transform.position, position, maxDistanceDelta);
				if ((base.transform.position - position).magnitude < 0.2f)
				{
					// Taps the object within 0.2 units, then heads home.
					target.GetComponent<TappableObject>().Clicked();
					chaseItem = false;
					returnHome = true;
				}
			}
		}
		else
		{
			// With no spawned objects, any chase is dropped and the pet goes home.
			returnHome = true;
			chaseItem = false;
		}
		if (!returnHome)
		{
			return;
		}
		// Home is in local coordinates, while the chase uses world positions.
		Vector3 homePosition = new Vector3(1f, -5f);
		float maxDistanceDelta2 = speed * Time.deltaTime;
		base.transform.localPosition = Vector3.MoveTowards(base.transform.localPosition, homePosition, maxDistanceDelta2);
		if ((base.transform.localPosition - homePosition).magnitude < 0.2f)
		{
			chaseItem = false;
			returnHome = false;
		}
	}
}
