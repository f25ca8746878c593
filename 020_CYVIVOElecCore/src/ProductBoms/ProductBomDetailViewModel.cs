/*
 * Holds one row of a flattened product BOM as a view model. Every property is a plain registered
 * value with a getter and setter, and none is a reference or view property. The code that builds a
 * row must therefore fill item code, name, unit, segment name and main-material code itself, and
 * nothing here refreshes them from their sources. Rows are linked into a tree by TreePId, which
 * hides the inherited member and goes through GetTreePId and SetTreePId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Elec.Core.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.ProductBoms
{
    /// <summary>
    /// 视图模型：产品BOM明细（主料与替代料展开后的一行，Id 为明细或替代料的Id）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(ItemCode))]
    [Label("产品BOM明细")]
    public class ProductBomDetailViewModel : ViewModel
    {
        /// <summary>
        /// ItemId is a plain double, not a reference id, so no Item entity can be loaded from it
        /// through this model.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<ProductBomDetailViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProductBomDetailViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductBomDetailViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ProductBomDetailViewModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// A non-nullable decimal, unlike LossRate, so it cannot hold "no value" apart from a
        /// number.
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<ProductBomDetailViewModel>.Register(e => e.UnitQty);
        public decimal UnitQty
        {
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }

        [Label("点位")]
        public static readonly Property<string> PointProperty = P<ProductBomDetailViewModel>.Register(e => e.Point);
        public string Point
        {
            get { return GetProperty(PointProperty); }
            set { SetProperty(PointProperty, value); }
        }

        [Label("单位")]
        public static readonly Property<string> ItemUnitCodeProperty = P<ProductBomDetailViewModel>.Register(e => e.ItemUnitCode);
        public string ItemUnitCode
        {
            get { return GetProperty(ItemUnitCodeProperty); }
            set { SetProperty(ItemUnitCodeProperty, value); }
        }

        /// <summary>
        /// IsAltMaterial and MainMaterialCode are independent fields. Nothing in this class keeps
        /// them consistent, so the code that builds the row sets both.
        /// </summary>
        [Label("是否替代料")]
        public static readonly Property<bool> IsAltMaterialProperty = P<ProductBomDetailViewModel>.Register(e => e.IsAltMaterial);
        public bool IsAltMaterial
        {
            get { return GetProperty(IsAltMaterialProperty); }
            set { SetProperty(IsAltMaterialProperty, value); }
        }

        [Label("主料编码")]
        public static readonly Property<string> MainMaterialCodeProperty = P<ProductBomDetailViewModel>.Register(e => e.MainMaterialCode);
        public string MainMaterialCode
        {
            get { return GetProperty(MainMaterialCodeProperty); }
            set { SetProperty(MainMaterialCodeProperty, value); }
        }

        /// <summary>
        /// Nullable, and there is no lookup behind it, so ProcessSegmentName must be set alongside
        /// it by whoever fills the row.
        /// </summary>
        [Label("工段")]
        public static readonly Property<double?> ProcessSegmentIdProperty = P<ProductBomDetailViewModel>.Register(e => e.ProcessSegmentId);
        public double? ProcessSegmentId
        {
            get { return GetProperty(ProcessSegmentIdProperty); }
            set { SetProperty(ProcessSegmentIdProperty, value); }
        }

        [Label("工段名称")]
        public static readonly Property<string> ProcessSegmentNameProperty = P<ProductBomDetailViewModel>.Register(e => e.ProcessSegmentName);
        public string ProcessSegmentName
        {
            get { return GetProperty(ProcessSegmentNameProperty); }
            set { SetProperty(ProcessSegmentNameProperty, value); }
        }

        /// <summary>
        /// A nullable bool, so a row has three states: true, false or unset.
        /// </summary>
        [Label("是否拆分")]
        public static readonly Property<bool?> IsSplitProperty = P<ProductBomDetailViewModel>.Register(e => e.IsSplit);
        public bool? IsSplit
        {
            get { return GetProperty(IsSplitProperty); }
            set { SetProperty(IsSplitProperty, value); }
        }

        /// <summary>
        /// Kept separate from the row's own Id, so rows built from different source records can
        /// still share one BOM detail id.
        /// </summary>
        [Label("BOM明细")]
        public static readonly Property<double> BomDetailIdProperty = P<ProductBomDetailViewModel>.Register(e => e.BomDetailId);
        public double BomDetailId
        {
            get { return GetProperty(BomDetailIdProperty); }
            set { SetProperty(BomDetailIdProperty, value); }
        }

        /// <summary>
        /// Nullable, so a missing loss rate stays distinct from a rate of zero.
        /// </summary>
        [Label("损耗率")]
        public static readonly Property<decimal?> LossRateProperty = P<ProductBomDetailViewModel>.Register(e => e.LossRate);
        public decimal? LossRate
        {
            get { return GetProperty(LossRateProperty); }
            set { SetProperty(LossRateProperty, value); }
        }

        [Label("物料属性值")]
        public static readonly Property<string> ItemPropertyValueProperty = P<ProductBomDetailViewModel>.Register(e => e.ItemPropertyValue);
        public string ItemPropertyValue
        {
            get { return GetProperty(ItemPropertyValueProperty); }
            set { SetProperty(ItemPropertyValueProperty, value); }
        }

        /// <summary>
        /// A nullable int. No rounding is applied in this class, so any use of it happens where the
        /// row is read.
        /// </summary>
        [Label("精度")]
        public static readonly Property<int?> PrecisionProperty = P<ProductBomDetailViewModel>.Register(e => e.Precision);
        public int? Precision
        {
            get { return GetProperty(PrecisionProperty); }
            set { SetProperty(PrecisionProperty, value); }
        }

        /// <summary>
        /// A nullable enum, so a row may carry no value for this field.
        /// </summary>
        [Label("工艺面")]
        public static readonly Property<Deck?> DeckProperty = P<ProductBomDetailViewModel>.Register(e => e.Deck);
        public Deck? Deck
        {
            get { return GetProperty(DeckProperty); }
            set { SetProperty(DeckProperty, value); }
        }

        /// <summary>
        /// 树形父节点（Id 为字符串，父节点也按字符串保存）
        /// </summary>
        public new object TreePId
        {
            // The new modifier hides the inherited TreePId, so a call made through a base-typed
            // reference binds to the inherited member. This one reads through GetTreePId.
            get { return GetTreePId(); }
            // Writes through SetTreePId and accepts any object, so the parent key is not
            // type-checked here.
            set { SetTreePId(value); }
        }
    }
}
