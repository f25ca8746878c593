/*
 * Declares AsnDiskController, a DomainController subclass with only a parameterless constructor
 * and no members of its own. Any behaviour it has comes from DomainController.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.ViewModels;
using CYVIVO.Packages;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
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
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Receipt.FinReceipt;
using CYVIVO.PO;

namespace CYVIVO.WMS.Receipt
{
    public class AsnDiskController : DomainController
    {
        public AsnDiskController() { }
    }
}
