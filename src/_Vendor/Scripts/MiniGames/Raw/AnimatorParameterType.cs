/*
 * Enums for animator parameter kinds and value sources; EnemyProgressNormalized shares
 * ProgressNormalizedValue's value 0.
 */
namespace MiniGames
{
    public enum AnimatorParameterType
    {
        Float,
        Bool
    }

    public enum ValueSourceType
    {
        Value,
        InnerValue
    }

    public enum InnerValueType
    {
        ProgressNormalizedValue,
        EnemyProgressNormalized = ProgressNormalizedValue
    }
}
