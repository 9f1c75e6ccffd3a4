/*
 * Timed rest that refills a character's health in proportion to elapsed time, then restores them.
 */
using UnityEngine;

public class CharacterState_Resting : TimedState
{
	private Character character;

	private bool began;

	private Character_Retreat retreat;

	private Vector2 StartPosition;

	public override string StateText => "Resting";

	public CharacterState_Resting(Character c)
	{
		character = c;
		retreat = character.CharacterSpriteTransform.GetComponent<Character_Retreat>();
		timeToFinish = 30f;
	}

	public override void Behave()
	{
		if (!began)
		{
			// Seeding the timer with restedAmt resumes an interrupted rest instead of restarting
			// it.
			timer += character.restedAmt;
			began = true;
			StartPosition = new Vector2(character.CharacterSpriteTransform.localPosition.x, character.CharacterSpriteTransform.localPosition.y);
			character.resting = true;
			character.SetIsAbilityEnabled();
			retreat.enabled = true;
		}
		base.Behave();
		// Health tracks progress: with timer 15 of 30, health is half of TotalHealth.
		character.characterData.Health = timer / timeToFinish * character.characterData.TotalHealth;
		// restedAmt grows alongside the timer so a later Resting instance can resume from it.
		character.restedAmt += Time.deltaTime;
		if (isComplete)
		{
			character.restedAmt = 0f;
			character.characterData.rests++;
			character.resting = false;
			character.characterData.Health = character.characterData.TotalHealth;
			character.SetIsAbilityEnabled();
			character.ResetPosition();
		}
	}

	public override void Reset()
	{
		began = false;
		// Clears began so the next Behave re-runs the setup, and stops the retreat movement.
		retreat.enabled = false;
		base.Reset();
	}
}
