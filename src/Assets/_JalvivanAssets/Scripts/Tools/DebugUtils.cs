// Debug switches set from the main menu's debug options (video mode hides the attack information pop-ups).
namespace Tools
{
    public class DebugUtils
    {
        public static bool videoMode = false;
    }
}
