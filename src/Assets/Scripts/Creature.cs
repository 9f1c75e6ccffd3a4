/*
 * Each frame, rebuilds a creature's active buffs and attack permission from its modifiers and
 * escalates rage over time.
 */
using System.Collections.Generic;
using UnityEngine;

public class Creature : MonoBehaviour
{
	public CreatureData creatureData;

	private float rageTimer;

	/// <summary>
	/// Base seconds before rage; insanity comes at twice this.
	/// </summary>
	private float rageTime = 30f;

	public bool shouldAttack = true;

	private Dictionary<CharacterStatus, GameObject> BuffEffects = new Dictionary<CharacterStatus, GameObject>();

	private void Start()
	{
	}

	private void Update()
	{
		// ActiveBuffs is rebuilt from scratch every frame, so a buff lasts only as long as its
		// modifier.
		creatureData.ActiveBuffs.Clear();
		shouldAttack = true;
		// Iterates backwards so RemoveAt does not skip the next modifier.
		for (int i = creatureData.stateModifiers.Count - 1; i >= 0; i--)
		{
			CharacterModifier characterModifier = creatureData.stateModifiers[i];
			characterModifier.DoBehaviour();
			if (characterModifier.behaviour.isComplete)
			{
				if (BuffEffects.ContainsKey(creatureData.stateModifiers[i].buff))
				{
					Object.Destroy(BuffEffects[creatureData.stateModifiers[i].buff]);
					BuffEffects.Remove(creatureData.stateModifiers[i].buff);
				}
				creatureData.stateModifiers.RemoveAt(i);
			}
			else if (characterModifier.type == CharacterStateModifierType.BUFF)
			{
				// With two buffs on one stat, only the first seen counts, and since the loop runs
				// backwards that is the one later in the list.
				if (!creatureData.ActiveBuffs.ContainsKey(characterModifier.buffStat))
				{
					creatureData.ActiveBuffs.Add(characterModifier.buffStat, characterModifier.buffAmt);
				}
			}
			else if (characterModifier.buff == CharacterStatus.Stunned)
			{
				shouldAttack = false;
			}
			// Also runs for a modifier removed this frame, so it can still block attacking for
			// that frame.
			if (characterModifier.preventsAction)
			{
				shouldAttack = false;
			}
		}
		// rageTimer only grows while the player is adventuring and is never reset here.
		if (ApplicationManager.instance.gameManager.playerManager.adventuring)
		{
			rageTimer += Time.deltaTime;
			float rageTimeMultiplier = 1f;
			if (creatureData.isFort)
			{
				rageTimeMultiplier = 5f;
			}
			else if (creatureData.isCastle)
			{
				rageTimeMultiplier = 10f;
			}
			// For a fort, rage starts after 150 seconds and insanity after 300; for a castle,
			// after 300 and 600.
			if (rageTimer > rageTime * rageTimeMultiplier)
			{
				creatureData.isRage = true;
			}
			if (rageTimer > rageTime * 2f * rageTimeMultiplier)
			{
				creatureData.isInsane = true;
			}
		}
	}

	public void SetCreatureData(CreatureData c)
	{
		creatureData = c;
	}

	/// <summary>
	/// Keeps one effect object per status: an existing one is destroyed before the new prefab is
	/// spawned as a child. The prefab must carry a TimedLife component, whose lifeTime is set to
	/// duration.
	/// </summary>
	public void AddBuffEffect(CharacterStatus BuffName, GameObject buffPrefab, float duration)
	{
		if (BuffEffects.ContainsKey(BuffName))
		{
			Object.Destroy(BuffEffects[BuffName]);
			BuffEffects.Remove(BuffName);
		}
		GameObject fXParticle = Object.Instantiate(buffPrefab, base.transform);
		fXParticle.GetComponent<TimedLife>().lifeTime = duration;
		BuffEffects.Add(BuffName, fXParticle);
	}
}
