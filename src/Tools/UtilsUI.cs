/*
 * UI values for the mana display: a transparency of 0.5 for used mana against 1 for unused mana,
 * plus durations for the mana, overflow, randomization and consumption animation steps.
 */
namespace Tools
{
    public class UtilsUI
    {
        #region Vars

        public static readonly float transparencyOnManaUsed = 0.5f;
        public static readonly float transparencyOnManaNotUsed = 1f;
        // Timers
        public static readonly float manaTimer = 0.3f;
        public static readonly float overflowTimer = 0.3f;
        public static readonly float manaRandomizationTimer = 0.5f;
        // Timers - Animation related
        public static readonly float manaConsumptionTimer = 0.4f;
        public static readonly float manaConsumptionScaleTimer = 0.1f;

        #endregion
    }
}
