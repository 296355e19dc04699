// Game-wide flags and the menu controller: the stack of opened menus that Escape closes top first (or opens the base menu).
using System.Collections.Generic;

namespace Tools
{
    public class MiscUtils
    {
        public static bool gamestarted = false;

        public static MenuController menuController;

        public static void InitializeMenuController(IMenuControlable baseMenu)
        {
            menuController = new MenuController(baseMenu);
        }
    }

    /// <summary>
    /// Keeps the opened menus in order so that Escape closes the top most one,
    /// or opens the base menu (the pause menu) when none is opened
    /// </summary>
    public class MenuController
    {
        private readonly IMenuControlable _baseMenu;
        private readonly List<IMenuControlable> _openedMenus = new List<IMenuControlable>();

        public MenuController(IMenuControlable baseMenu)
        {
            _baseMenu = baseMenu;
        }

        public void AddOpenedMenu(IMenuControlable menu)
        {
            if (menu == null) return;

            _openedMenus.Remove(menu);
            _openedMenus.Add(menu);
        }

        public void RemoveOpenedMenu(IMenuControlable menu)
        {
            _openedMenus.Remove(menu);
        }

        public void TryToggleEscape()
        {
            // Menus destroyed with their scene are dropped
            _openedMenus.RemoveAll(m => m == null || m.Equals(null));

            if (_openedMenus.Count > 0)
            {
                IMenuControlable top = _openedMenus[_openedMenus.Count - 1];
                top.OnEscapePressed(true);
                return;
            }

            if (_baseMenu != null && !_baseMenu.Equals(null))
            {
                _baseMenu.OnEscapePressed(false);
            }
        }
    }
}
