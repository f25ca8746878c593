using System;
using System.Linq;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Items;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// Defines the 供方单据查询实体.
    /// </summary>
    /// <remarks>
    /// 供方单据查询包括：供方出货单，接收方出货单
    /// </remarks>
    [Serializable, QueryEntity, Label("供方单据查询实体")]
    public class SupplierShipBillCriteria : Criteria
    {
        /// <summary>
        /// Initializes a new instance of the CYVIVO.IQC.IqcSupplierShipBills.SupplierShipBillCriteria class.
        /// </summary>
        public SupplierShipBillCriteria()
        {
            // CreateDate starts as an empty DateRange rather than null, so the date filter always
            // has an object to bind to.
            CreateDate = new DateRange();
            // Supplier-side queries start limited to the first supplier linked to the signed-in
            // identity. If the identity has no supplier, FirstOrDefault yields null and
            // SupplierCode stays null.
            SupplierCode = AppRuntime.Service.Resolve<CYVIVO.CSM.Suppliers.SupplierController>().GetSuppliers(AppRuntime.IdentityId).FirstOrDefault()?.Code;
        }

        /// <summary>
        /// 单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = RegisterProperty<SupplierShipBillCriteria, string>(e => e.No);

        /// <summary>
        /// 检验单号
        /// </summary>
        public string No
        {
            get { return GetProperty<string>(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 采购单号.
        /// </summary>
        [Label("采购单号")]
        public static readonly Property<string> PoNoProperty =
            RegisterProperty<SupplierShipBillCriteria, string>(e => e.PoNo);

        /// <summary>
        /// 采购单号.
        /// </summary>
        public string PoNo
        {
            get { return GetProperty<string>(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty =
        RegisterProperty<SupplierShipBillCriteria, string>(e => e.AsnNo);

        /// <summary>
        /// 送货单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty<string>(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = RegisterProperty<SupplierShipBillCriteria, string>(e => e.SupplierCode);

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode
        {
            get { return GetProperty<string>(SupplierCodeProperty); }
            set { SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// 制单时间
        /// </summary>
        [Label("制单时间")]
        public static readonly Property<DateRange> CreateDateProperty =
            RegisterProperty<SupplierShipBillCriteria, DateRange>(e => e.CreateDate);

        /// <summary>
        /// 制单时间
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty<DateRange>(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 合单
        /// </summary>
        [Label("是否合单")]
        public static readonly Property<bool?> IsMergeProperty =
            RegisterProperty<SupplierShipBillCriteria, bool?>(e => e.IsMerge);

        /// <summary>
        /// 合单
        /// </summary>
        public bool? IsMerge
        {
            // Nullable so the filter has three states: true, false, or null for not set.
            get { return GetProperty<bool?>(IsMergeProperty); }
            set { SetProperty(IsMergeProperty, value); }
        }

        /// <summary>
        /// Identifies the CYVIVO.IQC.IqcSupplierShipBills.SupplierShipBillCriteria.ItemId property.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = RegisterRefId<SupplierShipBillCriteria, double>(e => e.ItemId);

        /// <summary>
        /// Gets or sets the inspect item associated with this criteria.
        /// </summary>
        public double? ItemId
        {
            // A null ItemId means no item has been chosen for this criteria.
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Identifies the CYVIVO.IQC.IqcSupplierShipBills.SupplierShipBillCriteria.Item property.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = RegisterRef<SupplierShipBillCriteria, Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// Gets or sets the inspect item associated with this criteria.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty =
            RegisterProperty<SupplierShipBillCriteria, InspectionStatus?>(e => e.InspectionStatus);

        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatus? InspectionStatus
        {
            get { return GetProperty<InspectionStatus?>(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 通过id去取供应商
        /// </summary>
        [Label("供应商编码")]
        public static readonly IRefIdProperty SupplierIdProperty = RegisterRefId<SupplierShipBillCriteria, double>(e => e.SupplierId);

        /// <summary>
        /// Gets or sets the supplier id associated with this criteria.
        /// </summary>
        public double? SupplierId
        {
            // SupplierId is a separate criterion from SupplierCode. Setting one does not change
            // the other.
            get { return GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 指定供应商
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = RegisterRef<SupplierShipBillCriteria, Supplier>(e => e.Supplier, SupplierIdProperty);

        /// <summary>
        /// Gets or sets the supplier associated with this criteria.
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity<Supplier>(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }


        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty =
            RegisterProperty<SupplierShipBillCriteria, InspectionResult?>(e => e.InspectionResult);

        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty<InspectionResult?>(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }


        /// <summary>
        /// 合单状态
        /// </summary>
        [Label("合并状态")]
        public static readonly Property<MergeState?> MergeStateProperty =
            RegisterProperty<SupplierShipBillCriteria, MergeState?>(e => e.MergeState);

        /// <summary>
        /// 合单状态
        /// </summary>
        public MergeState? MergeState
        {
            get { return GetProperty<MergeState?>(MergeStateProperty); }
            set { SetProperty(MergeStateProperty, value); }
        }


        /// <summary>
        /// Defines how the content of this Criteria object should be filled.
        /// </summary>
        /// <returns>The collection of CYVIVO.IQC.IqcSupplierShipBills.SupplierShipBill object.</returns>
        protected override EntityList Fetch()
        {
            // The whole criteria object is passed as the filter set, and PagingInfo is passed so
            // the controller returns one page of bills.
            return AppRuntime.Service.Resolve<SupplierShipBillController>().GetSupplierShipBills(this, PagingInfo);
        }
    }
}
