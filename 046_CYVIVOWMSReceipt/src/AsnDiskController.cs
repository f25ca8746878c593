using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Domain;
using CYVIVO.Dock;
using CYVIVO.ErrorGeting.MessageModels;
using CYVIVO.Inventory;
using CYVIVO.Inventory.ViewModels;
using CYVIVO.Logistics;
using CYVIVO.Mobile.ViewModels;
using CYVIVO.Packages;
using CYVIVO.Resources;
using CYVIVO.WMS.Allocation;
using CYVIVO.WMS.Allocation.Execution;
using CYVIVO.WMS.Arrival;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inventory;
using CYVIVO.WMS.Receipt.FinReceipt.ViewModels;
using CYVIVO.Core.Enums;
using CYVIVO.Instances;
using Equ = CYVIVO.Equipments;
using CYVIVO.Util;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.Inventory.Requests;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Results;
using CYVIVO.Items;
using CYVIVO.MES.ProductionOrders;
using CYVIVO.PO.PurchaseOrder;
using CYVIVO.WMS.Constraints;
using CYVIVO.Arrival;
using CYVIVO.Shipment;
using CYVIVO.ProductIntfc.Interfaces;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Receipt.FinReceipt;
using CYVIVO.WMS.Inventory.ViewModels;
using CYVIVO.Core.DataSourceProvider;
using CYVIVO.WMS.Common.WMS;
using CYVIVO.Core.Base;
using CYVIVO.MetaModel.DomainProviders;
using CYVIVO.PO;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Controller for pallet records. It declares no members of its own, so all of its behavior
    /// comes from DomainController.
    /// </summary>
    public class AsnDiskController : DomainController
    {
        /// <summary>
        /// The only constructor, and it takes no arguments.
        /// </summary>
        public AsnDiskController() { }
    }
}
