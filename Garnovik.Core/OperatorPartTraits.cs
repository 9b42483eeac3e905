namespace Garnovik.Core.OperatorPartTraits
{
    /// <summary>
    /// Marker interfaces: they declare no members.
    /// </summary>
    public interface ITimeAccessor
    {
    }

    public interface IInvalidatable
    {
    }
}

// Imported by the operators, which use none of their types.
namespace Garnovik.Core.Effects
{
}

namespace Garnovik.Core.Rendering
{
}

namespace Garnovik.Core.PlugIns
{
}
