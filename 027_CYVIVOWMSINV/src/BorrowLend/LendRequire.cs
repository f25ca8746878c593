/*
 * Defines one child row of a lend document: a requested item, its requested and shipped
 * quantities, its extension attributes, and read-only display values taken from the referenced
 * item and the parent document. Each value lives in a framework property registered through
 * P<LendRequire>, and the CLR properties only forward to GetProperty/SetProperty or the reference
 * helpers. ItemId and InventoryLendId store keys, and the paired entity properties resolve Item
 * and InventoryLend from those keys. The view properties, such as ItemCode and LendState, are read
 * through those references rather than stored on the row.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.WMS.INV.BorrowLend;
namespace CYVIVO.WMS.INV.BorrowLend
{
    #region 子实体
    ///<summary>
    ///借出需求
    ///</summary>
    [LabelAttribute("借货需求")]
    [ChildEntity]
    [Serializable]
    public class LendRequire : DataEntity
    {
        #region 固有属性          
        /// <summary>
        /// Stored extension-attribute value for the item; MaxLength sets 120 on the property here,
        /// while LendRequireConfig sets the mapped column length on its own.
        /// </summary>
        [LabelAttribute("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<LendRequire>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty<string>(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// Display name that goes with ItemExtProp, kept as a separate string with its own length
        /// settings here and in LendRequireConfig.
        /// </summary>
        [LabelAttribute("物料扩展属性名称")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<LendRequire>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty<string>(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
      
        #region 数量

        /// <summary>
        /// 申请数量
        /// </summary>
        [LabelAttribute("申请数量")]
        public static readonly Property<decimal> ReqQtyProperty = P<LendRequire>.Register(e => e.ReqQty);
        /// <summary>
        /// Requested quantity, stored as its own value; this class has no rule that links it to
        /// ShippingQty.
        /// </summary>
        public decimal ReqQty
        {
            get { return GetProperty<decimal>(ReqQtyProperty); }
            set { SetProperty(ReqQtyProperty, value); }
        }

        /// <summary>
        /// 实发数量
        /// </summary>
        [LabelAttribute("实发数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<LendRequire>.Register(e => e.ShippingQty);
        /// <summary>
        /// Quantity actually shipped, stored separately from ReqQty.
        /// </summary>
        public decimal ShippingQty
        {
            get { return GetProperty<decimal>(ShippingQtyProperty); }
            set { SetProperty(ShippingQtyProperty, value); }
        }

        #endregion
        #endregion
        #region 引用属性


        /// <summary>
        /// 物料ID
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<LendRequire>.RegisterRefId(e => e.ItemId, Domain.ReferenceType.Association);

        /// <summary>
        /// Key of the referenced item; the getter unboxes the stored reference id as a double, and
        /// ItemProperty resolves the Item entity from this key.
        /// </summary>
        public Double ItemId
        {
            get { return (double)GetRefId(LendRequire.ItemIdProperty); }
            set { SetRefId(LendRequire.ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<LendRequire>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Reference to the owning lend document, registered as Aggregation where Item uses
        /// Association, in line with the [ChildEntity] attribute on this row.
        /// </summary>
        public static readonly IRefIdProperty InventoryLendIdProperty = P<LendRequire>.RegisterRefId(e => e.InventoryLendId, Domain.ReferenceType.Aggregation);
        /// <summary>
        /// 借出单Id
        /// </summary>
        public Double InventoryLendId
        {
            get { return (double)GetRefId(LendRequire.InventoryLendIdProperty); }
            set { SetRefId(LendRequire.InventoryLendIdProperty, value); }
        }
        public static readonly RefEntityProperty<InventoryLend> InventoryLendProperty = P<LendRequire>.RegisterRef(e => e.InventoryLend, InventoryLendIdProperty);
        /// <summary>
        /// 借出单
        /// </summary>
        public InventoryLend InventoryLend
        {
            get { return GetRefEntity<InventoryLend>(InventoryLendProperty); }
            set { SetRefEntity(InventoryLendProperty, value); }
        }

        #endregion
        #region 显示属性
        /// <summary>
        /// View properties have only getters: RegisterView derives each value from a path through
        /// the Item reference, here Item.Code, so the value follows the referenced item and is
        /// never set on the row.
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LendRequire>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public String ItemCode
        {
            get { return GetProperty<String>(ItemCodeProperty); }
        }

        [LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LendRequire>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public String ItemName
        {
            get { return GetProperty<String>(ItemNameProperty); }
        }

        [LabelAttribute("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<LendRequire>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public String ItemSpecificationModel
        {
            get { return GetProperty<String>(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// Reads two references deep, through Item.Unit, to reach the unit name.
        /// </summary>
        [LabelAttribute("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<LendRequire>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public String ItemUnitName
        {
            get { return GetProperty<String>(ItemUnitNameProperty); }
        }



        /// <summary>
        /// Mirrors the item's EnableExtendProperty flag next to the stored ItemExtProp and
        /// ItemExtPropName values.
        /// </summary>
        [LabelAttribute("启用物料扩展属性")]
        public static readonly Property<bool> EnableExtProProperty = P<LendRequire>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        public Boolean EnableExtPro
        {
            get { return GetProperty<Boolean>(EnableExtProProperty); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [LabelAttribute("单据状态")]
        public static readonly Property<LendState> LendStateProperty = P<LendRequire>.RegisterView(e => e.LendState, p => p.InventoryLend.LendState);
        /// <summary>
        /// State of the parent document, read through InventoryLend and not stored on the row, so
        /// every row of one document reports the same state.
        /// </summary>
        public LendState LendState
        {
            get { return GetProperty<LendState>(LendStateProperty); }
        }

        #endregion

    }
    #endregion
}
