/*
 * Static event hub: ReloadMenu raises ReloadMenuHandler with a null sender, and does nothing when
 * nobody has subscribed.
 */
namespace CYVIVO.Wpf.Common.Menus
{
    public class MenuNotifyer
    {
        public static event System.EventHandler ReloadMenuHandler;

        public static void ReloadMenu()
        {
            if (ReloadMenuHandler != null)
            {
                ReloadMenuHandler(null, System.EventArgs.Empty);
            }
        }
    }
}
