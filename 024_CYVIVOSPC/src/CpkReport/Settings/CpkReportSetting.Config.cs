/*
 * Maps settings to table SPC_CPK_SETTING with all their properties, gives the Topic column length
 * 800, and enables phantoms.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.CpkReport.Settings
{
	class CpkReportSettingConfig : EntityConfig<CpkReportSetting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_CPK_SETTING")
                .MapAllProperties();
            Meta.Property(CpkReportSetting.TopicProperty)
            .ColumnMeta.HasLength(800);

            Meta.EnablePhantoms();
        }
    }

}
