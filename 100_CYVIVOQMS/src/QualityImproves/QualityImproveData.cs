using System;
using System.Data.Common;
using CYVIVO.Base;
using CYVIVO.Core;
using CYVIVO.CSM;
using CYVIVO.WorkBenchCommon;
using CYVIVO.MES;
using CYVIVO.EMS;
using CYVIVO.Inventory;
using CYVIVO.LES;
using CYVIVO.SO;
using CYVIVO.Warehouses;
using CYVIVO.Alert;
using CYVIVO.Senders;
using CYVIVO.Equipments;
using CYVIVO.Tech.ProductStructures;
using CYVIVO.Tech.Routes;
using CYVIVO.LES.StockIn;
using CYVIVO.LES.Professions;
using CYVIVO.MES.WorkBenchForContainers;
using CYVIVO.Tech.INChangeProducts;
using CYVIVO.LES.Labor;
using CYVIVO.Rbac;
using CYVIVO.Core.Lib;
using CYVIVO.WorkBench;
using CYVIVO.MES.Common;
using CYVIVO.MES.Products;
using CYVIVO.EMS.Maintains;
using CYVIVO.MES.WorkCenters;
using CYVIVO.MES.ProcessRoutes;
using CYVIVO.Defects;
using CYVIVO.Defects.ItemGroupDefectOutlineDeployDetails;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.OutterBarcodeRelationShips;
using CYVIVO.EMS.Checks;
using CYVIVO.EMS.Checks.CheckPlans;
using CYVIVO.EMS.Checks.CheckDataItems;
using CYVIVO.MES.ManualProductionDeclares;
using CYVIVO.WMS.Inventory.Transactions;
using CYVIVO.MES.WorkBench;
using CYVIVO.LES.BaseDatas;
using CYVIVO.LES.FQCs;
using CYVIVO.WMS.ReceiptNews;
using CYVIVO.WMS.Inventory;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.Exceptions;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS;
using CYVIVO.Tech.AlternativeMaterialGroups;
using CYVIVO.DataAuth;
using CYVIVO.Items.DefectPlanSettings;
using CYVIVO.ProductIntfc.ItemProgram;

namespace CYVIVO.QMS.QualityImproves
{
    /// <summary>
    /// Plain serializable row with no entity metadata, so none of these members are mapped to a
    /// table by this class.
    /// </summary>
    [Serializable]
    public class QualityImproveData
    {
        /// <summary>
        /// The time is kept as a string, so sorting or comparing it works on the text and not on a
        /// date.
        /// </summary>
        public string RecordTime { get; set; }
        public int Type { get; set; }
        public int Team { get; set; }
        /// <summary>
        /// This is nullable, so a row with no total stays distinct from a total of 0.
        /// </summary>
        public decimal? TotalQty { get; set; }
    }
}
