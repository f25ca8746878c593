/*
 * Defines a row that ties an allocation order to a source demand. A row carries the item and its
 * required, shipped and cancelled quantities. It also holds optional project, task, lot and
 * production-batch constraints, the originating shipping requirement number and line, and the
 * item's extended-property values. It links to an allocation Requirement and to the
 * InventoryAllocate header. Each value lives in a framework-managed property registered in a
 * static field, and the instance accessors only read and write through that field. The last four
 * properties are read-only views derived through the Item reference.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Core.Items;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Resources.Employees;
using CYVIVO.Core.Enums;
namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存调拨来源需求
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库存调拨来源需求")]
    public class InventoryAllocateRequireDetail : BaseBillDetail
    {
        #region Property
        /// <summary>
        /// 物料编码Id
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryAllocateRequireDetail>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 物料编码。
        /// </summary>
        [Label("物料编码")]
        public double ItemId
        {
            get
            {
                // GetRefId's result is cast to non-nullable double, matching
                // RegisterRefId<double>, so every row is expected to carry an item id.
                return (double)this.GetRefId(ItemIdProperty);
            }
            set
            {
                // The setter mirrors the getter through the ref-id API; the Item accessor below
                // reads the entity bound to this same id property.
                this.SetRefId(ItemIdProperty, value);
            }
        }
        /// <summary>
        /// 获取或设置属性 Item 值
        /// </summary>
        /// <value>
        /// Item 属性代表的是 Item。
        /// </value>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<InventoryAllocateRequireDetail>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Item entity bound to ItemIdProperty by RegisterRef; the four view properties at the end
        /// of the class take their values through this reference.
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get
            {
                return GetRefEntity<CYVIVO.Items.Item>(ItemProperty);
            }
            set
            {
                SetRefEntity(ItemProperty, value);
            }
        }
        /// <summary>
        /// 需求数
        /// </summary>
        [Label("需求数")]
        public static readonly Property<decimal> RequireQtyProperty = P<InventoryAllocateRequireDetail>.Register<decimal>(e => e.RequireQty);
        /// <summary>
        /// 需求数。
        /// </summary>
        [Label("需求数")]
        public decimal RequireQty
        {
            get
            {
                // Stored as decimal, so fractional quantities are kept; nothing in this class
                // enforces a sign or a range.
                return GetProperty(RequireQtyProperty);
            }
            set
            {
                SetProperty(RequireQtyProperty, value);
            }
        }
        /// <summary>
        /// 发货数
        /// </summary>
        [Label("发货数")]
        public static readonly Property<decimal> ShippingQtyProperty = P<InventoryAllocateRequireDetail>.Register<decimal>(e => e.ShippingQty);
        /// <summary>
        /// 发货数。
        /// </summary>
        [Label("发货数")]
        public decimal ShippingQty
        {
            get
            {
                // The shipped quantity is kept independently of RequireQty and CancelQty; this
                // class computes no balance from the three.
                return GetProperty(ShippingQtyProperty);
            }
            set
            {
                SetProperty(ShippingQtyProperty, value);
            }
        }
        /// <summary>
        /// 取消数
        /// </summary>
        [Label("取消数")]
        public static readonly Property<decimal> CancelQtyProperty = P<InventoryAllocateRequireDetail>.Register<decimal>(e => e.CancelQty);
        /// <summary>
        /// 取消数。
        /// </summary>
        [Label("取消数")]
        public decimal CancelQty
        {
            get
            {
                // Cancelled quantity, also an unconstrained decimal.
                return GetProperty(CancelQtyProperty);
            }
            set
            {
                SetProperty(CancelQtyProperty, value);
            }
        }

        /// <summary>
        /// 发货计划ID
        /// </summary>
        [Label("发货计划ID")]
        public static readonly Property<double?> ShipPlanIdProperty = P<InventoryAllocateRequireDetail>.Register<double?>(e => e.ShipPlanId);
        /// <summary>
        /// 发货计划ID。
        /// </summary>
        [Label("发货计划ID")]
        public double? ShipPlanId
        {
            get
            {
                // ShipPlanId is a plain nullable property, not a registered reference, so no
                // entity is loaded from it and null is a valid stored value.
                return GetProperty(ShipPlanIdProperty);
            }
            set
            {
                SetProperty(ShipPlanIdProperty, value);
            }
        }
        /// <summary>
        /// 指定项目号
        /// </summary>
        [Label("指定项目号")]
        public static readonly Property<string> AppointProjectProperty = P<InventoryAllocateRequireDetail>.Register<string>(e => e.AppointProject);
        /// <summary>
        /// 指定项目号。
        /// </summary>
        [Label("指定项目号")]
        public string AppointProject
        {
            get
            {
                // Project, task, lot and production batch are all held as free-text strings rather
                // than references.
                return GetProperty(AppointProjectProperty);
            }
            set
            {
                SetProperty(AppointProjectProperty, value);
            }
        }
        /// <summary>
        /// 指定任务号
        /// </summary>
        [Label("指定任务号")]
        public static readonly Property<string> AppointTaskNoProperty = P<InventoryAllocateRequireDetail>.Register<string>(e => e.AppointTaskNo);
        /// <summary>
        /// 指定任务号。
        /// </summary>
        [Label("指定任务号")]
        public string AppointTaskNo
        {
            get
            {
                return GetProperty(AppointTaskNoProperty);
            }
            set
            {
                SetProperty(AppointTaskNoProperty, value);
            }
        }
        /// <summary>
        /// 指定批次
        /// </summary>
        [Label("指定批次")]
        public static readonly Property<string> LotCodeProperty = P<InventoryAllocateRequireDetail>.Register<string>(e => e.LotCode);
        /// <summary>
        /// 指定批次。
        /// </summary>
        [Label("指定批次")]
        public string LotCode
        {
            get
            {
                // Lot is given as a code string here, not as a Lot reference.
                return GetProperty(LotCodeProperty);
            }
            set
            {
                SetProperty(LotCodeProperty, value);
            }
        }

        /// <summary>
        /// 指定生产批次
        /// </summary>
        [Label("指定生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<InventoryAllocateRequireDetail>.Register<string>(e => e.ProductBatch);
        /// <summary>
        /// 指定生产批次。
        /// </summary>
        [Label("指定生产批次")]
        public string ProductBatch
        {
            get
            {
                return GetProperty(ProductBatchProperty);
            }
            set
            {
                SetProperty(ProductBatchProperty, value);
            }
        }

        /// <summary>
        /// 发运需求单号
        /// </summary>
        [Label("发运需求单号")]
        public static readonly Property<string> SoRequireNoProperty = P<InventoryAllocateRequireDetail>.Register<string>(e => e.SoRequireNo);
        /// <summary>
        /// 发运需求单号。
        /// </summary>
        [Label("发运需求单号")]
        public string SoRequireNo
        {
            get
            {
                // Together with ItemId, this forms the composite index configured for the table.
                return GetProperty(SoRequireNoProperty);
            }
            set
            {
                SetProperty(SoRequireNoProperty, value);
            }
        }
        /// <summary>
        /// 发运需求单明细号
        /// </summary>
        [Label("发运需求单明细号")]
        public static readonly Property<string> SoRequireDtlNoProperty = P<InventoryAllocateRequireDetail>.Register<string>(e => e.SoRequireDtlNo);
        /// <summary>
        /// 发运需求单明细号。
        /// </summary>
        [Label("发运需求单明细号")]
        public string SoRequireDtlNo
        {
            get
            {
                // Line identifier within the shipping requirement, kept as a string like
                // SoRequireNo.
                return GetProperty(SoRequireDtlNoProperty);
            }
            set
            {
                SetProperty(SoRequireDtlNoProperty, value);
            }
        }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<InventoryAllocateRequireDetail>.Register<string>(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性。
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(480)]
        public string ItemExtProp
        {
            get
            {
                // The registered field carries MaxLength(120) while this accessor carries 480; the
                // table column itself is configured as 480 wide.
                return GetProperty(ItemExtPropProperty);
            }
            set
            {
                SetProperty(ItemExtPropProperty, value);
            }
        }
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        [Label("物料扩展属性名称")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<InventoryAllocateRequireDetail>.Register<string>(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性名称。
        /// </summary>
        [Label("物料扩展属性名称")]
        [MaxLength(2000)]
        public string ItemExtPropName
        {
            get
            {
                // Name counterpart of ItemExtProp: it is 500 on the field, and 2000 on the
                // accessor and in the column configuration.
                return GetProperty(ItemExtPropNameProperty);
            }
            set
            {
                SetProperty(ItemExtPropNameProperty, value);
            }
        }

        /// <summary>
        /// 调拨需求
        /// </summary>
        [Label("调拨需求")]
        public static readonly IRefIdProperty RequirementIdProperty = P<InventoryAllocateRequireDetail>.RegisterRefId<double?>(e => e.RequirementId);
        /// <summary>
        /// 调拨需求。
        /// </summary>
        [Label("调拨需求")]
        public double? RequirementId
        {
            get
            {
                // Unlike the item and header links, this link is read through GetRefNullableId and
                // cast to double?, so a row can exist with no Requirement attached.
                return (double?)this.GetRefNullableId(RequirementIdProperty);
            }
            set
            {
                // Null is accepted here, matching the nullable getter.
                this.SetRefNullableId(RequirementIdProperty, value);
            }
        }
        /// <summary>
        /// 获取或设置属性 Requirement 值
        /// </summary>
        /// <value>
        /// Requirement 属性代表的是 Requirement。
        /// </value>
        public static readonly RefEntityProperty<Requirement> RequirementProperty = P<InventoryAllocateRequireDetail>.RegisterRef<Requirement>(e => e.Requirement, RequirementIdProperty);
        /// <summary>
        /// Requirement entity bound to RequirementIdProperty by RegisterRef.
        /// </summary>
        public Requirement Requirement
        {
            get
            {
                return GetRefEntity<Requirement>(RequirementProperty);
            }
            set
            {
                SetRefEntity(RequirementProperty, value);
            }
        }
        /// <summary>
        /// 调拨单
        /// </summary>
        [Label("调拨单")]
        public static readonly IRefIdProperty InventoryAllocateIdProperty = P<InventoryAllocateRequireDetail>.RegisterRefId<double>(e => e.InventoryAllocateId);
        /// <summary>
        /// 调拨单。
        /// </summary>
        [Label("调拨单")]
        public double InventoryAllocateId
        {
            get
            {
                // The header id is a non-nullable double, so each row is expected to point at one
                // InventoryAllocate.
                return (double)this.GetRefId(InventoryAllocateIdProperty);
            }
            set
            {
                this.SetRefId(InventoryAllocateIdProperty, value);
            }
        }
        /// <summary>
        /// 获取或设置属性 InventoryAllocate 值
        /// </summary>
        /// <value>
        /// InventoryAllocate 属性代表的是 InventoryAllocate。
        /// </value>
        public static readonly RefEntityProperty<InventoryAllocate> InventoryAllocateProperty = P<InventoryAllocateRequireDetail>.RegisterRef<InventoryAllocate>(e => e.InventoryAllocate, InventoryAllocateIdProperty);
        /// <summary>
        /// Navigation to the owning allocation order, bound to InventoryAllocateIdProperty.
        /// </summary>
        public InventoryAllocate InventoryAllocate
        {
            get
            {
                return GetRefEntity<InventoryAllocate>(InventoryAllocateProperty);
            }
            set
            {
                SetRefEntity(InventoryAllocateProperty, value);
            }
        }

        #endregion

        #region 冗余字段
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryAllocateRequireDetail>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码。
        /// </summary>
        [Label("物料编码")]
        public string ItemCode
        {
            get
            {
                // RegisterView with p => p.Item.Code derives this value from the Item reference;
                // there is no setter, so it changes only through Item.
                return GetProperty(ItemCodeProperty);
            }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryAllocateRequireDetail>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称。
        /// </summary>
        [Label("物料名称")]
        public string ItemName
        {
            get
            {
                // Same view pattern, reading Item.Name.
                return GetProperty(ItemNameProperty);
            }
        }
        /// <summary>
        /// 规格
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<InventoryAllocateRequireDetail>.RegisterView<string>(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格。
        /// </summary>
        [Label("规格型号")]
        public string ItemSpecificationModel
        {
            get
            {
                // Labelled as specification model; the value comes from Item.SpecificationModel.
                return GetProperty(ItemSpecificationModelProperty);
            }
        }
        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<InventoryAllocateRequireDetail>.RegisterView<string>(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位名称。
        /// </summary>
        [Label("主单位")]
        public string ItemUnitName
        {
            get
            {
                // Two-hop view through Item and then its Unit, returning the unit's Name.
                return GetProperty(ItemUnitNameProperty);
            }
        }

        #endregion
    }
}
