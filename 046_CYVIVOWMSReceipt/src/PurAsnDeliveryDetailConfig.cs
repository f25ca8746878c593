using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Metadata;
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
using CYVIVO.Inventory.DataProcessor;
using CYVIVO.Rbac;
using CYVIVO.WMS.Shipment;
using CYVIVO.SOA;
using CYVIVO.MES.TaskManagement;
using CYVIVO.MES;
using CYVIVO.WMS;
using CYVIVO.WMS.Reservation;
using CYVIVO.WMS.TaskFlow;
using CYVIVO.WMS.Material;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.QualityComplaints;
using CYVIVO.Dock;
using CYVIVO.WMS.Dock;
using CYVIVO.WMS.InPlan;
using CYVIVO.MES.Process;
using CYVIVO.MES.SkuReplace;
using CYVIVO.QMS;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Stock;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Maps the purchase delivery line onto the shared delivery-detail table.
    /// </summary>
    internal class PurAsnDeliveryDetailConfig : EntityConfig<PurAsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so new properties also get columns
            // here unless excluded.
            Meta.MapTable("ASN_DELIVERY_DTL")
                .MapAllProperties();
            // Enables phantoms so deleting a line marks it as deleted instead of removing the row.
            Meta.EnablePhantoms();
        }
    }
}
