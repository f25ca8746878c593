/*
 * Staging row for one component line of a work order's material list, downloaded from the ERP and
 * inheriting the shared download fields from DownloadBaseEntity. A row links back to its work
 * order only through text: WoNo and WoLineNo, plus the ERP entry ids FMOEntryID and FBOMEntryID.
 * Joining to work orders is therefore done by matching values. The quantities RequireQty and
 * SingleQty are decimals, while the ratio parts FNumerator and FDenominator are strings, and
 * nothing here derives one from the other. WorkOrderBomInfConfig supplies its table metadata.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 工单BOM中间表：从 ERP 下载的工单用料清单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单BOM中间表")]
    public class WorkOrderBomInf : DownloadBaseEntity
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<WorkOrderBomInf>.Register(e => e.ItemCode);
        public string ItemCode { get => GetProperty(ItemCodeProperty); set => SetProperty(ItemCodeProperty, value); }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<WorkOrderBomInf>.Register(e => e.ItemName);
        public string ItemName { get => GetProperty(ItemNameProperty); set => SetProperty(ItemNameProperty, value); }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WoNoProperty = P<WorkOrderBomInf>.Register(e => e.WoNo);
        /// <summary>
        /// Text matched against the work order number. There is no reference, so a row whose work
        /// order is absent is still valid here.
        /// </summary>
        public string WoNo { get => GetProperty(WoNoProperty); set => SetProperty(WoNoProperty, value); }

        /// <summary>
        /// 工单行号
        /// </summary>
        [Label("工单行号")]
        public static readonly Property<string> WoLineNoProperty = P<WorkOrderBomInf>.Register(e => e.WoLineNo);
        /// <summary>
        /// The line number is a string, so ordering by this field as text puts "10" before "9".
        /// </summary>
        public string WoLineNo { get => GetProperty(WoLineNoProperty); set => SetProperty(WoLineNoProperty, value); }

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<WorkOrderBomInf>.Register(e => e.RequireQty);
        /// <summary>
        /// Decimal keeps a quantity such as 0.1 exact, where binary floating point would round it.
        /// </summary>
        public decimal RequireQty { get => GetProperty(RequireQtyProperty); set => SetProperty(RequireQtyProperty, value); }

        /// <summary>
        /// 订单号
        /// </summary>
        [Label("订单号")]
        public static readonly Property<string> OrderNoProperty = P<WorkOrderBomInf>.Register(e => e.OrderNo);
        public string OrderNo { get => GetProperty(OrderNoProperty); set => SetProperty(OrderNoProperty, value); }

        /// <summary>
        /// 分子
        /// </summary>
        [Label("分子")]
        public static readonly Property<string> FNumeratorProperty = P<WorkOrderBomInf>.Register(e => e.FNumerator);
        /// <summary>
        /// Text, not a number. A caller that wants the ratio must parse both parts and guard
        /// against an empty or "0" denominator before dividing; for example, "1" over "4" gives
        /// 0.25.
        /// </summary>
        public string FNumerator { get => GetProperty(FNumeratorProperty); set => SetProperty(FNumeratorProperty, value); }

        /// <summary>
        /// 分母
        /// </summary>
        [Label("分母")]
        public static readonly Property<string> FDenominatorProperty = P<WorkOrderBomInf>.Register(e => e.FDenominator);
        public string FDenominator { get => GetProperty(FDenominatorProperty); set => SetProperty(FDenominatorProperty, value); }

        /// <summary>
        /// 单位用量
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> SingleQtyProperty = P<WorkOrderBomInf>.Register(e => e.SingleQty);
        /// <summary>
        /// Stored separately from FNumerator and FDenominator. Writing one does not update the
        /// others, so this field can hold 0.5 while the strings hold "1" and "4".
        /// </summary>
        public decimal SingleQty { get => GetProperty(SingleQtyProperty); set => SetProperty(SingleQtyProperty, value); }

        /// <summary>
        /// BOM分录内码
        /// </summary>
        [Label("BOM分录内码")]
        public static readonly Property<string> FBOMEntryIDProperty = P<WorkOrderBomInf>.Register(e => e.FBOMEntryID);
        public string FBOMEntryID { get => GetProperty(FBOMEntryIDProperty); set => SetProperty(FBOMEntryIDProperty, value); }

        /// <summary>
        /// 工序编码
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> FProcessFNumberProperty = P<WorkOrderBomInf>.Register(e => e.FProcessFNumber);
        public string FProcessFNumber { get => GetProperty(FProcessFNumberProperty); set => SetProperty(FProcessFNumberProperty, value); }

        /// <summary>
        /// 作业序列
        /// </summary>
        [Label("作业序列")]
        public static readonly Property<string> FOptQueueProperty = P<WorkOrderBomInf>.Register(e => e.FOptQueue);
        public string FOptQueue { get => GetProperty(FOptQueueProperty); set => SetProperty(FOptQueueProperty, value); }

        /// <summary>
        /// 工单分录内码
        /// </summary>
        [Label("工单分录内码")]
        public static readonly Property<string> FMOEntryIDProperty = P<WorkOrderBomInf>.Register(e => e.FMOEntryID);
        /// <summary>
        /// An ERP entry id kept as text. Together with WoNo and WoLineNo it gives a second way to
        /// reach the same work order line, and nothing here keeps the two in agreement.
        /// </summary>
        public string FMOEntryID { get => GetProperty(FMOEntryIDProperty); set => SetProperty(FMOEntryIDProperty, value); }

        /// <summary>
        /// 替代组
        /// </summary>
        [Label("替代组")]
        public static readonly Property<string> FReplaceGroupProperty = P<WorkOrderBomInf>.Register(e => e.FReplaceGroup);
        /// <summary>
        /// Free text compared as is. Rows are grouped only by equal values, and nothing here checks
        /// the group.
        /// </summary>
        public string FReplaceGroup { get => GetProperty(FReplaceGroupProperty); set => SetProperty(FReplaceGroupProperty, value); }

        /// <summary>
        /// 子项类型
        /// </summary>
        [Label("子项类型")]
        public static readonly Property<string> FmaterialTypeProperty = P<WorkOrderBomInf>.Register(e => e.FmaterialType);
        public string FmaterialType { get => GetProperty(FmaterialTypeProperty); set => SetProperty(FmaterialTypeProperty, value); }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> FStockIdProperty = P<WorkOrderBomInf>.Register(e => e.FStockId);
        public string FStockId { get => GetProperty(FStockIdProperty); set => SetProperty(FStockIdProperty, value); }

        /// <summary>
        /// 发料方式
        /// </summary>
        [Label("发料方式")]
        public static readonly Property<string> FIssueTypeProperty = P<WorkOrderBomInf>.Register(e => e.FIssueType);
        /// <summary>
        /// A plain string, so the issue type is kept exactly as the source sends it.
        /// </summary>
        public string FIssueType { get => GetProperty(FIssueTypeProperty); set => SetProperty(FIssueTypeProperty, value); }

        /// <summary>
        /// 下载批次
        /// </summary>
        [Label("下载批次")]
        public static readonly Property<string> ErpBatchIdProperty = P<WorkOrderBomInf>.Register(e => e.ErpBatchId);
        /// <summary>
        /// One string per row. Rows saved from the same download can be found together by this
        /// value, but nothing in this class assigns it.
        /// </summary>
        public string ErpBatchId { get => GetProperty(ErpBatchIdProperty); set => SetProperty(ErpBatchIdProperty, value); }
    }

    /// <summary>
    /// Internal config that supplies this entity's metadata.
    /// </summary>
    internal class WorkOrderBomInfConfig : EntityConfig<WorkOrderBomInf>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties runs on the object that MapTable returns, so the table mapping and
            // the property mapping act on the same metadata chain.
            Meta.MapTable().MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
