// Namespaces that files name in a using but take nothing from; each must exist in this assembly.
namespace Talratec
{
}

namespace Talratec.Private
{
}

namespace Stores
{
}

namespace Assets.Scripts.Manager
{
}

namespace Assets.Scripts.Utils
{
}

namespace PathologicalGames
{
}

namespace DynamicPooling
{
}

namespace UnityEngine.Assertions
{
}
