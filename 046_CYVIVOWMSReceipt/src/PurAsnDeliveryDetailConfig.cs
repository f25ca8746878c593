/*
 * Maps PurAsnDeliveryDetail onto the ASN_DELIVERY_DTL table, maps its properties to that table,
 * and turns on phantoms for the entity.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PO;
using CYVIVO.Resources;
using CYVIVO.Inventory;
using CYVIVO.Packages;
using CYVIVO.CSM;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Rbac;
using CYVIVO.WMS.Shipment;
using CYVIVO.MES.TaskManagement;
using CYVIVO.MES;
using CYVIVO.WMS;
using CYVIVO.ShipPlan;
using CYVIVO.QMS;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Receipt
{
    internal class PurAsnDeliveryDetailConfig : EntityConfig<PurAsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is chained onto the MapTable result, so the properties are mapped
            // against ASN_DELIVERY_DTL.
            Meta.MapTable("ASN_DELIVERY_DTL")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
