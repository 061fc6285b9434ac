/// <summary>
/// The battle's skill paths under the name TileAnimation uses: a skill's target (Type), the side
/// that casts it (AttackHero), and the path each skill takes, all as NewSkillPath writes them.
/// </summary>
public class SkillPath : NewSkillPath
{
}
