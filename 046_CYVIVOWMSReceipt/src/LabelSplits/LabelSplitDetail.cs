/*
 * Describes one piece cut from a label split: a child row of LabelSplit that records the packing
 * label being split, the new label number, the split sizes and quantities, and the old and new
 * order and owner codes. Stored values go through registered Property objects, while the last
 * group of properties are read-only views that follow the PackingLabelEx reference to the label,
 * its item and its unit. LabelSplitDetailSubmitting checks sizes and computes SplitQty before a
 * save. LabelSplitDetailSubmitted then asks LabelSplitController to recompute the parent's
 * remaining quantity from LabelSplitId.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Core.Lib;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    [ChildEntity, Serializable]
    [Label("库存分卷明细")]
    public class LabelSplitDetail : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent ties each detail to one owning LabelSplit. The submitted handler
        /// passes this id to UpdateLabelSplitLeaveQty, so it must point at the parent whose
        /// remaining quantity is to be refreshed.
        /// </summary>
        [Label("库存分卷")]
        public static readonly IRefIdProperty LabelSplitIdProperty = P<LabelSplitDetail>.RegisterRefId(e => e.LabelSplitId, ReferenceType.Parent);
        /// <summary>
        /// 库存分卷ID
        /// </summary>
        public double LabelSplitId
        {
            get { return GetRefId(LabelSplitIdProperty); }
            set { SetRefId(LabelSplitIdProperty, value); }
        }
        /// <summary>
        /// The submitting handler reads LabelSplit.ActualWidth through this reference on every
        /// create and update, so the parent must be reachable whenever a detail is saved.
        /// </summary>
        public static readonly RefEntityProperty<LabelSplit> LabelSplitProperty = P<LabelSplitDetail>.RegisterRef(e => e.LabelSplit, LabelSplitIdProperty);
        public LabelSplit LabelSplit
        {
            get { return GetRefEntity(LabelSplitProperty); }
            set { SetRefEntity(LabelSplitProperty, value); }
        }

        /// <summary>
        /// A Strong reference to the source packing label. Every view property at the end of this
        /// class reads through PackingLabelExProperty, so their values come from whichever label
        /// this id points at.
        /// </summary>
        [Label("标签")]
        public static readonly IRefIdProperty PackingLabelExIdProperty = P<LabelSplitDetail>.RegisterRefId(e => e.PackingLabelExId, ReferenceType.Strong);
        /// <summary>
        /// 条码ID
        /// </summary>
        public double PackingLabelExId
        {
            get { return GetRefId(PackingLabelExIdProperty); }
            set { SetRefId(PackingLabelExIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.WMS.Common.PackingLabelEx> PackingLabelExProperty = P<LabelSplitDetail>.RegisterRef(e => e.PackingLabelEx, PackingLabelExIdProperty);
        public CYVIVO.WMS.Common.PackingLabelEx PackingLabelEx
        {
            get { return GetRefEntity(PackingLabelExProperty); }
            set { SetRefEntity(PackingLabelExProperty, value); }
        }

        /// <summary>
        /// SplitNo is the label number for the split piece, kept apart from No, which is read from
        /// the source label.
        /// </summary>
        [Label("拆分标签")]
        public static readonly Property<string> SplitNoProperty = P<LabelSplitDetail>.Register(e => e.SplitNo);
        /// <summary>
        /// 拆分标签
        /// </summary>
        public string SplitNo
        {
            get { return GetProperty(SplitNoProperty); }
            set { SetProperty(SplitNoProperty, value); }
        }

        [Label("拆分次数")]
        public static readonly Property<int> SplitCountProperty = P<LabelSplitDetail>.Register(e => e.SplitCount);
        /// <summary>
        /// 拆分次数
        /// </summary>
        public int SplitCount
        {
            get { return GetProperty(SplitCountProperty); }
            set { SetProperty(SplitCountProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<LabelSplitState> LabelSplitStateProperty = P<LabelSplitDetail>.Register(e => e.LabelSplitState);
        /// <summary>
        /// 标签状态
        /// </summary>
        public LabelSplitState LabelSplitState
        {
            get { return GetProperty(LabelSplitStateProperty); }
            set { SetProperty(LabelSplitStateProperty, value); }
        }

        /// <summary>
        /// SplitLong and SplitWidth are nullable, yet the submitting handler rejects a create or
        /// update when either is null or at most zero. A detail that passes that check therefore
        /// has both greater than zero.
        /// </summary>
        [Label("拆分卷长")]
        public static readonly Property<decimal?> SplitLongProperty = P<LabelSplitDetail>.Register(e => e.SplitLong);
        /// <summary>
        /// 拆分卷长
        /// </summary>
        public decimal? SplitLong
        {
            get { return GetProperty(SplitLongProperty); }
            set { SetProperty(SplitLongProperty, value); }
        }

        [Label("拆分幅宽")]
        public static readonly Property<decimal?> SplitWidthProperty = P<LabelSplitDetail>.Register(e => e.SplitWidth);
        /// <summary>
        /// 拆分幅宽
        /// </summary>
        public decimal? SplitWidth
        {
            get { return GetProperty(SplitWidthProperty); }
            set { SetProperty(SplitWidthProperty, value); }
        }

        /// <summary>
        /// SplitQty is not meant to be typed in: on create and update the submitting handler
        /// overwrites it with SplitLong times SplitWidth, so any earlier value is replaced. For
        /// example, 120 by 1.6 gives 192.
        /// </summary>
        [Label("拆分面积")]
        public static readonly Property<decimal> SplitQtyProperty = P<LabelSplitDetail>.Register(e => e.SplitQty);
        /// <summary>
        /// 拆分面积
        /// </summary>
        public decimal SplitQty
        {
            get { return GetProperty(SplitQtyProperty); }
            set { SetProperty(SplitQtyProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<LabelSplitDetail>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<LabelSplitDetail>.Register(e => e.TaskNo);
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// ProjectNo and StorerCode keep the order number and owner code before the split;
        /// NewProjectNo and NewStorerCode hold the values after it.
        /// </summary>
        [Label("原销售订单号")]
        public static readonly Property<string> ProjectNoProperty = P<LabelSplitDetail>.Register(e => e.ProjectNo);
        /// <summary>
        /// 原销售订单号
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// Unless it is exactly "*", NewProjectNo must contain a slash followed by exactly six
        /// characters to pass the submitting handler. For example, SO1001/000010 passes and
        /// SO1001/10 is rejected.
        /// </summary>
        [Label("新销售订单号")]
        public static readonly Property<string> NewProjectNoProperty = P<LabelSplitDetail>.Register(e => e.NewProjectNo);
        /// <summary>
        /// 新销售订单号
        /// </summary>
        public string NewProjectNo
        {
            get { return GetProperty(NewProjectNoProperty); }
            set { SetProperty(NewProjectNoProperty, value); }
        }

        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<LabelSplitDetail>.Register(e => e.StorerCode);
        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        [Label("新货主编码")]
        public static readonly Property<string> NewStorerCodeProperty = P<LabelSplitDetail>.Register(e => e.NewStorerCode);
        /// <summary>
        /// 新货主编码
        /// </summary>
        public string NewStorerCode
        {
            get { return GetProperty(NewStorerCodeProperty); }
            set { SetProperty(NewStorerCodeProperty, value); }
        }

        /// <summary>
        /// Qty is the quantity in the item's main unit, the unit whose name ItemUnitName shows. It
        /// is a separate value from SplitQty, which the handler derives from the split sizes.
        /// </summary>
        [Label("数量(主)")]
        public static readonly Property<decimal> QtyProperty = P<LabelSplitDetail>.Register(e => e.Qty);
        /// <summary>
        /// 数量（主）
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// ProductionVolumeLong and ProductionWidth hold the original roll length and width next to
        /// the split sizes. The submitting checks do not read them; they test only the split sizes
        /// and the parent's ActualWidth.
        /// </summary>
        [Label("原卷长")]
        public static readonly Property<decimal?> ProductionVolumeLongProperty = P<LabelSplitDetail>.Register(e => e.ProductionVolumeLong);
        /// <summary>
        /// 原卷长
        /// </summary>
        public decimal? ProductionVolumeLong
        {
            get { return GetProperty(ProductionVolumeLongProperty); }
            set { SetProperty(ProductionVolumeLongProperty, value); }
        }


        [Label("原幅宽")]
        public static readonly Property<decimal?> ProductionWidthProperty = P<LabelSplitDetail>.Register(e => e.ProductionWidth);
        /// <summary>
        /// 原幅宽
        /// </summary>
        public decimal? ProductionWidth
        {
            get { return GetProperty(ProductionWidthProperty); }
            set { SetProperty(ProductionWidthProperty, value); }
        }

        /// <summary>
        /// Nullable, so a detail can exist with no stock state recorded.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<LabelSplitDetail>.Register(e => e.OnhandState);
        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }


        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> NoProperty = P<LabelSplitDetail>.RegisterView<string>(e => e.No, p => p.PackingLabelEx.No);
        /// <summary>
        /// No and the properties after it are registered with RegisterView and have only getters,
        /// so they mirror fields of PackingLabelEx and its Item rather than being set on the
        /// detail. No itself is the source label's number.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LabelSplitDetail>.RegisterView<string>(e => e.ItemCode, p => p.PackingLabelEx.Item.Code);
        /// <summary>
        /// ItemCode and ItemName go two steps, PackingLabelEx then Item, so they depend on the
        /// label having an item.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LabelSplitDetail>.RegisterView<string>(e => e.ItemName, p => p.PackingLabelEx.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 原卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<string> VolumeNoProperty = P<LabelSplitDetail>.RegisterView<string>(e => e.VolumeNo, p => p.PackingLabelEx.VolumeNo);
        /// <summary>
        /// VolumeNo is the label's roll number range and VolumeNoSortie its single roll number. The
        /// query criteria offer a VolumeNoSortie filter of the same name.
        /// </summary>
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<LabelSplitDetail>.RegisterView<string>(e => e.VolumeNoSortie, p => p.PackingLabelEx.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<LabelSplitDetail>.RegisterView<string>(e => e.ItemUnitName, p => p.PackingLabelEx.Item.Unit.Name);
        /// <summary>
        /// ItemUnitName goes three steps, label to item to unit, and gives the unit's name.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

    }
}
