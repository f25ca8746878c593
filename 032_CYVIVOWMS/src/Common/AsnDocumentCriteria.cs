/*
 * Holds the filter values for a paged search over ASN documents and hands itself to the ASN
 * service to run the query. Each field is a managed property registered through
 * P<AsnDocumentCriteria>. Reference filters pair an id property, which holds the key, with an
 * entity property registered against that id property. Id filters are nullable doubles, so a
 * filter the user leaves empty reads as null. Fetch resolves IAsnService when it is called and
 * passes this whole object to GetAsnDocmentPage, which receives every filter at once.
 */
namespace CYVIVO.WMS.Common
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;
    using CYVIVO.Services;
    using CYVIVO.CSM.Suppliers;
    using CYVIVO.Common;
    using CYVIVO.Common.Employees;
    using CYVIVO.EventMessages.WMS.Receipt;

    [Serializable]
    [RootEntity]
    public class AsnDocumentCriteria : Criteria
    {
        /// <summary>
        /// Item filter: ItemIdProperty holds the key, and ItemProperty, registered against it,
        /// gives access to the Item entity.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<AsnDocumentCriteria>.RegisterRefId(e => e.ItemId);
		public static readonly RefEntityProperty<Item> ItemProperty = P<AsnDocumentCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
		/// 物料。
		/// </summary>
        public Item Item
        {
		    get { return GetRefEntity(ItemProperty); }
		    set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
		/// 物料Id  <see cref="P:AsnDocumentCriteria.ItemProperty" />。
		/// </summary>
		public double? ItemId
		{
		    // The nullable accessor is used here, so a criteria object with no item chosen returns
		    // null rather than a number.
		    get { return (double?)GetRefNullableId(ItemIdProperty); }
		    set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 检验结果 <see cref="P:AsnDocumentCriteria.InspectionResultProperty" />。
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<AsnDocumentCriteria>.Register(e => e.InspectionResult);

        /// <summary>
        /// Nullable, so leaving it unset means no inspection result is selected.
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }


        /// <summary>
        /// Supplier filter, built the same way as the item filter: an id property plus an entity
        /// property registered against it.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<AsnDocumentCriteria>.RegisterRefId(e => e.SupplierId);
		public static readonly RefEntityProperty<Supplier> SupplierProperty = P<AsnDocumentCriteria>.RegisterRef(e => e.Supplier, SupplierIdProperty);

        /// <summary>
		/// 供应商。
		/// </summary>
        public Supplier Supplier
        {
		    get { return GetRefEntity(SupplierProperty); }
		    set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
		/// 供应商Id  <see cref="P:AsnDocumentCriteria.SupplierProperty" />。
		/// </summary>
		public double? SupplierId
		{
		    get { return (double?)GetRefNullableId(SupplierIdProperty); }
		    set { SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 状态，用","分隔。
        /// <see cref="LineStates" /> / <see cref="P:AsnDocumentCriteria.LineStatesProperty" />。
        /// </summary>
        [Label("状态")]
        public static readonly Property<string> LineStatesProperty = P<AsnDocumentCriteria>.Register(e => e.LineStates);

        /// <summary>
        /// Several states are carried in one string, comma separated per its summary; nothing in
        /// this class splits it, so the service reading the criteria must.
        /// </summary>
        public string LineStates
        {
            get { return GetProperty(LineStatesProperty); }
            set { SetProperty(LineStatesProperty, value); }
        }
        /// <summary>
        /// 检验负责人。
        /// </summary>
        [Label("检验负责人")]
        public static readonly IRefIdProperty FzmnBaseJyIdProperty = P<AsnDocumentCriteria>.RegisterRefId(e => e.FzmnBaseJyId);

        /// <summary>
        /// The inspection owner, item manager and purchase executor filters each reference Employee
        /// and use the same pairing of id and entity property.
        /// </summary>
        public static readonly RefEntityProperty<Employee> FzmnBaseJyProperty = P<AsnDocumentCriteria>.RegisterRef(e => e.FzmnBaseJy, FzmnBaseJyIdProperty);

        /// <summary>
        /// 检验负责人。<see cref="P:AsnDocumentCriteria.FzmnBaseJyProperty" />
        /// </summary>
        public Employee FzmnBaseJy
        {
            get { return GetRefEntity(FzmnBaseJyProperty); }
            set { SetRefEntity(FzmnBaseJyProperty, value); }
        }

        /// <summary>
        /// 检验负责人Id <see cref="P:AsnDocumentCriteria.FzmnBaseJyProperty" />
        /// </summary>
        public double? FzmnBaseJyId
        {
            // Like the other id getters, this one reads through GetRefNullableId, so it returns
            // null when no employee is chosen.
            get { return (double?)GetRefNullableId(FzmnBaseJyIdProperty); }
            set { SetRefNullableId(FzmnBaseJyIdProperty, value); }
        }

        /// <summary>
        /// 物料负责人。
        /// </summary>
        [Label("物料负责人")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<AsnDocumentCriteria>.RegisterRefId(e => e.ItemManagerId);
        public static readonly RefEntityProperty<Employee> ItemManagerProperty = P<AsnDocumentCriteria>.RegisterRef(e => e.ItemManager, ItemManagerIdProperty);

        /// <summary>
        /// 物料负责人。<see cref="P:AsnDocumentCriteria.ItemManagerProperty" />
        /// </summary>
        public Employee ItemManager
        {
            get { return GetRefEntity(ItemManagerProperty); }
            set { SetRefEntity(ItemManagerProperty, value); }
        }

        /// <summary>
        /// 物料负责人Id <see cref="P:AsnDocumentCriteria.ItemManagerProperty" />
        /// </summary>
        public double? ItemManagerId
        {
            get { return (double?)GetRefNullableId(ItemManagerIdProperty); }
            set { SetRefNullableId(ItemManagerIdProperty, value); }
        }

        /// <summary>
        /// 采购执行。
        /// </summary>
        [Label("采购执行")]
        public static readonly IRefIdProperty FzmnBasecgzxIdProperty = P<AsnDocumentCriteria>.RegisterRefId(e => e.FzmnBasecgzxId);
        public static readonly RefEntityProperty<Employee> FzmnBasecgzxProperty = P<AsnDocumentCriteria>.RegisterRef(e => e.FzmnBasecgzx, FzmnBasecgzxIdProperty);

        /// <summary>
        /// 采购执行。<see cref="P:AsnDocumentCriteria.FzmnBasecgzxProperty" />
        /// </summary>
        public Employee FzmnBasecgzx
        {
            get { return GetRefEntity(FzmnBasecgzxProperty); }
            set { SetRefEntity(FzmnBasecgzxProperty, value); }
        }

        /// <summary>
        /// 采购执行Id <see cref="P:AsnDocumentCriteria.FzmnBasecgzxProperty" />
        /// </summary>
        public double? FzmnBasecgzxId
        {
            get { return (double?)GetRefNullableId(FzmnBasecgzxIdProperty); }
            set { SetRefNullableId(FzmnBasecgzxIdProperty, value); }
        }
        /// <summary>
        /// 采购订单 <see cref="P:AsnDocumentCriteria.PurchaseOrderProperty" />。
        /// </summary>
        [Label("采购订单")]
        public static readonly Property<string> PurchaseOrderProperty = P<AsnDocumentCriteria>.Register(e => e.PurchaseOrder);
        /// <summary>
        /// Plain text rather than a reference, so the value is passed on exactly as entered and not
        /// as an id.
        /// </summary>
        public string PurchaseOrder
        {
            get { return GetProperty(PurchaseOrderProperty); }
            set { SetProperty(PurchaseOrderProperty, value); }
        }
          /// <summary>
        /// 收料通知单 <see cref="P:AsnDocumentCriteria.PurAsnNoProperty" />。
        /// </summary>
        [Label("收料通知单")]
        public static readonly Property<string> PurAsnNoProperty = P<AsnDocumentCriteria>.Register(e => e.PurAsnNo);
        /// <summary>
        /// Also plain text, handled like PurchaseOrder.
        /// </summary>
        public string PurAsnNo
        {
            get { return GetProperty(PurAsnNoProperty); }
            set { SetProperty(PurAsnNoProperty, value); }
        }
        /// <summary>
		/// 获取查询数据。
		/// </summary>
		/// <returns>数据列表。<see cref="EntityList"/></returns>
		protected override EntityList Fetch()
        {
            // The service is resolved from AppRuntime.Service on each fetch, and this object is
            // passed whole so the service sees every filter value.
            return AppRuntime.Service.Resolve<IAsnService>().GetAsnDocmentPage(this);
        }
    }
}
