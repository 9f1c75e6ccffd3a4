/*
 * Shows a room's level for whichever hero the BuildingReference returns. The level is read from
 * that hero's cottageLevels on enable and after each upgrade, so the hero's data holds it.
 */
using UnityEngine;

// A room of a hero's cottage: its level is the hero's cottageLevels entry, saved with the hero.
public class CottageCharacterIncrementor : Incrementor
{
    public enum CottageIncrementorType
    {
        Bed,
        Kitchen,
        Study
    }

    public CottageIncrementorType cottageType;
    public BuildingReference buildingReference;

    void OnEnable()
    {
        Character character = buildingReference.GetCharacter();
        if (character != null && data != null)
        {
            SetLevel(character.characterData.cottageLevels[cottageType]);
        }
    }

    public override bool CanAfford()
    {
        // Returns false when there is no hero, although IncrementLevel itself assumes there is
        // one.
        return buildingReference.GetCharacter() != null && base.CanAfford();
    }

    public override void IncrementLevel(bool chargePrice)
    {
        Character character = buildingReference.GetCharacter();
        if (chargePrice)
        {
            // The price is charged at the level before the upgrade, so going from 0 to 1 costs the
            // level-0 price.
            data.priceData.ChargePrice(data.currentLevel);
        }
        character.UpgradeCottage(cottageType);
        SetLevel(character.characterData.cottageLevels[cottageType]);
    }
}
