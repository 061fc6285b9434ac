// Stand-in for the Spine runtime plug-in: SzSkillUI names Spine.Unity only in a using line; this
// empty holder makes the namespace exist.
namespace Spine.Unity
{
	static class NamespaceHolder { }
}
