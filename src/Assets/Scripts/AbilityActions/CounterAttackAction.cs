/*
 * Init calls an empty DoAction, so triggering this action has no effect.
 */
using UnityEngine;

public class CounterAttackAction : AbilityAction
{
    public override void Init()
    {
        DoAction();
    }

    private void DoAction()
    {

    }
}
