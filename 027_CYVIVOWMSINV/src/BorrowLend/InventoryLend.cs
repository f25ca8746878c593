/*
 * Defines the lend bill as a root entity on BaseBill, plus its attachment child entity, attachment
 * repository and the metadata configs for both. Scalar fields and references are registered as
 * static framework properties. The instance accessors read and write values only through
 * GetProperty/SetProperty or the ref-id helpers, so each registration and its accessor must stay
 * paired. The bill owns four child lists (returnable items, detail lines, serial numbers,
 * attachments), each obtained through GetLazyList. InventoryLendConfig maps the bill to its table.
 * InventoryLendAttachmentConfig extends the shared attachment mapping with a discriminator.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Receipt;
using Newtonsoft.Json;
using System;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.INV.BorrowLend
{
    /// <summary>
    /// 借货管理实体
    /// </summary>
    [CYVIVO.RootEntity]
    [ConditionQueryType(typeof(InventoryLendCriteria))]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [DisplayMember(nameof(No))]
    [Label("借货管理")]
    [Serializable]
    public class InventoryLend : BaseBill
    {
        /// <summary>
        /// 借出时间
        /// </summary>
        [Required, Label("借出时间")]
        public static readonly Property<DateTime?> LendDateProperty = P<InventoryLend>.Register(e => e.LendDate);
        /// <summary>
        /// The type is nullable, so a new bill can start without a date; the Required attribute on
        /// the registration, not the type, is what demands a value.
        /// </summary>
        public DateTime? LendDate { get => GetProperty(LendDateProperty); set => SetProperty(LendDateProperty, value); }

        /// <summary>
        /// 借出人
        /// </summary>
        [Required, Label("借出人")]
        public static readonly Property<string> LenderProperty = P<InventoryLend>.Register(e => e.Lender);
        /// <summary>
        /// LendDate and Lender are the only properties in this entity marked Required.
        /// </summary>
        public string Lender { get => GetProperty(LenderProperty); set => SetProperty(LenderProperty, value); }

        /// <summary>
        /// 联系方式
        /// </summary>
        [Label("联系方式")]
        public static readonly Property<string> ContactProperty = P<InventoryLend>.Register(e => e.Contact);
        /// <summary>
        /// Contact carries no Required attribute, so a null or empty value is not rejected by this
        /// entity.
        /// </summary>
        public string Contact { get => GetProperty(ContactProperty); set => SetProperty(ContactProperty, value); }

        /// <summary>
        /// 原因描述
        /// </summary>
        [Label("原因描述")]
        public static readonly Property<string> ReasonDescProperty = P<InventoryLend>.Register(e => e.ReasonDesc);
        /// <summary>
        /// ReasonDesc is optional as well. In the references that follow, the warehouse and
        /// department ids are non-nullable doubles, while the transaction id is double? read via
        /// GetRefNullableId, so only the transaction id can hold null.
        /// </summary>
        public string ReasonDesc { get => GetProperty(ReasonDescProperty); set => SetProperty(ReasonDescProperty, value); }

        /// <summary>
        /// 仓库Id外键
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryLend>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// 仓库引用属性
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InventoryLend>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get => GetRefId(WarehouseIdProperty); set => SetRefId(WarehouseIdProperty, value); }
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse { get => GetRefEntity(WarehouseProperty); set => SetRefEntity(WarehouseProperty, value); }

        /// <summary>
        /// 借出部门Id外键
        /// </summary>
        [Label("借出部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<InventoryLend>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Normal);
        /// <summary>
        /// 借出部门引用属性
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<InventoryLend>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        /// <summary>
        /// 借出部门Id
        /// </summary>
        public double EnterpriseId { get => GetRefId(EnterpriseIdProperty); set => SetRefId(EnterpriseIdProperty, value); }
        /// <summary>
        /// 借出部门
        /// </summary>
        public Enterprise Enterprise { get => GetRefEntity(EnterpriseProperty); set => SetRefEntity(EnterpriseProperty, value); }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<LendState> LendStateProperty = P<InventoryLend>.Register(e => e.LendState);
        /// <summary>
        /// The bill's state is stored as a LendState enum value; this class assigns no default, so
        /// any initial state must be set by callers or the framework.
        /// </summary>
        public LendState LendState { get => GetProperty(LendStateProperty); set => SetProperty(LendStateProperty, value); }

        /// <summary>
        /// 单据小类Id外键
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<InventoryLend>.RegisterRefId(e => e.TransactionId);
        /// <summary>
        /// 单据小类引用属性
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<InventoryLend>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 单据小类Id
        /// </summary>
        public double? TransactionId { get => GetRefNullableId(TransactionIdProperty); set => SetRefNullableId(TransactionIdProperty, value); }
        /// <summary>
        /// 单据小类
        /// </summary>
        public Transaction Transaction { get => GetRefEntity(TransactionProperty); set => SetRefEntity(TransactionProperty, value); }

        /// <summary>
        /// 可归还清单
        /// </summary>
        public static readonly ListProperty<EntityList<LendRequire>> LendRequireListProperty = P<InventoryLend>.RegisterList(e => e.LendRequireList);
        /// <summary>
        /// Child lists expose getters only, so callers add or remove items on the returned
        /// EntityList rather than assigning a new list.
        /// </summary>
        public EntityList<LendRequire> LendRequireList => GetLazyList(LendRequireListProperty);

        /// <summary>
        /// 借货清单
        /// </summary>
        public static readonly ListProperty<EntityList<InventoryLendDetail>> DetailProperty = P<InventoryLend>.RegisterList(e => e.Detail);
        /// <summary>
        /// Detail lines and their serial numbers are held as separate sibling lists on the bill,
        /// not nested inside each other here.
        /// </summary>
        public EntityList<InventoryLendDetail> Detail => GetLazyList(DetailProperty);

        /// <summary>
        /// 借货Sn清单
        /// </summary>
        public static readonly ListProperty<EntityList<InventoryLendSn>> InventoryLendSnListProperty = P<InventoryLend>.RegisterList(e => e.InventoryLendSnList);
        public EntityList<InventoryLendSn> InventoryLendSnList => GetLazyList(InventoryLendSnListProperty);

        /// <summary>
        /// 附件
        /// </summary>
        [Label("附件"), JsonIgnore]
        public static readonly ListProperty<EntityList<InventoryLendAttachment>> InventoryLendDocProperty = P<InventoryLend>.RegisterList(e => e.InventoryLendDoc);
        /// <summary>
        /// Attachments are a child list of InventoryLendAttachment, which is bound to this bill
        /// through its Attachment&lt;InventoryLend&gt; base type.
        /// </summary>
        public EntityList<InventoryLendAttachment> InventoryLendDoc => GetLazyList(InventoryLendDocProperty);

	}

    /// <summary>
    /// 借货管理实体模型
    /// </summary>
    internal class InventoryLendConfig : EntityConfig<InventoryLend>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered on InventoryLend, so a newly
            // registered property above also needs a matching column in the INV_lEND table.
            Meta.MapTable("INV_lEND").MapAllProperties();
			// Of the two configs here, only the bill's calls EnablePhantoms; the attachment config
			// below does not.
			Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 借货管理单据附件明细
    /// </summary>
    [ChildEntity]
    [Label("附件")]
    [Serializable]
    public class InventoryLendAttachment : Attachment<InventoryLend>
    {
    }


    /// <summary>
    /// 借货管理单据附件明细客户端仓库
    /// </summary>
    public class InventoryLendAttachmentRepository : AttachmentRepository<InventoryLendAttachment>
    {
    }
    /// <summary>
    /// 借货管理单据附件明细实体模型,子单据
    /// </summary>
    internal class InventoryLendAttachmentConfig : AttachmentEntityConfig<InventoryLendAttachment>
    {
        protected override void ConfigMeta()
        {
            // The base attachment mapping runs first, so the two settings below are applied on top
            // of it.
            base.ConfigMeta();
            // The discriminator value is the class name via nameof, so renaming the class changes
            // the value written for new rows and matched against existing ones.
            Meta.EnableDiscriminator(nameof(InventoryLendAttachment));
            // Only the attachment config disables this; the bill's own config above leaves it in
            // place.
            Meta.DisableInvOrg(); // 禁用事业部
        }
    }
}
