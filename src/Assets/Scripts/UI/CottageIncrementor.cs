using UnityEngine;

// The incrementor that builds a hero's cottage; UIManager remembers the last one built.
public class CottageIncrementor : Incrementor
{
    public override void IncrementLevel(bool chargePrice)
    {
        base.IncrementLevel(chargePrice);
        ApplicationManager.instance.gameManager.uiManager.lastBuiltCottage = this;
    }
}
