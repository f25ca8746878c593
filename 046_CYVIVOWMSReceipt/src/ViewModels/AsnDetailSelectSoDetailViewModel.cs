/*
 * Holds one detail line of a shipping order as a serializable view model with no table mapping of
 * its own. Each value lives in the base ViewModel's property store: a static Property field is
 * registered with P<AsnDetailSelectSoDetailViewModel>.Register against a lambda naming its
 * instance property, and that accessor reads and writes only through GetProperty and SetProperty
 * with the same field. A new value therefore needs both halves, the registered field and an
 * accessor that routes through it. The line carries its line number, item identity and
 * description, extended-property flag and values, returnable quantity, shipped quantity and ship
 * time.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using System;

namespace CYVIVO.WMS.Receipt.ViewModels
{
    [Serializable]
    [RootEntity]
    public class AsnDetailSelectSoDetailViewModel : ViewModel
    {
        
        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> SoDetailLineNoProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.SoDetailLineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string SoDetailLineNo
        {
            // There is no backing field; the getter and setter reach the value only through
            // SoDetailLineNoProperty, so renaming either side without the other breaks the lambda
            // registration.
            get { return this.GetProperty(SoDetailLineNoProperty); }
            set { this.SetProperty(SoDetailLineNoProperty, value); }
        }

        /// <summary>
        /// ItemId has no Label attribute, so unlike its neighbours it carries no display caption;
        /// like the ids on the VMI entities it is a double.
        /// </summary>
        public static readonly Property<double> ItemIdProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return this.GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 物料规格
        /// </summary>
        [Label("物料规格")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ItemSpecificationModel);
        /// <summary>
        /// 物料规格
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return this.GetProperty(ItemSpecificationModelProperty); }
            set { this.SetProperty(ItemSpecificationModelProperty, value); }
        }
        /// <summary>
        /// 物料单位
        /// </summary>
        [Label("物料单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ItemUnitName);
        /// <summary>
        /// 物料单位
        /// </summary>
        public string ItemUnitName
        {
            get { return this.GetProperty(ItemUnitNameProperty); }
            set { this.SetProperty(ItemUnitNameProperty, value); }
        }
        /// <summary>
        /// 物料启用扩展属性
        /// </summary>
        [Label("物料启用扩展属性")]
        public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ItemEnableExtendProperty);
        /// <summary>
        /// 物料启用扩展属性
        /// </summary>
        public bool ItemEnableExtendProperty
        {
            // A plain bool, so this flag reads false until set, while the string fields around it
            // can read null.
            get { return this.GetProperty(ItemEnableExtendPropertyProperty); }
            set { this.SetProperty(ItemEnableExtendPropertyProperty, value); }
        }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 可退数
        /// </summary>
        [Label("可退数")]
        public static readonly Property<decimal?> CanReturnQtyProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.CanReturnQty);
        /// <summary>
        /// 可退数
        /// </summary>
        public decimal? CanReturnQty
        {
            // Nullable, so a line can have no returnable quantity at all; callers must tell that
            // apart from zero, because decimal? arithmetic lifts null, e.g. 5 + null gives null
            // rather than 5.
            get { return this.GetProperty(CanReturnQtyProperty); }
            set { this.SetProperty(CanReturnQtyProperty, value); }
        }

        /// <summary>
        /// 发货数量
        /// </summary>
        [Label("发货数量")]
        public static readonly Property<decimal?> ShippingQtyProperty = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ShippingQty);
        /// <summary>
        /// 发货数量
        /// </summary>
        public decimal? ShippingQty
        {
            // Shipped quantity is nullable in the same way as CanReturnQty, so sums over several
            // lines need a null case.
            get { return this.GetProperty(ShippingQtyProperty); }
            set { this.SetProperty(ShippingQtyProperty, value); }
        }

        /// <summary>
        /// 发货时间
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime?> ShippingDateProperty
            = P<AsnDetailSelectSoDetailViewModel>.Register(e => e.ShippingDate);
        /// <summary>
        /// 发货时间
        /// </summary>
        public DateTime? ShippingDate
        {
            // This ship time is DateTime?, while AsnDetailSelectSoViewModel.ShippingDate is a
            // non-nullable DateTime, so moving a value between the two needs explicit handling of
            // null.
            get { return this.GetProperty(ShippingDateProperty); }
            set { this.SetProperty(ShippingDateProperty, value); }
        }
    }
}
