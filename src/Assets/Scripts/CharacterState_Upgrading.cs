/// <summary>
/// Timed state labelled "Upgrading" with no behaviour of its own.
/// </summary>
public class CharacterState_Upgrading : TimedState
{
	public override string StateText => "Upgrading";
}
