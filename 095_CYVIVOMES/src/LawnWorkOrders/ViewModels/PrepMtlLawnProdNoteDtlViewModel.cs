/*
 * Describes one BOM line of a material preparation for a lawn production note, owned by a
 * PrepMtlLawnProdNoteViewModel header through a composition reference. Besides the item identity,
 * MRP controller and colour, it holds the note's required quantity, the quantity already issued,
 * the quantity prepared this time, a required group count and a feed quantity. No quantity here is
 * derived from another, so any balance, such as required minus issued, must be computed by the
 * code that fills the line.
 */
using System;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("通知单BOM")]
    public class PrepMtlLawnProdNoteDtlViewModel : ViewModel
    {
        #region Property Regist
        #region Ref Entity(s)
        /// <summary>
        /// Composition binds this line to its header, which matches the header's NoteBomList,
        /// registered as a composition list of this type.
        /// </summary>
        [Label("草坪备料VM")]
        public static readonly IRefIdProperty PrepMtlLawnProdNoteViewModelIdProperty = P<PrepMtlLawnProdNoteDtlViewModel>.RegisterRefId<double>(e => e.PrepMtlLawnProdNoteViewModelId, ReferenceType.Composition);
        public double PrepMtlLawnProdNoteViewModelId
        {
            // Unboxes the stored id straight to double, so an id is expected to be set before it
            // is read.
            get => (double)GetRefId(PrepMtlLawnProdNoteViewModelIdProperty);
            set => SetRefId(PrepMtlLawnProdNoteViewModelIdProperty, value);
        }
        public static readonly RefEntityProperty<PrepMtlLawnProdNoteViewModel> PrepMtlLawnProdNoteViewModelProperty
            = P<PrepMtlLawnProdNoteDtlViewModel>.RegisterRef(e => e.PrepMtlLawnProdNoteViewModel, PrepMtlLawnProdNoteViewModelIdProperty);
        /// <summary>
        /// Navigation to the owning header, keyed by PrepMtlLawnProdNoteViewModelIdProperty.
        /// </summary>
        public PrepMtlLawnProdNoteViewModel PrepMtlLawnProdNoteViewModel
        {
            get => GetRefEntity(PrepMtlLawnProdNoteViewModelProperty);
            set => SetRefEntity(PrepMtlLawnProdNoteViewModelProperty, value);
        }
        #endregion

        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// A plain double kept beside ItemCode and ItemName; no item entity is loaded from it.
        /// </summary>
        public double ItemId
        {
            get => GetProperty(ItemIdProperty);
            set => SetProperty(ItemIdProperty, value);
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get => GetProperty(ItemCodeProperty);
            set => SetProperty(ItemCodeProperty, value);
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get => GetProperty(ItemNameProperty);
            set => SetProperty(ItemNameProperty, value);
        }

        [Label("MRP控制者")]
        public static readonly Property<string> MrpPersonProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.MrpPerson);
        public string MrpPerson
        {
            get => GetProperty(MrpPersonProperty);
            set => SetProperty(MrpPersonProperty, value);
        }

        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.Color);
        public string Color
        {
            get => GetProperty(ColorProperty);
            set => SetProperty(ColorProperty, value);
        }

        [Label("通知单需求量")]
        public static readonly Property<decimal> RequireQtyProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.RequireQty);
        /// <summary>
        /// RequireQty, IssuedQty and Qty are non-nullable decimals. Fractional amounts are allowed,
        /// and there is no empty state apart from a number.
        /// </summary>
        public decimal RequireQty
        {
            get => GetProperty(RequireQtyProperty);
            set => SetProperty(RequireQtyProperty, value);
        }

        [Label("已经发料数")]
        public static readonly Property<decimal> IssuedQtyProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.IssuedQty);
        public decimal IssuedQty
        {
            get => GetProperty(IssuedQtyProperty);
            set => SetProperty(IssuedQtyProperty, value);
        }

        [Label("本次备料数量")]
        public static readonly Property<decimal> QtyProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get => GetProperty(QtyProperty);
            set => SetProperty(QtyProperty, value);
        }

        [Label("需求团数")]
        public static readonly Property<int?> ReqGroupQtyProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.ReqGroupQty);
        /// <summary>
        /// The only nullable quantity and the only whole-number one, so a line can leave the group
        /// count unset.
        /// </summary>
        public int? ReqGroupQty
        {
            get => GetProperty(ReqGroupQtyProperty);
            set => SetProperty(ReqGroupQtyProperty, value);
        }

        [Label("上料数量")]
        public static readonly Property<decimal> FeedRecordQtyProperty = P<PrepMtlLawnProdNoteDtlViewModel>.Register(e => e.FeedRecordQty);
        /// <summary>
        /// A non-nullable decimal stored apart from Qty; nothing here links the feed amount to the
        /// prepared amount.
        /// </summary>
        public decimal FeedRecordQty
        {
            get => GetProperty(FeedRecordQtyProperty);
            set => SetProperty(FeedRecordQtyProperty, value);
        }
        #endregion
    }
}
