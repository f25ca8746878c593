/*
 * Maps the `QualityImprove` entity to the QUALITY_IMPROVE table, with every property becoming a
 * column and no lengths or exclusions changed.
 */
using CYVIVO.MetaModel;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.CSM;
using CYVIVO.MES;
using CYVIVO.EMS;
using CYVIVO.Inventory;
using CYVIVO.LES;
using CYVIVO.Warehouses;
using CYVIVO.Alert;
using CYVIVO.Senders;
using CYVIVO.Equipments;
using CYVIVO.Rbac;
using CYVIVO.EMS.Maintains;
using CYVIVO.CSM.Customers;
using CYVIVO.EMS.Checks;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS;
using CYVIVO.DataAuth;

namespace CYVIVO.QMS.QualityImproves
{
    internal class QualityImproveConfig : EntityConfig<QualityImprove>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QUALITY_IMPROVE").MapAllProperties();
           
                // Called after the table mapping, on the same `Meta` object.
                this.Meta.EnablePhantoms();
        }
    }
}
