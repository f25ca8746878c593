/*
 * Maps UserSetting to SYS_USER_SETTING with all properties as columns, sizes Source at 512 and
 * Vaule at 4000 characters, and enables phantoms.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Setting
{
    class UserSettingConfig : EntityConfig<UserSetting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_USER_SETTING").MapAllProperties();
			Meta.Property(UserSetting.SourceProperty).MapColumn().HasLength(512);
			Meta.Property(UserSetting.VauleProperty).MapColumn().HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}
