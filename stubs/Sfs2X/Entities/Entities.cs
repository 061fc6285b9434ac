// Replacement for the SmartFox 2X client: the scripts name Sfs2X.Entities and Sfs2X.Entities.Variables
// only in using lines; these empty holders make the namespaces exist.
namespace Sfs2X.Entities
{
	static class NamespaceHolder { }
}

namespace Sfs2X.Entities.Variables
{
	static class NamespaceHolder { }
}
