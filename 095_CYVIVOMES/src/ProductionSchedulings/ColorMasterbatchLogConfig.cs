/*
 * Maps ColorMasterbatchLog onto ZENNOTIA_SCHEDULING_LOG, the table ColorPasteLogConfig also uses,
 * with DataSync and InvOrg disabled and phantoms enabled.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    internal class ColorMasterbatchLogConfig : EntityConfig<ColorMasterbatchLog>
    {
        protected override void ConfigMeta()
        {
            var entity = this.Meta;

            entity.MapTable("ZENNOTIA_SCHEDULING_LOG").MapAllProperties();

            entity.DisableDataSync();
            entity.DisableInvOrg();
            entity.EnablePhantoms();


        }
    }
}
