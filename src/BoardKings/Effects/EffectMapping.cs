/*
 * Names of visual effects kept as string constants, so every caller refers to an effect through
 * one shared value instead of a repeated literal.
 */
using BoardKings.Effects;

namespace BoardKings.Effects
{
    public static class EffectMapping
    {
        public const string COIN_EXPLOSION_EFFECT = "CoinExplosion";
        public const string CARROT_EXPLOSION_EFFECT = "CarrotExplosion";
        public const string PIGGYBANK_FRAGMENTS_EXPLOSION_EFFECT = "PiggyBankFragmentsExplosion";
        public const string IMPACT_DUST_RING_EFFECT = "ImpactDustRing";
        public const string SPEED_LINES_EXPLOSION_EFFECT = "SpeedLinesExplosion";
        public const string FIREWORKS_EFFECT = "Fireworks";
        public const string EXPLOSION_SMOKE_EFFECT = "ExplosionSmoke";
        /// <summary>
        /// Being const, each value is compiled into the code that uses it, so a changed string
        /// reaches that code only once it is rebuilt.
        /// </summary>
        public const string TUTORIAL_RISING_STARS_EFFECT = "TutorialRisingStars";
        public const string TUTORIAL_CARROTS_JAIL_TO_POLICE_EFFECT = "TutorialCarrotsJailToPolice";
        public const string TUTORIAL_CARROTS_TOWNHALL_TO_PIGGY_EFFECT = "TutorialCarrotsTownHallToPiggy";
        public const string TUTORIAL_CASH_JAIL_TO_POLICE_EFFECT = "TutorialCashJailToPolice";
        public const string TUTORIAL_CASH_TILE_TO_PIGGY_EFFECT = "TutorialCashTileToPiggy";
    }
}
