/*
 * Holds the filter values for searching incoming inspection bills and hands the whole object to
 * IqcBillController when Fetch runs. Each filter is a registered managed property read and written
 * through GetProperty and SetProperty. Item and Supplier are each exposed both as a nullable id
 * and as a referenced entity built on that id. The constructor gives the creation date range a
 * default of the current week at date precision, so a fresh criteria object starts with that
 * range. Fetch resolves the controller and passes this object together with the current identity
 * id; the returned list is whatever the controller builds.
 */
using System;

using CYVIVO.Common;
using CYVIVO.CSM.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;

using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.QMS.Common;
using Qms = CYVIVO.QMS.RecurInsp;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages;

namespace CYVIVO.IQC.IqcBills {
    [QueryEntity]
    [Serializable, Label("来料检验单查询")]
    public class IqcBillCriteria : Criteria {
        /// <summary>
        /// 构造函数
        /// </summary>
        public IqcBillCriteria()
            : base() {
            // A new DateRange is assigned here, so CreateDate is not null right after
            // construction; callers can still assign null through the setter.
            this.CreateDate = new DateRange();
            // The getter returns the stored range object itself, since DateRange is a class whose
            // fields can be set through it, so these two assignments change the value held in
            // CreateDateProperty.
            this.CreateDate.DateTimePart = DateTimePart.Date;
            // Defaults to the current week; a caller that wants another span must change or
            // replace CreateDate before fetching.
            this.CreateDate.DateRangeType = CYVIVO.ObjectModel.DateRangeType.CurrentWeek;
        }

        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty =
            P<IqcBillCriteria>.Register(e => e.No);
        /// <summary>
        /// 检验单号
        /// </summary>
        public string No {
            // The value is stored as given, with no trimming or checks, so null and empty strings
            // are kept apart.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 送货单号
        /// </summary>
        [Label("送货单号")]
        public static readonly Property<string> AsnNoProperty =
            P<IqcBillCriteria>.Register(e => e.AsnNo);
        /// <summary>
        /// Stored as given, in the same way as No.
        /// </summary>
        public string AsnNo {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty =
            P<IqcBillCriteria>.Register(e => e.Result);
        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? Result {
            // The property field is named InspectionResultProperty but the CLR property is Result;
            // code that looks the value up by property must use InspectionResultProperty.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty =
            P<IqcBillCriteria>.Register(e => e.InspectionStatus);
        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatus? InspectionStatus {
            // Nullable, so the criteria can hold no status at all, which is distinct from any enum
            // member.
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 检验特性
        /// </summary>
        [Label("检验特性")]
        public static readonly Property<InspectionCharacteristics?> InspCharacteristicsProperty =
            P<IqcBillCriteria>.Register(e => e.InspCharacteristics);
        /// <summary>
        /// 检验特性
        /// </summary>
        public InspectionCharacteristics? InspCharacteristics {
            get { return GetProperty(InspCharacteristicsProperty); }
            set { SetProperty(InspCharacteristicsProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty =
            P<IqcBillCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料编码
        /// </summary>
        public double? ItemId {
            // GetRefNullableId returns an untyped id that is cast to double?; null means no item
            // is chosen.
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Registered against ItemIdProperty, so the Item entity and ItemId describe the same
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<IqcBillCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料编码
        /// </summary>
        public Item Item {
            // Getting and setting go through ItemProperty, which shares its id with ItemId.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 供应商编码
        /// </summary>
        [Label("供应商编码")]
        public static readonly IRefIdProperty SupplierIdProperty =
            P<IqcBillCriteria>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// 供应商编码
        /// </summary>
        public double? SupplierId {
            // Same nullable id pattern as ItemId, applied to the supplier reference.
            get { return (double?)GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        /// <summary>
        /// Paired with SupplierIdProperty in the same way that ItemProperty is paired with
        /// ItemIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty =
            P<IqcBillCriteria>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商编码
        /// </summary>
        public Supplier Supplier {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// 是否补录报告
        /// </summary>
        [Label("是否补录报告")]
        public static readonly Property<bool?> IsAdditionalReportProperty =
            P<IqcBillCriteria>.Register(e => e.IsAdditionalReport);
        /// <summary>
        /// 是否补录报告
        /// </summary>
        public bool? IsAdditionalReport {
            // Three-valued: true, false, or null when no value is chosen.
            get { return GetProperty(IsAdditionalReportProperty); }
            set { SetProperty(IsAdditionalReportProperty, value); }
        }

        /// <summary>
        /// 急料标识
        /// </summary>
        [Label("急料标识")]
        public static readonly Property<bool?> IsUrgentProperty =
            P<IqcBillCriteria>.Register(e => e.IsUrgent);
        /// <summary>
        /// 急料标识
        /// </summary>
        public bool? IsUrgent {
            get { return GetProperty(IsUrgentProperty); }
            set { SetProperty(IsUrgentProperty, value); }
        }

        /// <summary>
        /// 合单状态
        /// </summary>
        [Label("合单状态")]
        public static readonly Property<MergeState?> MergeStateProperty =
            P<IqcBillCriteria>.Register(e => e.MergeState);
        /// <summary>
        /// 合单状态
        /// </summary>
        public MergeState? MergeState {
            get { return GetProperty(MergeStateProperty); }
            set { SetProperty(MergeStateProperty, value); }
        }

        /// <summary>
        /// 创建日期范围
        /// </summary>
        [Label("制单时间")]
        public static readonly Property<DateRange> CreateDateProperty =
            P<IqcBillCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建日期范围
        /// </summary>
        public DateRange CreateDate {
            // Because the stored DateRange object is returned, changing its fields after
            // construction alters the range held by this criteria object.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 重写检索
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch() {
            // The controller is resolved from AppRuntime.Service on every fetch rather than held
            // in a field.
            IqcBillController controller = AppRuntime.Service.Resolve<IqcBillController>();
            // Passes this object, so the controller can read every filter above, along with
            // AppRuntime.IdentityId for the current identity.
            return controller.QueryIqcBills(this,AppRuntime.IdentityId);
        }
    }
}
