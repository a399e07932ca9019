/*
 * An effects-service interface with no members; implementing it takes no code.
 */
namespace BoardKings.Effects
{
    public interface IResourceEffectService
    {
    }
}
