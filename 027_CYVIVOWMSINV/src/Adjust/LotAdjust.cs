/*
 * Defines the batch-attribute adjustment bill, a root entity that ties one item to one lot and
 * that lot's on-hand record, with a source bill number, a state and an audit trail. It also holds
 * a list of detail rows that carry the old and new attribute values. Stored properties have both
 * getters and setters. The view properties (item code, name, specification, unit, auditor name,
 * ERP warehouse code and on-hand quantity) have only getters and are declared as paths through the
 * Item, AuditBy and LotOnhand references. LotAdjustConfig maps the entity to the INV_LOT_ADJUST
 * table. LotAdjustController lists and validates these bills, and on audit copies the detail
 * values onto the Lot and sets State to Finish.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Resources.Employees;
using CYVIVO.Common.NumberRules;
using CYVIVO.Inventory.Task;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Prints;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 批次属性调整单
    /// </summary>
    [RootEntity]
    [EntityWithConfig(typeof(NoConfig))]
    [ConditionQueryType(typeof(LotAdjustCriteria))]
    [BillPrintable(typeof(LotAdjustPrintable))]
    [Label("批次属性调整单")]
    [Serializable]
    public class LotAdjust : BaseBill
    {
        #region 属性定义

        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceBillNoProperty = P<LotAdjust>.Register(e => e.SourceBillNo);
        /// <summary>
        /// 来源单号属性
        /// </summary>
        public string SourceBillNo
        {
            // Holds free text pointing at the originating document. GetLotAdjust matches it with
            // Contains, so a criteria value of "A1" also finds a bill whose source number is
            // "XA12".
            get
            {
                return this.GetProperty(SourceBillNoProperty);
            }
            set
            {
                this.SetProperty(SourceBillNoProperty, value);
            }
        }

        /// <summary>
        /// 审批时间
        /// </summary>
        [Label("审批时间")]
        public static readonly Property<DateTime?> AuditDateProperty = P<LotAdjust>.Register(e => e.AuditDate);
        /// <summary>
        /// 审批时间属性
        /// </summary>
        public DateTime? AuditDate
        {
            // Stays null until AuditAdjust sets it to DateTime.Now. GetLotAdjust bounds it with an
            // end of EndValue plus one day, so an end of day D keeps bills audited at any time on
            // D.
            get
            {
                return this.GetProperty(AuditDateProperty);
            }
            set
            {
                this.SetProperty(AuditDateProperty, value);
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<LotAdjustState> StateProperty = P<LotAdjust>.Register(e => e.State);
        /// <summary>
        /// 状态属性
        /// </summary>
        public LotAdjustState State
        {
            // AuditAdjust sets this to LotAdjustState.Finish after saving the new lot values and
            // before saving the labels.
            get
            {
                return this.GetProperty(StateProperty);
            }
            set
            {
                this.SetProperty(StateProperty, value);
            }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<LotAdjust>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料Id属性
        /// </summary>
        public double ItemId
        {
            // GetLotAdjust applies this as a filter only when the criteria value is above 0.
            // AuditAdjust passes it with the lot code to find the packing labels to rewrite.
            get
            {
                return (double)this.GetRefId(ItemIdProperty);
            }
            set
            {
                this.SetRefId(ItemIdProperty, value);
            }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<LotAdjust>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // Registered against ItemIdProperty, so Item and ItemId describe one reference, and
            // the code, name, specification and unit views read through it.
            get
            {
                return this.GetRefEntity(ItemProperty);
            }
            set
            {
                this.SetRefEntity(ItemProperty, value);
            }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LotAdjust>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码属性
        /// </summary>
        public string ItemCode
        {
            // This is read-only because the value is declared as Item.Code. The controller's list
            // queries request view properties through LoadWithViewProperty, so lists carry it
            // along with each bill.
            get
            {
                return this.GetProperty(ItemCodeProperty);
            }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LotAdjust>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称属性
        /// </summary>
        public string ItemName
        {
            get
            {
                return this.GetProperty(ItemNameProperty);
            }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<LotAdjust>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号属性
        /// </summary>
        public string ItemSpecificationModel
        {
            get
            {
                return this.GetProperty(ItemSpecificationModelProperty);
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<LotAdjust>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位属性
        /// </summary>
        public string ItemUnitName
        {
            // This view goes two references deep, through the item and then its unit.
            get
            {
                return this.GetProperty(ItemUnitNameProperty);
            }
        }


        /// <summary>
        /// 明细
        /// </summary>
        public static readonly ListProperty<EntityList<LotAdjustDetail>> DetailProperty = P<LotAdjust>.RegisterList(e => e.Detail);
        /// <summary>
        /// 明细
        /// </summary>
        public EntityList<LotAdjustDetail> Detail
        {
            // AuditAdjust reads these rows by position. Rows 0, 1 and 2 are the production, expiry
            // and receipt dates, row 3 is the production batch, row 4 a number, rows 5 to 10 text
            // values and row 11 the item validity date. The list therefore needs at least twelve
            // rows in that order. ValidateLotAdjust instead finds the three dates by each row's
            // program-detail name.
            get
            {
                return this.GetLazyList(DetailProperty);
            }
        }

        /// <summary>
        /// 批次Id
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<LotAdjust>.RegisterRefId<double>(e => e.LotId, ReferenceType.Normal);
        /// <summary>
        /// 批次Id属性
        /// </summary>
        public double LotId
        {
            // AuditAdjust rewrites the Lot with this id and uses that lot's Code to pick packing
            // labels. GetLotAdjust filters on Lot.Code with Contains.
            get
            {
                return (double)this.GetRefId(LotIdProperty);
            }
            set
            {
                this.SetRefId(LotIdProperty, value);
            }
        }

        /// <summary>
        /// 批次
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<LotAdjust>.RegisterRef(e => e.Lot, LotIdProperty);
        /// <summary>
        /// 批次
        /// </summary>
        public Lot Lot
        {
            get
            {
                return this.GetRefEntity(LotProperty);
            }
            set
            {
                this.SetRefEntity(LotProperty, value);
            }
        }

        /// <summary>
        /// 批次库存Id
        /// </summary>
        [Label("批次库存")]
        public static readonly IRefIdProperty LotOnhandIdProperty = P<LotAdjust>.RegisterRefId<double>(e => e.LotOnhandId, ReferenceType.Normal);
        /// <summary>
        /// 批次库存Id属性
        /// </summary>
        public double? LotOnhandId
        {
            // Both the ERP warehouse code and the on-hand quantity views are declared through this
            // reference.
            get
            {
                return (double?)this.GetRefId(LotOnhandIdProperty);
            }
            set
            {
                this.SetRefId(LotOnhandIdProperty, value);
            }
        }

        /// <summary>
        /// 批次库存
        /// </summary>
        public static readonly RefEntityProperty<LotOnhand> LotOnhandProperty = P<LotAdjust>.RegisterRef(e => e.LotOnhand, LotOnhandIdProperty);
        /// <summary>
        /// 批次库存
        /// </summary>
        public LotOnhand LotOnhand
        {
            get
            {
                return this.GetRefEntity(LotOnhandProperty);
            }
            set
            {
                this.SetRefEntity(LotOnhandProperty, value);
            }
        }

        /// <summary>
        /// 审批人Id
        /// </summary>
        public static readonly IRefIdProperty AuditByIdProperty = P<LotAdjust>.RegisterRefId<double>(e => e.AuditById, ReferenceType.Normal);
        /// <summary>
        /// 审批人Id属性
        /// </summary>
        [Label("审批人")]
        public double? AuditById
        {
            // AuditAdjust sets this to AppRuntime.IdentityId, and GetLotAdjust filters on it only
            // when the criteria value is above 0.
            get
            {
                return (double?)this.GetRefNullableId(AuditByIdProperty);
            }
            set
            {
                this.SetRefNullableId(AuditByIdProperty, value);
            }
        }

        /// <summary>
        /// 审批人
        /// </summary>
        public static readonly RefEntityProperty<Employee> AuditByProperty = P<LotAdjust>.RegisterRef(e => e.AuditBy, AuditByIdProperty);
        /// <summary>
        /// 审批人
        /// </summary>
        public Employee AuditBy
        {
            get
            {
                return this.GetRefEntity(AuditByProperty);
            }
            set
            {
                this.SetRefEntity(AuditByProperty, value);
            }
        }

        /// <summary>
        /// 审批人名称
        /// </summary>
        public static readonly Property<string> AuditByNameProperty = P<LotAdjust>.RegisterView(e => e.AuditByName, p => p.AuditBy.Name);
        /// <summary>
        /// 审批人名称
        /// </summary>
        public string AuditByName
        {
            // Declared as AuditBy.Name, so it follows whatever AuditById points at.
            get
            {
                return this.GetProperty(AuditByNameProperty);
            }
        }

        /// <summary>
        /// 来源
        /// </summary>
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<LotAdjust>.Register(e => e.SourceType);
        /// <summary>
        /// 来源属性
        /// </summary>
        public SourceType SourceType
        {
            get
            {
                return this.GetProperty(SourceTypeProperty);
            }
            set
            {
                this.SetProperty(SourceTypeProperty, value);
            }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<LotAdjust>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性属性
        /// </summary>
        public string ItemExtPropName
        {
            // Unlike the item views above, this string is stored on the bill itself rather than
            // derived from Item.
            get
            {
                return this.GetProperty(ItemExtPropNameProperty);
            }
            set
            {
                this.SetProperty(ItemExtPropNameProperty, value);
            }
        }

        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly Property<string> ErpWarehouseCodeProperty = P<LotAdjust>.RegisterView(e => e.ErpWarehouseCode, p=>p.LotOnhand.StorageLocation.ErpWarehouse.Code);
        /// <summary>
        /// ERP子库属性
        /// </summary>
        public string ErpWarehouseCode
        {
            // Three references deep: the on-hand record, its storage location, and that location's
            // ERP warehouse code.
            get
            {
                return this.GetProperty(ErpWarehouseCodeProperty);
            }
        }

        /// <summary>
        /// 现有量
        /// </summary>
        [Label("现有量")]
        public static readonly Property<decimal> QtyProperty = P<LotAdjust>.RegisterView(e => e.Qty, p=>p.LotOnhand.Qty);
        /// <summary>
        /// 现有量属性
        /// </summary>
        public decimal Qty
        {
            // The quantity comes from LotOnhand.Qty through the view declaration, so it is not a
            // value the bill stores.
            get
            {
                return this.GetProperty(QtyProperty);
            }
        }
        #endregion
    }

    internal class LotAdjustConfig : EntityConfig<LotAdjust>
    {
        protected override void ConfigMeta()
        {
            // Binds every registered LotAdjust property to the INV_LOT_ADJUST table, and the
            // controller's queries and saves of the bill rely on this mapping.
            Meta.MapTable("INV_LOT_ADJUST").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
