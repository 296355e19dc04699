/*
 * Resource folder names and name suffixes used to build load paths. Values that end in a slash can
 * take a further segment directly, so EncounterResPath followed by BasicEncounterResPath gives
 * "Encounters/Basic/", while values without a slash need one added.
 */
namespace Tools
{
    public class PathUtils
    {
        // DATABASES ANCHORS

        public static readonly string zoneDBsResPath = "ZoneDBs";

        public static readonly string charactersResPath = "Characters";
        /// <summary>
        /// The Basic, Condition and FreeFool folders below are subfolders placed after this prefix.
        /// </summary>
        public static readonly string EncounterResPath = "Encounters/";
        public static readonly string BasicEncounterResPath = "Basic/";
        public static readonly string ConditionEncounterResPath = "Condition/";
        public static readonly string FreeFoolEncounterResPath = "FreeFool/";
        public static readonly string dialoguesResPath = "Dialogues";
        public static readonly string enemiesResPath = "Enemies";
        public static readonly string wearablesResPath = "Wearables";
        public static readonly string enemyBundlesResPath = "EnemyBundles";
        public static readonly string enemyEncounterSelectorsResPath = "EnemyEncounterSelectors";
        /// <summary>
        /// Room subfolders follow this prefix: roomsResPath followed by shopRoomsResPath gives
        /// "Rooms/Shops/". encounterRoomsResPath has the same text as EncounterResPath, and
        /// enemyRoomsResPath differs from enemiesResPath only by its slash, so the prefix is what
        /// tells these paths apart.
        /// </summary>
        public static readonly string roomsResPath = "Rooms/";
        public static readonly string enemyRoomsResPath = "Enemies/";
        public static readonly string shopRoomsResPath = "Shops/";
        public static readonly string foolsRoomsResPath = "Fools/";
        public static readonly string prizeRoomsResPath = "Prizes/";
        public static readonly string moneyChestRoomsResPath = "MoneyChests/";
        public static readonly string encounterRoomsResPath = "Encounters/";
        public static readonly string mapRoomSelectorsResPath = "MapRoomSelectors";

        public static readonly string overworldEnvironmentsResPath = "Environments/Overworld";
        public static readonly string combatEnvironmentsResPath = "Environments/Combat";

        public static readonly string speakerDataResPath = "Dialogue/Speakers/";
        /// <summary>
        /// Goes after a name placed under speakerDataResPath; for a speaker named X, the full path
        /// is "Dialogue/Speakers/X_SpeakerData".
        /// </summary>
        public static readonly string speakerDataSuffix = "_SpeakerData";

        // STORE ANCHORS

        public static readonly string shopItemTermination = "_SW";
        /// <summary>
        /// Shop items end in "_SW" and treasure items in "_TW", so only the suffix separates the
        /// two sets of names.
        /// </summary>
        public static readonly string treasureItemTermination = "_TW";
    }
}
