/// <summary>
/// Card states that the battle test scene sets (CardAction.mState).
/// </summary>
public static class StateData
{
	public const int Attack = (int)CardState.State.GongJi;
	public const int Skill = (int)CardState.State.Skill;
	public const int KillSkill = (int)CardState.State.Kill_Skill;
}
