namespace Assets.Scripts.Model
{
	/// <summary>
	/// Named only by SzSkillUI's using alias.
	/// </summary>
	public class Hero
	{
	}
}
