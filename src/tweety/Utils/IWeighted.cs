/*
 * Exposes a read-only double weight; each implementer decides how it is derived.
 */
namespace tweety.Utils
{
    public interface IWeighted
    {
        double Weight { get; }
    }
}
