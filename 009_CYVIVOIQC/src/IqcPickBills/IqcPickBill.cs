using System;
using CYVIVO.Common;
using CYVIVO.Common.Attachments;
using CYVIVO.CSM.Suppliers;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.ManagedProperty;
using CYVIVO.Warehouses;
using CYVIVO.QMS.Common;
using CYVIVO.MetaModel;

namespace CYVIVO.IQC.IqcPickBills
{
    /// <summary>
    /// 来料挑选单据
    /// </summary>
	[Serializable]
	[Label("来料挑选单据")]
	[DisplayMember("No")]
	[RootEntity]
	[EntityWithConfig(typeof(NoConfig), "来料挑选单号配置项", "来料挑选的单号配置规则")]
	[CriteriaQuery]
	[EntityDataAuth(typeof(WarehouseEmployee), "WarehouseId")]
    public class IqcPickBill : DataEntity
    {
        #region 定义字段

        /// <summary>
        /// [挑选单号 No] 默认属性
        /// </summary>
		[Label("挑选单号")]
public static readonly Property<string> NoProperty = P<IqcPickBill>.Register(e => e.No);

		/// <summary>
        /// [原检验单号 SourceIqcBillNo] 默认属性
        /// </summary>
		[Label("原检验单号")]
public static readonly Property<string> SourceIqcBillNoProperty = P<IqcPickBill>.Register(e => e.SourceIqcBillNo);

		/// <summary>
        /// [数量 Qty] 默认属性
        /// </summary>
		[Label("数量")]
public static readonly Property<decimal> QtyProperty = P<IqcPickBill>.Register(e => e.Qty);

		/// <summary>
        /// [Asn单号 AsnNo] 默认属性
        /// </summary>
		[Label("Asn单号")]
public static readonly Property<string> AsnNoProperty = P<IqcPickBill>.Register(e => e.AsnNo);

		/// <summary>
        /// [批次号 BatchNo] 默认属性
        /// </summary>
		[Label("批次号")]
public static readonly Property<string> BatchNoProperty = P<IqcPickBill>.Register(e => e.BatchNo);

		/// <summary>
        /// [终止挑选原因 StopPickReason] 默认属性，最大约束长度1000
        /// </summary>
		[Label("终止挑选原因")]
		[MaxLength(1000)]
public static readonly Property<string> StopPickReasonProperty = P<IqcPickBill>.Register(e => e.StopPickReason);

		/// <summary>
        /// [已挑选数 PickedQty] 默认属性
        /// </summary>
		[Label("已挑选数")]
public static readonly Property<decimal> PickedQtyProperty = P<IqcPickBill>.Register(e => e.PickedQty);

		/// <summary>
        /// [待挑选数 ToPickQty] 默认属性
        /// </summary>
		[Label("待挑选数")]
public static readonly Property<decimal> ToPickQtyProperty = P<IqcPickBill>.Register(e => e.ToPickQty);

		/// <summary>
        /// [累计合格数 PassQty] 默认属性
        /// </summary>
		[Label("累计合格数")]
public static readonly Property<decimal> PassQtyProperty = P<IqcPickBill>.Register(e => e.PassQty);

		/// <summary>
        /// [累计不良数 FailQty] 默认属性
        /// </summary>
		[Label("累计不良数")]
public static readonly Property<decimal> FailQtyProperty = P<IqcPickBill>.Register(e => e.FailQty);

		/// <summary>
        /// [累计工时（小时） TotalPickHours] 默认属性
        /// </summary>
		[Label("累计工时（小时）")]
public static readonly Property<decimal?> TotalPickHoursProperty = P<IqcPickBill>.Register(e => e.TotalPickHours);

    /// <summary>
    /// [来料挑选不良SN列表 FailSnList] 默认属性列表
    /// </summary>
    public static readonly ListProperty<EntityList<IqcPickFailSn>> FailSnListProperty = P<IqcPickBill>.RegisterList(e => e.FailSnList);

