/*
 * Timed state that only supplies the "Helping" label.
 */
using UnityEngine.UI;
using UnityEngine;

public class AdventureState_Helping : TimedState
{
    public AdventureState_Helping() {
    }

    public override string StateText {
        get {
            return "Helping";
        }
    }
} 
