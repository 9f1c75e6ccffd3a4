/// <summary>
/// State whose Behave does nothing.
/// </summary>
public class CharacterState_Crafting : State
{
	public override void Behave()
	{
	}
}