        /// <summary>
        /// [物料 ItemId] 默认属性
        /// </summary>
        [Label("物料")]
public static readonly IRefIdProperty ItemIdProperty = P<IqcPickBill>.RegisterRefId<double>(e => e.ItemId,ReferenceType.Normal);

        /// <summary>
        /// [物料 Item] 默认属性
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<IqcPickBill>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// [挑选明细列表 PickDetails] 默认属性列表
        /// </summary>
public static readonly ListProperty<EntityList<IqcPickDetail>> PickDetailsProperty = P<IqcPickBill>.RegisterList(e => e.PickDetails);

		/// <summary>
        /// [挑选状态 PickStatus] 默认属性
        /// </summary>
		[Label("挑选状态")]
public static readonly Property<PickStatus> PickStatusProperty = P<IqcPickBill>.Register(e => e.PickStatus);

        /// <summary>
        /// [供应商 SupplierId] 默认属性
        /// </summary>
		[Label("供应商")]
public static readonly IRefIdProperty SupplierIdProperty = P<IqcPickBill>.RegisterRefId<double>(e => e.SupplierId,ReferenceType.Normal);

        /// <summary>
        /// [供应商 Supplier] 默认属性
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<IqcPickBill>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// [仓库 WarehouseId] 默认属性
        /// </summary>
		[Label("仓库")]
		[Required]
public static readonly IRefIdProperty WarehouseIdProperty = P<IqcPickBill>.RegisterRefId<double>(e => e.WarehouseId,ReferenceType.Normal);

        /// <summary>
        /// [仓库 Warehouse] 默认属性
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<IqcPickBill>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// [物料附件列表 AttachmentList] 默认属性列表
        /// </summary>
		[Label("附件")]
public static readonly ListProperty<EntityList<IqcPickBillAttachment>> AttachmentListProperty = P<IqcPickBill>.RegisterList(e => e.AttachmentList);

		/// <summary>
        /// [物料编码 ItemCode] 视图属性
        /// </summary>
		[Label("物料编码")]
	public static readonly Property<string> ItemCodeProperty = P<IqcPickBill>.RegisterView<string>(e=> e.ItemCode, p=>p.Item.Code);

		/// <summary>
        /// [物料名称 ItemName] 视图属性
        /// </summary>
		[Label("物料名称")]
	public static readonly Property<string> ItemNameProperty = P<IqcPickBill>.RegisterView<string>(e=> e.ItemName, p=>p.Item.Name);

		/// <summary>
        /// [供应商编码 SupplierCode] 视图属性
        /// </summary>
		[Label("供应商编码")]
	public static readonly Property<string> SupplierCodeProperty = P<IqcPickBill>.RegisterView<string>(e=> e.SupplierCode, p=>p.Supplier.Code);

		/// <summary>
        /// [供应商名称 SupplierName] 视图属性
        /// </summary>
		[Label("供应商名称")]
	public static readonly Property<string> SupplierNameProperty = P<IqcPickBill>.RegisterView<string>(e=> e.SupplierName, p=>p.Supplier.Name);

		#endregion


        #region 属性

        /// <summary>
        /// 获取或设置 [挑选单号] 的值
        /// </summary>
        public String No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        } // end property No

		/// <summary>
        /// 获取或设置 [原检验单号] 的值
        /// </summary>
        public String SourceIqcBillNo
        {
            get { return GetProperty(SourceIqcBillNoProperty); }
            set { SetProperty(SourceIqcBillNoProperty, value); }
        } // end property SourceIqcBillNo

