/*
 * Stores one Lab color measurement record for a silk production notice and maps it to a database
 * table. Each Lab axis (L, A, B) has a standard value, measured value, tolerance bounds,
 * difference, alert text and result string, while E has only a difference and a result. The class
 * only stores these values as it is given them; nothing here computes a difference or judges a
 * result. All values sit in framework-registered properties read and written through
 * GetProperty/SetProperty. Four read-only view properties follow the SilkProd reference to expose
 * notice, work order and product details, and LabColorReportConfig binds the entity to
 * LAB_COLOR_REPORT.
 */
using CYVIVO.Domain;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.MES.LabColors
{
    /// <summary>
    /// Marked as a root entity whose condition query type is LabColorReportCriteria, so report
    /// searches are built from that criteria class and run through its Fetch.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(LabColorReportCriteria))]
    [Label("色母Lab测色报表")]
    public class LabColorReport : DataEntity
    {
        /// <summary>
        /// Reference id of the linked SilkWOProdNote, registered with ReferenceType.Normal;
        /// SilkProdProperty below is registered against this id property, pairing the raw id with
        /// the entity reference.
        /// </summary>
        [Label("草丝通知单")]
        public static readonly IRefIdProperty SilkProdIdProperty = P<LabColorReport>.RegisterRefId(e => e.SilkProdId, ReferenceType.Normal);
        public double SilkProdId
        {
            // The id is stored through the nullable-reference API and cast to double on read, and
            // the setter passes the double back through the same API.
            get { return (double)GetRefNullableId(SilkProdIdProperty); }
            set { SetRefNullableId(SilkProdIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the same reference, built on SilkProdIdProperty; every view property in
        /// the VM region navigates from here.
        /// </summary>
        [Label("草丝通知单")] public static readonly RefEntityProperty<SilkWOProdNote> SilkProdProperty = P<LabColorReport>.RegisterRef(e => e.SilkProd, SilkProdIdProperty);
        public SilkWOProdNote SilkProd { get { return GetRefEntity(SilkProdProperty); } set { SetRefEntity(SilkProdProperty, value); } }
        /// <summary>
        /// L group: standard value, measured value, alert text, difference, lower and upper
        /// tolerance and result. The A and B groups below repeat the same seven fields with the
        /// same types and label pattern.
        /// </summary>
        [Label("L标准值")]
        public static readonly Property<decimal?> LStandValueProperty = P<LabColorReport>.Register(e => e.LStandValue);
        public decimal? LStandValue { get { return GetProperty(LStandValueProperty); } set { SetProperty(LStandValueProperty, value); } }
        [Label("L测色值")]
        public static readonly Property<decimal?> LGetValueProperty = P<LabColorReport>.Register(e => e.LGetValue);
        public decimal? LGetValue { get { return GetProperty(LGetValueProperty); } set { SetProperty(LGetValueProperty, value); } }
        [Label("L色差提示")]
        public static readonly Property<string> LAlertProperty = P<LabColorReport>.Register(e => e.LAlert);
        public string LAlert { get { return GetProperty(LAlertProperty); } set { SetProperty(LAlertProperty, value); } }
        [Label("L差值")]
        public static readonly Property<decimal?> LDiffValueProperty = P<LabColorReport>.Register(e => e.LDiffValue);
        public decimal? LDiffValue { get { return GetProperty(LDiffValueProperty); } set { SetProperty(LDiffValueProperty, value); } }
        /// <summary>
        /// Unlike the standard, measured and difference values, the tolerance bounds are
        /// non-nullable decimals, so they never read back as null.
        /// </summary>
        [Label("L容差下限")]
        public static readonly Property<decimal> LMinProperty = P<LabColorReport>.Register(e => e.LMin);
        public decimal LMin { get { return GetProperty(LMinProperty); } set { SetProperty(LMinProperty, value); } }
        [Label("L容差上限")]
        public static readonly Property<decimal> LMaxProperty = P<LabColorReport>.Register(e => e.LMax);
        public decimal LMax { get { return GetProperty(LMaxProperty); } set { SetProperty(LMaxProperty, value); } }
        [Label("L结果")]
        public static readonly Property<string> LResultValueProperty = P<LabColorReport>.Register(e => e.LResultValue);
        public string LResultValue { get { return GetProperty(LResultValueProperty); } set { SetProperty(LResultValueProperty, value); } }

        [Label("A标准值")]
        public static readonly Property<decimal?> AStandValueProperty = P<LabColorReport>.Register(e => e.AStandValue);
        public decimal? AStandValue { get { return GetProperty(AStandValueProperty); } set { SetProperty(AStandValueProperty, value); } }
        [Label("A测色值")]
        public static readonly Property<decimal?> AGetValueProperty = P<LabColorReport>.Register(e => e.AGetValue);
        public decimal? AGetValue { get { return GetProperty(AGetValueProperty); } set { SetProperty(AGetValueProperty, value); } }
        [Label("A色差提示")]
        public static readonly Property<string> AAlertProperty = P<LabColorReport>.Register(e => e.AAlert);
        public string AAlert { get { return GetProperty(AAlertProperty); } set { SetProperty(AAlertProperty, value); } }
        [Label("A差值")]
        public static readonly Property<decimal?> ADiffValueProperty = P<LabColorReport>.Register(e => e.ADiffValue);
        public decimal? ADiffValue { get { return GetProperty(ADiffValueProperty); } set { SetProperty(ADiffValueProperty, value); } }
        /// <summary>
        /// Same bound layout as L: non-nullable lower and upper limits next to nullable measurement
        /// fields.
        /// </summary>
        [Label("A容差下限")]
        public static readonly Property<decimal> AMinProperty = P<LabColorReport>.Register(e => e.AMin);
        public decimal AMin { get { return GetProperty(AMinProperty); } set { SetProperty(AMinProperty, value); } }
        [Label("A容差上限")]
        public static readonly Property<decimal> AMaxProperty = P<LabColorReport>.Register(e => e.AMax);
        public decimal AMax { get { return GetProperty(AMaxProperty); } set { SetProperty(AMaxProperty, value); } }
        [Label("A结果")]
        public static readonly Property<string> AResultValueProperty = P<LabColorReport>.Register(e => e.AResultValue);
        public string AResultValue { get { return GetProperty(AResultValueProperty); } set { SetProperty(AResultValueProperty, value); } }

        [Label("B标准值")]
        public static readonly Property<decimal?> BStandValueProperty = P<LabColorReport>.Register(e => e.BStandValue);
        public decimal? BStandValue { get { return GetProperty(BStandValueProperty); } set { SetProperty(BStandValueProperty, value); } }
        [Label("B测色值")]
        public static readonly Property<decimal?> BGetValueProperty = P<LabColorReport>.Register(e => e.BGetValue);
        public decimal? BGetValue { get { return GetProperty(BGetValueProperty); } set { SetProperty(BGetValueProperty, value); } }
        [Label("B色差提示")]
        public static readonly Property<string> BAlertProperty = P<LabColorReport>.Register(e => e.BAlert);
        public string BAlert { get { return GetProperty(BAlertProperty); } set { SetProperty(BAlertProperty, value); } }
        [Label("B差值")]
        public static readonly Property<decimal?> BDiffValueProperty = P<LabColorReport>.Register(e => e.BDiffValue);
        public decimal? BDiffValue { get { return GetProperty(BDiffValueProperty); } set { SetProperty(BDiffValueProperty, value); } }
        /// <summary>
        /// Same bound layout as L and A, closing the three per-axis groups.
        /// </summary>
        [Label("B容差下限")]
        public static readonly Property<decimal> BMinProperty = P<LabColorReport>.Register(e => e.BMin);
        public decimal BMin { get { return GetProperty(BMinProperty); } set { SetProperty(BMinProperty, value); } }
        [Label("B容差上限")]
        public static readonly Property<decimal> BMaxProperty = P<LabColorReport>.Register(e => e.BMax);
        public decimal BMax { get { return GetProperty(BMaxProperty); } set { SetProperty(BMaxProperty, value); } }
        [Label("B结果")]
        public static readonly Property<string> BResultValueProperty = P<LabColorReport>.Register(e => e.BResultValue);
        public string BResultValue { get { return GetProperty(BResultValueProperty); } set { SetProperty(BResultValueProperty, value); } }

        /// <summary>
        /// E has no standard, measured value, alert or tolerance fields of its own, only a
        /// difference and a result.
        /// </summary>
        [Label("E差值")]
        public static readonly Property<decimal?> EDiffValueProperty = P<LabColorReport>.Register(e => e.EDiffValue);
        public decimal? EDiffValue { get { return GetProperty(EDiffValueProperty); } set { SetProperty(EDiffValueProperty, value); } }
        [Label("E结果")]
        public static readonly Property<string> EResultValueProperty = P<LabColorReport>.Register(e => e.EResultValue);
        public string EResultValue { get { return GetProperty(EResultValueProperty); } set { SetProperty(EResultValueProperty, value); } }

        #region VM
        /// <summary>
        /// View-only property: it has a getter only and is registered with the path
        /// SilkProd.ProductionNote.No, so its value is read through the referenced notice instead
        /// of being set on this record.
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductNoProperty = P<LabColorReport>.RegisterView(e => e.ProductNo, (p) => p.SilkProd.ProductionNote.No);
        public string ProductNo { get { return GetProperty(ProductNoProperty); } }
        /// <summary>
        /// Follows SilkProd to its WorkOrder; ItemNo and ItemName below go one step further, to
        /// that work order's Product.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WoNoProperty = P<LabColorReport>.RegisterView(e => e.WoNo, (p) => p.SilkProd.WorkOrder.No);
        public string WoNo { get { return GetProperty(WoNoProperty); } }
        [Label("产品号")]
        public static readonly Property<string> ItemNoProperty = P<LabColorReport>.RegisterView(e => e.ItemNo, (p) => p.SilkProd.WorkOrder.Product.Code);
        /// <summary>
        /// Product code taken from the work order's Product, reached through SilkProd.
        /// </summary>
        public string ItemNo { get { return GetProperty(ItemNoProperty); } }
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<LabColorReport>.RegisterView(e => e.ItemName, (p) => p.SilkProd.WorkOrder.Product.Name);
        /// <summary>
        /// Product name from the same work order Product path as ItemNo.
        /// </summary>
        public string ItemName { get { return GetProperty(ItemNameProperty); } }
        #endregion
    }

    /// <summary>
    /// Supplies the persistence metadata for LabColorReport through ConfigMeta.
    /// </summary>
    internal class LabColorReportConfig : EntityConfig<LabColorReport>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is called on the table mapping rather than listing columns, so the
            // registered properties are mapped as a whole to LAB_COLOR_REPORT.
            this.Meta.MapTable("LAB_COLOR_REPORT")
                .MapAllProperties();
            // Phantoms are switched on as a separate metadata setting after the table mapping.
            this.Meta.EnablePhantoms();
        }
    }
}
