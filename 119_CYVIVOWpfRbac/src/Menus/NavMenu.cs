/*
 * An observable nav item that wraps a Menu with a display label, a root group and a favorite flag.
 * It also offers lazily computed lower-case pinyin forms of the menu label, and a font size read
 * from configuration.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Menus;
using System;

namespace CYVIVO.Wpf.Rbac.Menus
{
    public class NavMenu : ObservableObject
    {
        /// <summary>
        /// A static instance shared by every top-level menu as its Root. Its label is a single
        /// space.
        /// </summary>
        public static NavMenu DefaultRoot = new NavMenu { Menu = new Menu { Label = " " } };

        public Menu Menu
        {
            get { return GetProperty<Menu>(); }
            set { SetProperty(value); }
        }

        public string Label
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        private string _pinyinInitials;
        public string PinyinInitials
        {
            get
            {
                // Computed once, the first time Menu is set, and kept after that even if Menu
                // changes.
                if (_pinyinInitials == null && Menu != null)
                {
                    _pinyinInitials = Menu.Label.ToPinyinInitials().ToLower();
                }
                return _pinyinInitials;
            }
        }

        private string _pinyin;
        public string Pinyin
        {
            get
            {
                if (_pinyin == null && Menu != null)
                {
                    // Cached the same way as PinyinInitials, from the same label.
                    _pinyin = Menu.Label.ToPinyin().ToLower();
                }
                return _pinyin;
            }
        }

        private int _menuFontSize=12;
        public int MenuFontSize
        {
            get {
                // Configuration is read on each get. A positive value replaces the field, and zero
                // or less keeps the last value. For example, 14 gives 14; if it later reads 0, the
                // result stays 14. With no positive value ever read, the result is 12.
                if (AppRuntime.Config.Get<int>("MenuFontSize") > 0)
                {
                    _menuFontSize= AppRuntime.Config.Get<int>("MenuFontSize");
                }
                return _menuFontSize; }
        }


        public NavMenu Root
        {
            get { return GetProperty<NavMenu>(); }
            set { SetProperty(value); }
        }

        public bool IsFavorite
        {
            get { return GetProperty<bool>(); }
            set { SetProperty(value); }
        }
    }
}
