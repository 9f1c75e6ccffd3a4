/*
 * Shortcut event that advances the current location's encounter counter by up to distance steps,
 * marking each passed encounter complete.
 */
using UnityEngine;

[CreateAssetMenu]
public class Event_ShortCut : EventSpawnData
{
    public int distance = 2;

    public override void init(EventSpawnData s)
    {
        base.init(s);
        Event_ShortCut sCut = (Event_ShortCut)s;
        this.distance = sCut.distance;
        eventDelegate = TakeShortcut;
    }

    public void TakeShortcut()
    {
        ApplicationManager.instance.audioManager.PlaySound(sound);
        LocationState state = (LocationState)ApplicationManager.instance.gameManager.locationManager.locationStateContext.state;
        for(int i = 0; i < this.distance; i++)
        {
            // The last two encounters are never skipped: with encountersToFinish 10 the counter
            // stops rising at 8.
            if (state.farmingState.currentEncounters < state.farmingState.encountersToFinish - 2)
            {
                state.farmingState.currentEncounters++;
                if (state.farmingState.currentEncounters > 0)
                {
                    ApplicationManager.instance.gameManager.locationManager.SetEncounterComplete(state.farmingState.currentEncounters - 1);
                }
            }
        }
    }
}
