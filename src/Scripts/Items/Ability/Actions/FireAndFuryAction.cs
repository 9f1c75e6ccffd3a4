/*
 * Gets a projectile for projectileData from the ability manager, then has it aimed and fired from
 * the character at the target creature.
 */
using UnityEngine;

public class FireAndFuryAction : AbilityAction {
    public AbilityObjectData projectileData;

    public override void Init()
    {
        DoAction();
    }

    void DoAction() {
        GameObject projectile = ApplicationManager.instance.gameManager.abilityManager.GetProjectile(projectileData);
        ApplicationManager.instance.gameManager.abilityManager.AimAndFireProjectile(character, creature, projectile, projectileData);
    }
}
