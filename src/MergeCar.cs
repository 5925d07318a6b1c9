// AirBagPanel has `using MergeCar;`; a namespace needs a member to exist, so it holds this empty class.
namespace MergeCar
{
    internal static class MergeCarNamespace
    {
    }
}
