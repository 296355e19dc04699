/*
 * Fallback asset names for the starting room, the map room selector, the enemy bundle selector and
 * the overworld environment.
 */
namespace Tools
{
    public class DefaultDataPaths
    {
        public static readonly string room = "Campfire_Room";
        public static readonly string mapRoomSelector = "Zone01_MapRoomSelector";
        public static readonly string enemyBundleSelector = "Zone01_Easy_EES";
        public static readonly string overworldEnvironment = "Zone01_OWEnv";
    }
}
