/*
 * Finds the character whose cottage location equals this building's location by scanning the
 * player manager's characters, and returns null if none matches.
 */
using UnityEngine;

public class BuildingReference : MonoBehaviour
{
    public int location;
    public BuildingType type;
    Character character;

    public Character GetCharacter()
    {
        if (character != null)
            return character;

        var characters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();

        foreach (var c in characters)
        {
            if (c.characterData.cottageLocation == location)
                return c;
        }

        return null;
    }
}
