// Namespaces that first-commit files name in a using line and no file fills.
namespace UnConnected {}
namespace Game.Battle {}
namespace Assets.Scripts.UI {}
