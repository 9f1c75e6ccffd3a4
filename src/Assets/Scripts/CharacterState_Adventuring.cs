/// <summary>
/// State loop for adventuring that does nothing while travelling and rebuilds its sub-states on
/// reset.
/// </summary>
public class CharacterState_Adventuring : StateLoop
{
	public override void Behave()
	{
		if (ApplicationManager.instance.gameManager.locationManager.isTravelling)
		{
			return;
		}
		base.Behave();
	}

	public override void Reset()
	{
		base.Reset();
		// Rebuilds fresh walking and encounter states in that order, dropping any earlier ones.
		stateList.Clear();
		AdventureState_Walking walking = new AdventureState_Walking();
		AdventureState_Encounter encounter = new AdventureState_Encounter();
		stateList.Add(walking);
		stateList.Add(encounter);
	}
}
