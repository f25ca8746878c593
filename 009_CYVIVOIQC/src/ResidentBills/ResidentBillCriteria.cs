/*
 * Query criteria for resident inspection bills, filtering by bill number, delivery note number,
 * result, status, item, supplier, merge state, inspector and creation date range. Each filter is a
 * registered managed property; the item, supplier and inspector filters pair a nullable id
 * property with a reference property built on it, so setting either side goes through the same
 * reference. Running the query hands the whole criteria object to
 * ResidentBillController.GetResidentBill, which builds the result list.
 */
using CYVIVO;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using System;
using CYVIVO.Services;

namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 驻厂检验单查询
    /// </summary>
    [Serializable, QueryEntity]
    [Label("驻厂检验单查询")]
    public class ResidentBillCriteria : Criteria
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ResidentBillCriteria() : base()
        {
            // The creation date range exists from the start, so the CreateDate getter returns an
            // object rather than null until something assigns one.
            CreateDate = new DateRange();
            // The range is measured in days and compares only the date part, ignoring the time of
            // day.
            CreateDate.DateRangeType = DateRangeType.Days;
            CreateDate.DateTimePart = DateTimePart.Date;
        }

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<ResidentBillCriteria>.Register<string>(e => e.No);
        /// <summary>
        /// 检验单号
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }


        /// <summary>
        /// 送货单号
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty = P<ResidentBillCriteria>.Register<string>(e => e.AsnNo);
        /// <summary>
        /// 送货单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }


        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<CYVIVO.Common.InspectionResult?> InspectionResultProperty = P<ResidentBillCriteria>.Register<CYVIVO.Common.InspectionResult?>(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        public CYVIVO.Common.InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<CYVIVO.QMS.Common.InspectionStatus?> InspectionStatusProperty = P<ResidentBillCriteria>.Register<CYVIVO.QMS.Common.InspectionStatus?>(e => e.InspectionStatus);
        /// <summary>
        /// 检验状态
        /// </summary>
        public CYVIVO.QMS.Common.InspectionStatus? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<ResidentBillCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料编码
        /// </summary>
        public double? ItemId
        {
            // A null id means no item filter; ReferenceType.Normal keeps this a plain lookup
            // reference.
            get { return GetRefNullableId<double>(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Reference entity for the item filter, registered on ItemIdProperty so that the entity
        /// and the id stay tied to one reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ResidentBillCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料编码
        /// </summary>
        public Item Item
        {
            // Reads and writes through the reference property, which is bound to ItemIdProperty,
            // so the entity and the id describe the same item.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly IRefIdProperty SupplierIdProperty = P<ResidentBillCriteria>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// 供应商编码
        /// </summary>
        public double? SupplierId
        {
            // A null id leaves the supplier unfiltered.
            get { return GetRefNullableId<double>(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// Supplier reference built on SupplierIdProperty, in the same id-plus-entity pairing as
        /// the item filter.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<ResidentBillCriteria>.RegisterRef<Supplier>(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商编码
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 合单状态
        /// </summary>
        [Label("合单状态")]
        public static readonly Property<CYVIVO.QMS.Common.MergeState?> MergeStateProperty = P<ResidentBillCriteria>.Register<CYVIVO.QMS.Common.MergeState?>(e => e.MergeState);
        /// <summary>
        /// 合单状态
        /// </summary>
        public CYVIVO.QMS.Common.MergeState? MergeState
        {
            get { return GetProperty(MergeStateProperty); }
            set { SetProperty(MergeStateProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<ResidentBillCriteria>.RegisterRefId<double>(e => e.InspectorId, ReferenceType.Normal);
        /// <summary>
        /// 检验员
        /// </summary>
        public double? InspectorId
        {
            // A null id leaves the inspector unfiltered.
            get { return GetRefNullableId<double>(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        /// <summary>
        /// Inspector reference, typed as Employee and built on InspectorIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<ResidentBillCriteria>.RegisterRef<Employee>(e => e.Inspector, InspectorIdProperty);
        /// <summary>
        /// 检验员
        /// </summary>
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 制单时间
        /// </summary>
        [Label("制单时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ResidentBillCriteria>.Register<DateRange>(e => e.CreateDate);
        /// <summary>
        /// 制单时间范围
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            // Assigning null replaces the default range built in the constructor.
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// The controller receives the whole criteria object and reads whichever filters are set;
        /// the list it returns is the query result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ResidentBillController>().GetResidentBill(this);
        }
    }
}
