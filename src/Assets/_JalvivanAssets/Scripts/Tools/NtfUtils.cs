/*
 * Keeps one shared Notifications instance; InitializeNotifications cleans any existing instance
 * before replacing it.
 */
namespace Tools
{
    public class NtfUtils
    {
        public static Notifications notifications;

        public static void InitializeNotifications()
        {
            notifications?.Clean();

            notifications = new Notifications();
        }
    }
}