		/// <summary>
        /// 获取或设置 [数量] 的值
        /// </summary>
        public Decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        } // end property Qty

		/// <summary>
        /// 获取或设置 [Asn单号] 的值
        /// </summary>
        public String AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        } // end property AsnNo

		/// <summary>
        /// 获取或设置 [批次号] 的值
        /// </summary>
        public String BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        } // end property BatchNo

		/// <summary>
        /// 获取或设置 [终止挑选原因] 的值
        /// </summary>
        public String StopPickReason
        {
            get { return GetProperty(StopPickReasonProperty); }
            set { SetProperty(StopPickReasonProperty, value); }
        } // end property StopPickReason

		/// <summary>
        /// 获取或设置 [已挑选数] 的值
        /// </summary>
        public Decimal PickedQty
        {
            // PickedQty, ToPickQty, PassQty and FailQty are stored separately from Qty. Nothing in
            // this class derives one from another, so the code that changes them has to keep them
            // consistent.
            get { return GetProperty(PickedQtyProperty); }
            set { SetProperty(PickedQtyProperty, value); }
        } // end property PickedQty

		/// <summary>
        /// 获取或设置 [待挑选数] 的值
        /// </summary>
        public Decimal ToPickQty
        {
            get { return GetProperty(ToPickQtyProperty); }
            set { SetProperty(ToPickQtyProperty, value); }
        } // end property ToPickQty

		/// <summary>
        /// 获取或设置 [累计合格数] 的值
        /// </summary>
        public Decimal PassQty
        {
            get { return GetProperty(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        } // end property PassQty

		/// <summary>
        /// 获取或设置 [累计不良数] 的值
        /// </summary>
        public Decimal FailQty
        {
            get { return GetProperty(FailQtyProperty); }
            set { SetProperty(FailQtyProperty, value); }
        } // end property FailQty

		/// <summary>
        /// 获取或设置 [累计工时（小时）] 的值
        /// </summary>
        public Decimal? TotalPickHours
        {
            // This is nullable, unlike the other quantities. Null means no hours have been
            // recorded, which is different from zero.
            get { return GetProperty(TotalPickHoursProperty); }
            set { SetProperty(TotalPickHoursProperty, value); }
        } // end property TotalPickHours

        /// <summary>
        /// 获取 [来料挑选不良SN列表] 的值
        /// </summary>
        public EntityList<IqcPickFailSn> FailSnList
        {
            // This list is loaded lazily on first access. The bill's data permission comes from
            // WarehouseId through EntityDataAuth, not from this child list.
            get { return GetLazyList(FailSnListProperty); }
        }

        /// <summary>
        /// 获取或设置 [物料] 的值
        /// </summary>
        public Double ItemId
        {
            // The item reference is Normal rather than Parent, so the bill does not own the item.
            // The view properties ItemCode and ItemName read through it.
            get { return (Double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        } // end property ItemId

        /// <summary>
        /// 获取或设置 [物料] 实体
        /// </summary> 
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty,value); }
        } // end property Item

        /// <summary>
        /// 获取 [挑选明细列表] 的值
        /// </summary>
        public EntityList<IqcPickDetail> PickDetails
        {
            // The pick details are loaded lazily when first read. Enumerating them on many bills
            // therefore causes one load per bill.
            get { return GetLazyList(PickDetailsProperty); }
        }

		/// <summary>
        /// 获取或设置 [挑选状态] 的值
        /// </summary>
        public PickStatus PickStatus
        {
            get { return GetProperty(PickStatusProperty); }
            set { SetProperty(PickStatusProperty, value); }
        } // end property PickStatus

        /// <summary>
        /// 获取或设置 [供应商] 的值
        /// </summary>
        public Double SupplierId
        {
            // The supplier reference is Normal rather than Parent, so the bill does not own the
            // supplier. SupplierCode and SupplierName read through this reference.
            get { return (Double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        } // end property SupplierId

        /// <summary>
        /// 获取或设置 [供应商] 实体
        /// </summary> 
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty,value); }
        } // end property Supplier

        /// <summary>
        /// 获取或设置 [仓库] 的值
        /// </summary>
        public Double? WarehouseId
        {
            // The Required attribute is on this id, yet the column is read as nullable. A bill
            // with no warehouse can therefore exist in memory, and validation rejects it on save.
            get { return (Double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        } // end property WarehouseId

        /// <summary>
        /// 获取或设置 [仓库] 实体
        /// </summary> 
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty,value); }
        } // end property Warehouse

        /// <summary>
        /// 获取 [物料附件列表] 的值
        /// </summary>
        public EntityList<IqcPickBillAttachment> AttachmentList
        {
            // Attachment rows are told apart by the "IqcPickBill" discriminator set in
            // IqcPickBillAttachmentConfig.
            get { return GetLazyList(AttachmentListProperty); }
        }
		/// <summary>
        /// 获取 [物料编码] 的值
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

		/// <summary>
        /// 获取 [物料名称] 的值
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

		/// <summary>
        /// 获取 [供应商编码] 的值
        /// </summary>
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
        }

		/// <summary>
        /// 获取 [供应商名称] 的值
        /// </summary>
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
        }
        #endregion

		#region 扩展
		/// <summary>
        /// 默认构造函数
        /// </summary>
        public IqcPickBill(  )
		{

		}
 
		#endregion

    }//end class
} // end namespace

