/*
 * Fires up to three projectiles: one at the chosen creature and one at each of the next two
 * creatures in currentCreatures. Each shot gets its own projectile from the ability manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipleShotAction : AbilityAction {
    public AbilityObjectData projectileData;

    public override void Init()
    {
        DoAction();
    }

    void DoAction() {
        List<Creature> creatures = ApplicationManager.instance.gameManager.creatureManager.currentCreatures;
        AbilityManager abilityManager = ApplicationManager.instance.gameManager.abilityManager;

        abilityManager.AimAndFireProjectile(character, creature, abilityManager.GetProjectile(projectileData), projectileData);
        // Uses the target's fightIndex as its position in currentCreatures. With fightIndex 1 and
        // four creatures, shots go to positions 1, 2 and 3. Fewer shots are fired near the end of
        // the list.
        if (creatures.Count > creature.creatureData.fightIndex + 1) {
            abilityManager.AimAndFireProjectile(character, creatures[creature.creatureData.fightIndex + 1], abilityManager.GetProjectile(projectileData), projectileData);
        }
        if (creatures.Count > creature.creatureData.fightIndex + 2) {
            abilityManager.AimAndFireProjectile(character, creatures[creature.creatureData.fightIndex + 2], abilityManager.GetProjectile(projectileData), projectileData);
        }
    }
}
