/*
 * Registers effect prefabs under names and lends effects out, looked up by name or by prefab.
 * Borrowed effects go back through ReturnBorrowedEffect.
 */
namespace BoardKings.Effects
{
    public interface IEffectManager
    {
        T BorrowEffect<T>(string name) where T : IEffect;
        T BorrowEffect<T>(UnityEngine.GameObject prefab) where T : IEffect;
        void ReturnBorrowedEffect(IEffect effect);
        void RegisterEffect<T>(string name, T effectPrefab) where T : IEffect;
    }
}
