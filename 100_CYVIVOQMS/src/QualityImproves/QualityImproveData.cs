/*
 * A plain serializable holder with auto-properties only. It has no framework registration or
 * mapping, so it is not stored as an entity. `RecordTime` is text and `TotalQty` may be null.
 */
using System;
using System.Data.Common;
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
    [Serializable]
    public class QualityImproveData
    {
        public string RecordTime { get; set; }
        public int Type { get; set; }
        public int Team { get; set; }
        public decimal? TotalQty { get; set; }
    }
}
