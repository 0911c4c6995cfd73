/*
 * Quality levels ordered from High to Fastest, with implicit values 0 through 3.
 */
namespace FxProNS
{
    public enum EffectsQuality
    {
        High,
        Normal,
        Fast,
        Fastest
    }
}
