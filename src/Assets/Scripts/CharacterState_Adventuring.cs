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
		stateList.Clear();
		AdventureState_Walking item = new AdventureState_Walking();
		AdventureState_Encounter item2 = new AdventureState_Encounter();
		stateList.Add(item);
		stateList.Add(item2);
	}
}
