/*
 * Holds the root record of an outgoing repacking list: its unique number, status, requirement
 * date, upload tracking fields, customer, totals and source. It also holds the
 * DeliveryRePackingDetail lines that point back to it as their parent. Four EntityWithConfig
 * attributes attach extra settings, and ConditionQueryType names DeliveryRePackingListCriteria for
 * queries. Customer is a required id paired with an entity accessor, and CustomerName is a view
 * reading Customer.Name. DeliveryRePackingListConfig maps all registered properties to one table.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Shipment.Packings.Configs;
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Packings
{
    #region 实体
    /// <summary>
    /// Marked RootEntity; detail lines reach it through their parent reference. The header totals
    /// PackingNum, NetWeight and VolumeWeight are stored with Register, not views over the lines,
    /// and nothing in this class recomputes them from DetailList.
    /// </summary>
    [Serializable]
	[RootEntity]
	[EntityWithConfig(typeof(DeliveryRePackingNoConfig))]
	[EntityWithConfig(typeof(TmsWeightSelectedConfig))]
    [EntityWithConfig(typeof(OriginAddressConfig))]
    [EntityWithConfig(typeof(DeliveryPrintTemplateConfig))]
    [Label("装箱清单")]
	[ConditionQueryType(typeof(DeliveryRePackingListCriteria))]
    public class DeliveryRePackingList : DataEntity
	{
		/// <summary>
		/// 编号
		/// </summary>
		public string No
		{
			// Backed by NoProperty, which is marked Required and NotDuplicate, so each list needs
			// a number of its own.
			get { return GetProperty(NoProperty); }
			set { this.SetProperty(NoProperty, value); }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public DeliveryRePackingState? State
		{
			get { return GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}
		/// <summary>
		/// 需求日期
		/// </summary>
		public DateTime? RequireDate
		{
			get { return GetProperty(RequireDateProperty); }
			set { this.SetProperty(RequireDateProperty, value); }
		}
		/// <summary>
		/// 上传状态
		/// </summary>
		public UploadState? UploadState
		{
			// One of four upload-tracking fields, together with UploadDateTime, RequestState and
			// ExMessage. All four are nullable, so a list that has not been uploaded can leave
			// them unset.
			get { return GetProperty(UploadStateProperty); }
			set { this.SetProperty(UploadStateProperty, value); }
		}
		/// <summary>
		/// 上传时间
		/// </summary>
		public DateTime? UploadDateTime
		{
			get { return GetProperty(UploadDateTimeProperty); }
			set { this.SetProperty(UploadDateTimeProperty, value); }
		}
		/// <summary>
		/// 请求状态
		/// </summary>
		public UploadRequestState? RequestState
		{
			get { return GetProperty(RequestStateProperty); }
			set { this.SetProperty(RequestStateProperty, value); }
		}
		/// <summary>
		/// 异常说明
		/// </summary>
		public string ExMessage
		{
			get { return GetProperty(ExMessageProperty); }
			set { this.SetProperty(ExMessageProperty, value); }
		}
		/// <summary>
		/// 客户信息
		/// </summary>
		public double CustomerId
		{
			// Cast to double with no nullable path. The customer link is a normal reference, but
			// every list carries a customer id, unlike the detail's optional carton id.
			get {return (double)GetRefId(CustomerIdProperty); }
			set { this.SetRefId(CustomerIdProperty, value); }
		}
		/// <summary>
		/// 客户信息
		/// </summary>
		public CYVIVO.CSM.Customers.Customer Customer
		{
			// Entity side of CustomerIdProperty. CustomerProperty is registered with that id
			// property, so both accessors describe the same customer.
			get { return GetRefEntity(CustomerProperty); }
			set { SetRefEntity(CustomerProperty, value); }
		}
        /// <summary>
        /// 总件数
        /// </summary>
        public decimal? PackingNum
		{
			// Stored header total; it is kept as its own value and not derived from the detail
			// lines here.
			get { return GetProperty(PackingNumProperty); }
			set { this.SetProperty(PackingNumProperty, value); }
		}
		/// <summary>
		/// 重量(kg)
		/// </summary>
		public decimal? NetWeight
		{
			get { return GetProperty(NetWeightProperty); }
			set { this.SetProperty(NetWeightProperty, value); }
		}
		/// <summary>
		/// 泡重
		/// </summary>
		public decimal? VolumeWeight
		{
			get { return GetProperty(VolumeWeightProperty); }
			set { this.SetProperty(VolumeWeightProperty, value); }
		}
		/// <summary>
		/// 来源
		/// </summary>
		public SourceType SourceType
		{
			// Not nullable, unlike State and the upload fields, so every list carries a source
			// value.
			get { return GetProperty(SourceTypeProperty); }
			set { this.SetProperty(SourceTypeProperty, value); }
		}
		/// <summary>
		/// ERP单号
		/// </summary>
		public string ErpNo
		{
			get { return GetProperty(ErpNoProperty); }
			set { this.SetProperty(ErpNoProperty, value); }
		}
		/// <summary>
		/// 出货装箱单明细
		/// </summary>
		public EntityList<DeliveryRePackingDetail> DetailList
		{
			// Getter only, through GetLazyList. Each DeliveryRePackingDetail in it points back
			// here through its parent id.
			get { return GetLazyList(DetailListProperty);}
		}
		/// <summary>
		/// Getter only; the value comes from the CustomerNameProperty view.
		/// </summary>
		public string CustomerName
		{
			get { return GetProperty(CustomerNameProperty); }
		}
		#region 属性
		/// <summary>
		/// 编号
		/// </summary>
		[Required]
		[NotDuplicate]
		[Label("装箱单号")]
		public static readonly Property<string> NoProperty = P<DeliveryRePackingList>.Register(e => e.No);
		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<DeliveryRePackingState?> StateProperty = P<DeliveryRePackingList>.Register(e => e.State);
		/// <summary>
		/// 需求日期
		/// </summary>
		[Label("需求时间")]
		public static readonly Property<DateTime?> RequireDateProperty = P<DeliveryRePackingList>.Register(e => e.RequireDate);
		/// <summary>
		/// 上传状态
		/// </summary>
		[Label("上传状态")]
		public static readonly Property<UploadState?> UploadStateProperty = P<DeliveryRePackingList>.Register(e => e.UploadState);
		/// <summary>
		/// 上传时间
		/// </summary>
		[Label("上传时间")]
		public static readonly Property<DateTime?> UploadDateTimeProperty = P<DeliveryRePackingList>.Register(e => e.UploadDateTime);
		/// <summary>
		/// 请求状态
		/// </summary>
		[Label("请求状态")]
		public static readonly Property<UploadRequestState?> RequestStateProperty = P<DeliveryRePackingList>.Register(e => e.RequestState);
		/// <summary>
		/// 异常说明
		/// </summary>
		[Label("异常说明")]
		public static readonly Property<string> ExMessageProperty = P<DeliveryRePackingList>.Register(e => e.ExMessage);
		/// <summary>
		/// 客户信息
		/// </summary>
		[Label("客户")]
		public static readonly IRefIdProperty CustomerIdProperty = P<DeliveryRePackingList>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);
		/// <summary>
		/// 客户信息
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.CSM.Customers.Customer> CustomerProperty = P<DeliveryRePackingList>.RegisterRef<CYVIVO.CSM.Customers.Customer>(e => e.Customer, CustomerIdProperty);
		/// <summary>
		/// 总件数
		/// </summary>
		[Label("总件数")]
		public static readonly Property<decimal?> PackingNumProperty = P<DeliveryRePackingList>.Register(e => e.PackingNum);
		/// <summary>
		/// 重量(kg)
		/// </summary>
		[Label("重量(kg)")]
		public static readonly Property<decimal?> NetWeightProperty = P<DeliveryRePackingList>.Register(e => e.NetWeight);
		/// <summary>
		/// 泡重
		/// </summary>
		[Label("泡重(kg)")]
		public static readonly Property<decimal?> VolumeWeightProperty = P<DeliveryRePackingList>.Register(e => e.VolumeWeight);
		/// <summary>
		/// 来源
		/// </summary>
		[Label("来源")]
		public static readonly Property<SourceType> SourceTypeProperty = P<DeliveryRePackingList>.Register(e => e.SourceType);
		/// <summary>
		/// ERP单号
		/// </summary>
		[Label("ERP单号")]
		public static readonly Property<string> ErpNoProperty = P<DeliveryRePackingList>.Register(e => e.ErpNo);
		/// <summary>
		/// 出货装箱单明细
		/// </summary>
		public static readonly ListProperty<EntityList<DeliveryRePackingDetail>> DetailListProperty = P<DeliveryRePackingList>.RegisterList(e => e.DetailList);
		/// <summary>
		/// View path Customer.Name. With no setter, the name always follows the referenced customer
		/// rather than being edited on the list.
		/// </summary>
		[Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<DeliveryRePackingList>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
		#endregion
	}

	/// <summary>
	/// Internal configuration for DeliveryRePackingList, derived from EntityConfig&lt;T&gt;;
	/// ConfigMeta holds its table mapping.
	/// </summary>
	internal class DeliveryRePackingListConfig : EntityConfig<DeliveryRePackingList>
	{
		protected override void ConfigMeta()
		{
			// Header table DELIVERY_RE_PKG_LIST; its detail lines map to DELIVERY_RE_PKG_LIST_DTL.
			Meta.MapTable("DELIVERY_RE_PKG_LIST").MapAllProperties();
			// Matches the EnablePhantoms call in the detail config, keeping header and lines
			// configured the same way.
			Meta.EnablePhantoms();
		}
	}
	#endregion
}
