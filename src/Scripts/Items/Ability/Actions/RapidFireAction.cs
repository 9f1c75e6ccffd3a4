/*
 * Fires a single projectile from the character at the target creature, using the projectile the
 * ability manager provides for projectileData.
 */
using UnityEngine;

public class RapidFireAction : AbilityAction {
    public AbilityObjectData projectileData;

    public override void Init()
    {
        DoAction();
    }

    void DoAction() {
        AbilityManager abilityManager = ApplicationManager.instance.gameManager.abilityManager;
        abilityManager.AimAndFireProjectile(character, creature, abilityManager.GetProjectile(projectileData), projectileData);
    }
}
