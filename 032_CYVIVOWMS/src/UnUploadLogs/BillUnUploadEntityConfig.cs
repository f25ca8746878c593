/*
 * Maps BillUnUploadLogView to a view, passing a null alias, and maps all of its properties.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.UnUploadLogs
{
    internal class BillUnUploadEntityConfig : EntityConfig<BillUnUploadLogView>
    {
        protected override void ConfigMeta()
        {
            string alias = null;
            Meta.MapView(alias).MapAllProperties();
        }
    }
}
