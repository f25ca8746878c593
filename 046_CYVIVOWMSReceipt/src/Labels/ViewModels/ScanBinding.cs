/*
 * Defines two view models for the scan-binding screen. One holds what the operator scans and sees:
 * the barcode, the tip text, the packed and product counts, and the pack and remove switches. The
 * other is one row of the binding operation log, with item, packaging, barcode, lot, parent
 * barcode and creator details. Both store every value through a static descriptor registered with
 * P<T>.Register and read or write it via GetProperty/SetProperty. The screen model is marked for
 * criteria queries while the log model is not, and neither class refers to the other.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Receipt.Labels.ViewModels
{
    /// <summary>
    /// 绑定扫描/补扫独立画面
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("扫描绑定")]
    public class ScanBindingViewModel : ViewModel
    {
        //定义 提示信息
        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<ScanBindingViewModel>.Register(e => e.Tips);
        /// <summary>
        /// Tips is the message text shown to the operator; this class does not set it itself.
        /// </summary>
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        //定义 条码
        [Label("条码")]
        public static readonly Property<string> BarCodeProperty = P<ScanBindingViewModel>.Register(e => e.BarCode);
        /// <summary>
        /// BarCode holds the scanned text as given; nothing here parses or checks it.
        /// </summary>
        public string BarCode
        {
            get { return GetProperty(BarCodeProperty); }
            set { SetProperty(BarCodeProperty, value); }
        }

        //定义 包装数量
        [Label("包装数量")]
        public static readonly Property<string> PackedQtyProperty = P<ScanBindingViewModel>.Register(e => e.PackedQty);
        /// <summary>
        /// Both counts are kept as strings, not numbers, so any code that adds to or compares them
        /// must parse them first and handle empty text.
        /// </summary>
        public string PackedQty
        {
            get { return GetProperty(PackedQtyProperty); }
            set { SetProperty(PackedQtyProperty, value); }
        }

        //定义 产品数量
        [Label("产品数量")]
        public static readonly Property<string> ProductQtyProperty = P<ScanBindingViewModel>.Register(e => e.ProductQty);
        public string ProductQty
        {
            get { return GetProperty(ProductQtyProperty); }
            set { SetProperty(ProductQtyProperty, value); }
        }

        //定义 打包
        [Label("打包")]
        public static readonly Property<bool> PackingProperty = P<ScanBindingViewModel>.Register(e => e.Packing);
        /// <summary>
        /// Packing and Move are independent bools; this class does not stop both from being true at
        /// once.
        /// </summary>
        public bool Packing
        {
            get { return GetProperty(PackingProperty); }
            set { SetProperty(PackingProperty, value); }
        }

        //定义 移除
        [Label("移除")]
        public static readonly Property<bool> MoveProperty = P<ScanBindingViewModel>.Register(e => e.Move);
        public bool Move
        {
            get { return GetProperty(MoveProperty); }
            set { SetProperty(MoveProperty, value); }
        }
    }

    /// <summary>
    /// One log row for a binding operation. Unlike ScanBindingViewModel it carries no CriteriaQuery
    /// attribute, and its Qty is a decimal rather than text.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("扫描绑定操作日志")]
    public class ScanBindingLogViewModel : ViewModel
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<string> OpTypeProperty = P<ScanBindingLogViewModel>.Register(e => e.OpType);
        /// <summary>
        /// OpType is free text; no set of allowed operation types is defined in this class.
        /// </summary>
        public string OpType
        {
            get { return GetProperty(OpTypeProperty); }
            set { SetProperty(OpTypeProperty, value); }
        }
        /// <summary>
        /// 物料包装规则
        /// </summary>
        [Label("物料包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<ScanBindingLogViewModel>.Register(e => e.ItemPackageRuleCode);
        /// <summary>
        /// The packaging rule and packing unit are stored as text copies, not as id-plus-entity
        /// reference pairs like those in MixPackingLabelViewModel.
        /// </summary>
        public string ItemPackageRuleCode
        {
            get { return GetProperty(ItemPackageRuleCodeProperty); }
            set { SetProperty(ItemPackageRuleCodeProperty, value); }
        }
        /// <summary>
        /// 包装单位
        /// </summary>
        [Label("包装单位")]
        public static readonly Property<string> PackingTypeNameProperty = P<ScanBindingLogViewModel>.Register(e => e.PackingTypeName);
        public string PackingTypeName
        {
            get { return GetProperty(PackingTypeNameProperty); }
            set { SetProperty(PackingTypeNameProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<ScanBindingLogViewModel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// MaxLength(500) sits on the extended-property descriptor only; no other text field in
        /// this class declares a length limit.
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ScanBindingLogViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// Item code, name, description, specification and unit are likewise plain strings held on
        /// the row itself.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ScanBindingLogViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 物料描述
        /// </summary>
        [Label("物料描述")]
        public static readonly Property<string> ItemDescriptionProperty = P<ScanBindingLogViewModel>.Register(e => e.ItemDescription);
        public string ItemDescription
        {
            get { return GetProperty(ItemDescriptionProperty); }
            set { SetProperty(ItemDescriptionProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<ScanBindingLogViewModel>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<ScanBindingLogViewModel>.Register(e => e.UnitName);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> NoProperty = P<ScanBindingLogViewModel>.Register(e => e.No);
        /// <summary>
        /// No is the only field marked Required and NotDuplicate, making the barcode the one value
        /// this model declares as mandatory and unique.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ScanBindingLogViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Qty here is decimal and allows fractional quantities, while the screen model keeps its
        /// counts as strings.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<ScanBindingLogViewModel>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<ScanBindingLogViewModel>.Register(e => e.PackageNo);
        /// <summary>
        /// PackageNo holds the parent-level barcode that the barcode in No is bound under.
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<ScanBindingLogViewModel>.Register(e => e.CreateByName);
        /// <summary>
        /// The creator is stored as a display name string, not as a user reference.
        /// </summary>
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<System.DateTime> CreateByDateProperty = P<ScanBindingLogViewModel>.Register(e => e.CreateByDate);
        /// <summary>
        /// CreateByDate is a non-nullable DateTime, so a row with no time set holds DateTime's
        /// default value rather than null.
        /// </summary>
        public System.DateTime CreateByDate
        {
            get { return GetProperty(CreateByDateProperty); }
            set { SetProperty(CreateByDateProperty, value); }
        }
    }
}
