/// <summary>
/// Timed state labelled "Recovering" with timeToFinish set to 30.
/// </summary>
public class PartyState_Recovering : TimedState
{
	public override string StateText => "Recovering";

	public PartyState_Recovering()
	{
		timeToFinish = 30f;
	}

	public override void Behave()
	{
		base.Behave();
	}
}
