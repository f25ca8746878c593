/*
 * Holds one kitting assignment row for a stock plan: the plan id, the warehouse and lot to draw
 * from, and the assigned, on-hand and short quantities. Every member is a registered managed
 * property with no logic, so no relation between the three quantities is computed or checked here.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ShipPlan.ViewModels
{
    /// <summary>
    /// 发货计划齐套分配视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("齐套分配")]
    public class StockPlanAssignViewModel : ViewModel
    {

        /// <summary>
        /// Not nullable, so a row whose plan was never set carries id 0.
        /// </summary>
        [Label("计划Id")]
        public static readonly Property<double> StockPlanIdProperty = P<StockPlanAssignViewModel>.Register(e => e.StockPlanId);
        public double StockPlanId
        {
            get { return GetProperty(StockPlanIdProperty); }
            set { SetProperty(StockPlanIdProperty, value); }
        }

        /// <summary>
        /// The warehouse is held both by nullable id and by code and name; nothing here keeps the
        /// three in step.
        /// </summary>
        [Label("仓库Id")]
        public static readonly Property<double?> WarehouseIdProperty = P<StockPlanAssignViewModel>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<StockPlanAssignViewModel>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<StockPlanAssignViewModel>.Register(e => e.WarehouseName);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }

        /// <summary>
        /// Lot code is free text; null or empty is accepted.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<StockPlanAssignViewModel>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Qty, NowQty and ShortQty are independent decimals that default to 0; no rule such as Qty
        /// &lt;= NowQty is enforced.
        /// </summary>
        [Label("分配数量")]
        public static readonly Property<decimal> QtyProperty = P<StockPlanAssignViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("现有量")]
        public static readonly Property<decimal> NowQtyProperty = P<StockPlanAssignViewModel>.Register(e => e.NowQty);
        public decimal NowQty
        {
            get { return GetProperty(NowQtyProperty); }
            set { SetProperty(NowQtyProperty, value); }
        }

        [Label("欠料数量")]
        public static readonly Property<decimal> ShortQtyProperty = P<StockPlanAssignViewModel>.Register(e => e.ShortQty);
        public decimal ShortQty
        {
            get { return GetProperty(ShortQtyProperty); }
            set { SetProperty(ShortQtyProperty, value); }
        }
    }
}
