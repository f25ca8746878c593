/*
 * A root view model that pairs one Menu with a list of users, edited through the auto-startup
 * details view set up in AutoStartupViewModelViewConfig.
 */
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Menus;

namespace CYVIVO.Wpf.Rbac.Menus
{
    [RootEntity]
    public class AutoStartupViewModel : CYVIVO.Domain.ViewModel
    {
        [Label("菜单")]
        public static readonly Property<Menu> MenuProperty = P<AutoStartupViewModel>.Register(e => e.Menu);
        public Menu Menu
        {
            get { return GetProperty(MenuProperty); }
            set { SetProperty(MenuProperty, value); }
        }

        [Label("用户")]
        public static readonly ListProperty<EntityList<User>> UserListProperty = P<AutoStartupViewModel>.RegisterList(e => e.UserList,
            new ListPropertyMeta
            {
                DataProvider = new ListLoaderProvider(e => new EntityList<User>()),
                HasManyType = HasManyType.None | HasManyType.DynamicList
            });

        public EntityList<User> UserList
        {
            // Loaded lazily on first get through the provider registered on UserListProperty.
            get { return GetLazyList(UserListProperty); }
        }
    }
}
