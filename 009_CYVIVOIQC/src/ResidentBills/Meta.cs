/*
 * Declares the ORM metadata for resident inspection bills. ResidentBill is a root bill that
 * carries delivery-note, purchase-order, supplier, warehouse and optional master-bill links, plus
 * lazily loaded detail, attachment and child-bill lists. Each property is registered through
 * P<ResidentBill> and read back through GetProperty, GetLazyList or the reference helpers. Config
 * classes map each entity to a table. ResidentBillConfig tunes individual columns,
 * DefectsRelateToResBillDtlConfig gives defect links of resident bill details their own table, and
 * ResidentBillAttachment reuses the generic attachment base with its own discriminator and an
 * IqcEntityDataProvider repository.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System.Linq.Expressions;
using CYVIVO.Core.Inspections;

using CYVIVO.Common.Configs;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Warehouses;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.Items;
using CYVIVO.IQC.Common;
using CYVIVO.DataAuth;
using CYVIVO.Domain.ORM;

#region 关联对象


#region IQC.DefectCode 检验项目明细        
namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 检验项目明细        
    /// </summary>
    [Serializable]
	[RootEntity]
	[CYVIVO.ObjectModel.Label("检验项目明细与缺陷代码关系")]
    public class DefectsInResBillDtls : DefectsInIqcDetails
    {
    }
}
#endregion

#region 模型实体缺陷描述项目明细元数据配置
namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// Maps DefectsInResBillDtls, which adds nothing to DefectsInIqcDetails, to its own table
    /// IQC_DEFECT_IN_RES_BILL_DTL with every property mapped, and enables phantoms as the other
    /// configs here do.
    /// </summary>
    internal class DefectsRelateToResBillDtlConfig : EntityConfig<DefectsInResBillDtls>
    {
        protected override void ConfigMeta()
        {
                    Meta.MapTable("IQC_DEFECT_IN_RES_BILL_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
#endregion
#endregion


namespace CYVIVO.IQC.ResidentBills
{
    #region CYVIVO.IQC.ResidentBills.ResidentBill 驻厂检验工单        
    /// <summary>
    /// 驻厂检验工单        
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("驻厂检验")]
    [DisplayMember("No")]
    [ConditionQueryType(typeof(ResidentBillCriteria))]
    [EntityWithConfig(typeof(CYVIVO.Common.Configs.CommonConfigs.NoConfig))]
    [EntityWithConfig(typeof(ValueConfig))]
    [EntityWithConfig(typeof(MergeBillsDayConfig))]
    [BillPrintable(typeof(ResidentBillPrintable))]
    [EntityDataAuth(typeof(WarehouseEmployee), "WarehouseId")]
    public class ResidentBill : BillBase
    {
        public ResidentBill()
        {
            // Sets the InspectionType held on the base class from construction on, so every new
            // instance is marked as a resident bill before any other property is touched.
            base.InspectionType = CYVIVO.Core.Inspections.InspectionType.ResidentBill;
        }

        /// <summary>
        /// ASN号
        /// </summary>
        [CYVIVO.ObjectModel.Label("送货单号")]
        [CYVIVO.Domain.Required()]
        public static readonly CYVIVO.Domain.Property<String> AsnNoProperty = P<ResidentBill>.Register<String>(e => e.AsnNo);
        /// <summary>
        /// ASN号
        /// </summary>
        public String AsnNo { get { return GetProperty<String>(AsnNoProperty); } set { SetProperty(AsnNoProperty, value); } }

        /// <summary>
        /// 送货单ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("送货单Id")]
        public static readonly CYVIVO.Domain.Property<double?> AsnIdProperty = P<ResidentBill>.Register<double?>(e => e.AsnId);
        /// <summary>
        /// 送货单ID
        /// </summary>
        public double? AsnId { get { return GetProperty<double?>(AsnIdProperty); } set { SetProperty(AsnIdProperty, value); } }

        /// <summary>
        /// 送货单明细ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("送货单明细ID")]
        public static readonly CYVIVO.Domain.Property<double?> AsnDetailIdProperty = P<ResidentBill>.Register<double?>(e => e.AsnDetailId);
        /// <summary>
        /// 送货单明细ID
        /// </summary>
        public double? AsnDetailId { get { return GetProperty<double?>(AsnDetailIdProperty); } set { SetProperty(AsnDetailIdProperty, value); } }

        /// <summary>
        /// 采购单ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("采购单Id")]
        public static readonly CYVIVO.Domain.Property<double?> PoIdProperty = P<ResidentBill>.Register<double?>(e => e.PoId);
        /// <summary>
        /// 采购单ID
        /// </summary>
        public double? PoId { get { return GetProperty<double?>(PoIdProperty); } set { SetProperty(PoIdProperty, value); } }

        /// <summary>
        /// 驻厂检验工单明细
        /// </summary>
        [CYVIVO.ObjectModel.Label("检验明细")]
        public static readonly ListProperty<EntityList<ResidentBillDetail>> DetailListProperty = P<ResidentBill>.RegisterList<EntityList<ResidentBillDetail>>(e => e.DetailList);
        /// <summary>
        /// 驻厂检验工单明细
        /// </summary>
        public EntityList<ResidentBillDetail> DetailList { get { return GetLazyList(DetailListProperty); } }

        /// <summary>
        /// Exposes DetailList through BillBase's untyped BillDetails, so base-class code can reach
        /// the details; reading it still goes through GetLazyList.
        /// </summary>
        public override Domain.EntityList BillDetails { get { return DetailList; } }


		/// <summary>
		/// 驻厂检验工单附件清单
		/// </summary>
        [CYVIVO.ObjectModel.Label("附件清单")]
		public static readonly ListProperty<EntityList<ResidentBillAttachment>> ResBillAttachmentListProperty = P<ResidentBill>.RegisterList<EntityList<ResidentBillAttachment>>(e => e.ResBillAttachmentList);
        /// <summary>
        /// 驻厂检验工单附件清单
        /// </summary>
        public EntityList<ResidentBillAttachment> ResBillAttachmentList { get { return GetLazyList(ResBillAttachmentListProperty); } }

        /// <summary>
        /// 送货供应商Id
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应商编码")]
        public static readonly CYVIVO.Domain.IRefIdProperty SupplierIdProperty = P<ResidentBill>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Strong);
        /// <summary>
        /// 送货供应商Id
        /// </summary>
        public double SupplierId { get { return (double)GetRefNullableId(SupplierIdProperty); } set { SetRefNullableId(SupplierIdProperty, value); } }
        /// <summary>
        /// Strong reference to Supplier, tied to SupplierIdProperty. The SupplierId getter casts
        /// the stored reference id to double, and both ContextSourceId and SupplierName read
        /// through this link.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.CSM.Suppliers.Supplier> SupplierProperty = P<ResidentBill>.RegisterRef<CYVIVO.CSM.Suppliers.Supplier>(e => e.Supplier, SupplierIdProperty);
        public CYVIVO.CSM.Suppliers.Supplier Supplier { get { return GetRefEntity(SupplierProperty); } set { SetRefEntity(SupplierProperty, value); } }

        /// <summary>
        /// 主工单ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("主单据")]
        public static readonly CYVIVO.Domain.IRefIdProperty MasterBillIdProperty = P<ResidentBill>.RegisterRefId<double>(e => e.MasterBillId, ReferenceType.Weak);
        /// <summary>
        /// 主工单ID
        /// </summary>
        public double? MasterBillId { get { return (double?)GetRefNullableId(MasterBillIdProperty); } set { SetRefNullableId(MasterBillIdProperty, value); } }
        /// <summary>
        /// Weak self-reference to another ResidentBill through MasterBillId. Unlike SupplierId,
        /// this id is exposed as double?, and the config below drops its foreign key and clears its
        /// required flag, so a bill can be saved without a master.
        /// </summary>
        public static readonly RefEntityProperty<ResidentBill> MasterBillProperty = P<ResidentBill>.RegisterRef<ResidentBill>(e => e.MasterBill, MasterBillIdProperty);
        public ResidentBill MasterBill { get { return GetRefEntity(MasterBillProperty); } set { SetRefEntity(MasterBillProperty, value); } }

        /// <summary>
        /// 仓库ID
        /// </summary>
        [CYVIVO.ObjectModel.Label("仓库")]
		[CYVIVO.Domain.Required()]
        public static readonly CYVIVO.Domain.IRefIdProperty WarehouseIdProperty = P<ResidentBill>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Strong);
        /// <summary>
        /// 仓库ID
        /// </summary>
        public double? WarehouseId { get { return (double?)GetRefNullableId(WarehouseIdProperty); } set { SetRefNullableId(WarehouseIdProperty, value); } }
        /// <summary>
        /// Warehouse link. WarehouseIdProperty is marked Required and is also the key that the
        /// EntityDataAuth attribute pairs with WarehouseEmployee, even though the CLR property is
        /// nullable.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<ResidentBill>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse { get { return GetRefEntity(WarehouseProperty); } set { SetRefEntity(WarehouseProperty, value); } }

        /// <summary>
        /// IQC_RESIDENT_BILL 子工单列表
        /// </summary>
        [CYVIVO.ObjectModel.Label("子单据列表")]
        public static readonly ListProperty<EntityList<ResidentBill>> ResidentChildBillListProperty = P<ResidentBill>.RegisterList<EntityList<ResidentBill>>(e => e.ResidentChildBillList);
        /// <summary>
        /// IQC_RESIDENT_BILL 子工单列表
        /// </summary>
        public EntityList<ResidentBill> ResidentChildBillList { get { return GetLazyList(ResidentChildBillListProperty); } }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [CYVIVO.ObjectModel.Label("供应商名称")]
        public static new readonly Property<String> SupplierNameProperty = P<ResidentBill>.RegisterView<String>(e => e.SupplierName, p => p.Supplier.Name);
        /// <summary>
        /// Hides the base SupplierName with a view property computed from Supplier.Name. It
        /// therefore has only a getter and follows whichever supplier SupplierId points to.
        /// </summary>
        public new String SupplierName { get { return GetProperty(SupplierNameProperty); } }

        /// <summary>
        /// The context source of this bill is its supplier, so callers of ContextSourceId get
        /// SupplierId.
        /// </summary>
        public override double ContextSourceId
        {
            get { return this.SupplierId; }
        }

    }

    #endregion
}

#region CYVIVO.IQC.ResidentBills.ResidentBill 驻厂检验工单        
namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 驻厂检验工单        
    /// </summary>
    internal class ResidentBillConfig : EntityConfig<ResidentBill>
    {
        /// <summary>
        /// MapAllProperties runs first, and the calls after it refine single properties of that
        /// mapping: the master-bill key, a display-only column left unmapped, column lengths,
        /// phantoms and a CreateDate index.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 元数据映射
            this.Meta.MapTable("IQC_RESIDENT_BILL").MapAllProperties();

            // 关联可空
            this.Meta.Property(ResidentBill.MasterBillIdProperty).ColumnMeta.IgnoreFK().IsRequired = false;

            // 不映射，只用于显示
            this.Meta.Property(ResidentBill.FailedListAuditorsDisplayProperty).DontMapColumn();

            // BatchNo, declared on a base type, and AsnNo both get 3000-character columns.
            Meta.Property(ResidentBill.BatchNoProperty).ColumnMeta.HasLength(3000);
            Meta.Property(ResidentBill.AsnNoProperty).ColumnMeta.HasLength(3000);

            // 启用幻影
            Meta.EnablePhantoms();

            //排序:创建日期,添加索引
            this.Meta.Property(ResidentBill.CreateDateProperty).ColumnMeta.HasIndex();
        }
    }
}
#endregion

#region IQC.IQC.ResidentBillAttachment 驻厂单附件        
namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 驻厂单附件        
    /// </summary>
    [Serializable]
    [ChildEntity]
    [CYVIVO.ObjectModel.Label("驻厂检验附件")]
    [CYVIVO.ObjectModel.DisplayMember("FileName")]
    public class ResidentBillAttachment : CYVIVO.Common.Attachments.Attachment<ResidentBill>
    {
    }
}
#endregion

#region CYVIVO.IQC.ResidentBillAttachment 驻厂单附件        
namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 驻厂单附件       
    /// </summary>
    [DataProvider(typeof(IqcEntityDataProvider))]//手写代码：DataProvider改为IqcEntityDataProvider
    public class ResidentBillAttachmentRepository : CYVIVO.Common.Attachments.AttachmentRepository<ResidentBillAttachment>
    {
    }
    /// <summary>
    /// 检验单附件元数据配置    
    /// </summary>
    internal class ResidentBillAttachmentConfig : CYVIVO.Common.Attachments.AttachmentEntityConfig<ResidentBillAttachment>
    {
        /// <summary>
        /// Keeps the generic attachment mapping from base.ConfigMeta, then sets the discriminator
        /// value "ResidentBill" so rows of this attachment type are told apart from other
        /// attachment entities built on the same base.
        /// </summary>
        protected override void ConfigMeta()
        {
            base.ConfigMeta();

            this.Meta.EnableDiscriminator("ResidentBill");
        }
    }
}
#endregion
