/*
 * Maps ColorPasteLog onto ZENNOTIA_SCHEDULING_LOG, the table shared with color-masterbatch logs,
 * with DataSync and InvOrg disabled and phantoms enabled.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    internal class ColorPasteLogConfig : EntityConfig<ColorPasteLog>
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
