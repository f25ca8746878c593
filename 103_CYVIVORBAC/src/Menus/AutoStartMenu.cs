/*
 * Defines a stored record labelled as a start-up module, pairing a module key with a user ID, both
 * held as registered managed properties and read or written through GetProperty and SetProperty.
 * AutoStartMenuConfig maps every registered property to one table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Rbac.Menus
{
    [RootEntity]    
    [DisplayMember("ModuleKey")]
    [Label("启动模快")]
    [Serializable]
    public class AutoStartMenu : DataEntity
    {
        /// <summary>
        /// 模块Key
        /// </summary>
        public static readonly Property<string> ModuleKeyProperty = P<AutoStartMenu>.Register(e => e.ModuleKey);
        public string ModuleKey
        {
            get { return GetProperty(ModuleKeyProperty); }
            set { this.SetProperty(ModuleKeyProperty, value); }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public static readonly Property<double> UserIdProperty = P<AutoStartMenu>.Register(e => e.UserId);
        /// <summary>
        /// UserId is a double, the same type as UserId on Favorite, so user IDs from both records
        /// compare as doubles.
        /// </summary>
        public double UserId
        {
            get { return GetProperty(UserIdProperty); }
            set { SetProperty(UserIdProperty, value); }
        }
    }

    internal class AutoStartMenuConfig : EntityConfig<AutoStartMenu>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_AUTO_START_MENU").MapAllProperties();
            // Phantoms are enabled here, while FavoriteConfig calls DisablePhantoms.
            Meta.EnablePhantoms();
        }
    }
}