namespace CYVIVO.IQC.IqcPickBills
{
	using System;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;

    /// <summary>
    /// [来料挑选单据] 的实体元对象配置
    /// </summary>
	internal class IqcPickBillConfig : EntityConfig<IqcPickBill>
	{
		#region 方法重写
        /// <summary>
		/// 重写此方法以对元对象配置。
		/// </summary>
		protected override void ConfigMeta()
		{
			// All properties are mapped automatically. Any exception to the default mapping must
			// be declared after this call, as StopPickReason is below.
			Meta.MapTable("IQC_PICK_BILL").MapAllProperties()
			 
			;
            // - [终止挑选原因 StopPickReason] 属性为最大值3000的文本（默认1000个字符）。
            Meta.Property(IqcPickBill.StopPickReasonProperty).ColumnMeta.HasLength(3000);
            // Pick bills use phantoms, meaning soft deletion, so deleted bills stay in the table.
            // Queries on IQC_PICK_BILL have to account for that.
            Meta.EnablePhantoms();
        }//end method ConfigMeta
        #endregion
		
		#region 扩展
        
		#endregion
    } // end class
} // end namespace

namespace CYVIVO.IQC.IqcPickBills
{
    using CYVIVO.Common;
    using CYVIVO.Common.Attachments;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;

    #region 来料挑选附件
    /// <summary>
    /// 来料挑选附件
    /// </summary>
    [Serializable]
    [Label("来料挑选附件")]
    [ChildEntity]
    [DisplayMember("FileName")]
    public class IqcPickBillAttachment : Attachment<IqcPickBill>
    {

    }
    #endregion

    #region 仓储实现

    /// <summary>
    /// Attachment data goes through the IQC data provider, so it is read and written with the rest
    /// of the IQC entities.
    /// </summary>
    [DataProvider(typeof(IqcEntityDataProvider))]
    public class PcbFirstInspAttachmentRepository : AttachmentRepository<IqcPickBillAttachment>
    {
    }

    #endregion

    #region 实体配置

    /// <summary>
    /// 来料挑选附件配置
    /// </summary>
    internal class IqcPickBillAttachmentConfig : AttachmentEntityConfig<IqcPickBillAttachment>
    {
        /// <summary>
        /// 配置实体
        /// </summary>
        protected override void ConfigMeta()
        {
            // The base configuration has to run first to map the shared attachment table. The
            // discriminator then narrows it to this bill type.
            base.ConfigMeta();
            // This key separates pick-bill attachments from other attachment types in the same
            // table. Changing it hides the attachments that were already saved.
            Meta.EnableDiscriminator("IqcPickBill");
        }
    }
    #endregion
}
