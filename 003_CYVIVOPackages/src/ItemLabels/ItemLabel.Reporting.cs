/*
 * Adds roll reporting results to ItemLabel as a second part of the same partial class: end roll
 * number, theoretical, actual theoretical and total roll lengths, physical quantity and the
 * reporting machine. All of these are nullable, so a label without a report can leave them unset.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// 物料标签的报工结果（簇绒图案草按卷报工时写入）
    /// </summary>
    public partial class ItemLabel
    {
        /// <summary>
        /// These properties are declared in this part but belong to the same ItemLabel type, so
        /// MapAllProperties in ItemLabelConfig covers them too. Only RequireQty and TransferData
        /// are excluded there.
        /// </summary>
        [Label("实际结束卷号")]
        public static readonly Property<decimal?> ActualEndBoxNumProperty = P<ItemLabel>.Register(e => e.ActualEndBoxNum);
        public decimal? ActualEndBoxNum { get => GetProperty(ActualEndBoxNumProperty); set => SetProperty(ActualEndBoxNumProperty, value); }

        [Label("实际理论卷长")]
        public static readonly Property<decimal?> ActualTheoryVolumeLongProperty = P<ItemLabel>.Register(e => e.ActualTheoryVolumeLong);
        public decimal? ActualTheoryVolumeLong { get => GetProperty(ActualTheoryVolumeLongProperty); set => SetProperty(ActualTheoryVolumeLongProperty, value); }

        /// <summary>
        /// TotalVolumeLong and ActualTheoryVolumeLong sit beside VolumeLong and ActualVolumeLong in
        /// the main part. No code here computes any of them from another.
        /// </summary>
        [Label("总卷长")]
        public static readonly Property<decimal?> TotalVolumeLongProperty = P<ItemLabel>.Register(e => e.TotalVolumeLong);
        public decimal? TotalVolumeLong { get => GetProperty(TotalVolumeLongProperty); set => SetProperty(TotalVolumeLongProperty, value); }

        [Label("实物数量")]
        public static readonly Property<decimal?> ActualPhysicalQtyProperty = P<ItemLabel>.Register(e => e.ActualPhysicalQty);
        public decimal? ActualPhysicalQty { get => GetProperty(ActualPhysicalQtyProperty); set => SetProperty(ActualPhysicalQtyProperty, value); }

        [Label("理论卷长")]
        public static readonly Property<decimal?> TheoryVolumeLongProperty = P<ItemLabel>.Register(e => e.TheoryVolumeLong);
        public decimal? TheoryVolumeLong { get => GetProperty(TheoryVolumeLongProperty); set => SetProperty(TheoryVolumeLongProperty, value); }

        /// <summary>
        /// ReportWipResourceId is a plain double? registered with Register, not a reference id, so
        /// unlike MachineId it has no WipResource navigation property.
        /// </summary>
        [Label("报工机台")]
        public static readonly Property<double?> ReportWipResourceIdProperty = P<ItemLabel>.Register(e => e.ReportWipResourceId);
        public double? ReportWipResourceId { get => GetProperty(ReportWipResourceIdProperty); set => SetProperty(ReportWipResourceIdProperty, value); }
    }
}
