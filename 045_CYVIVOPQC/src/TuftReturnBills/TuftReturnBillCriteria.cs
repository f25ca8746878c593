/*
 * Query object for tuft return bill inspections, holding the filter fields a search can set: the
 * strings Label, ContractNo, ProductionNoteNo, SilkColor and ItemName; nullable ids with paired
 * references for WipResource, Item and an Employee; nullable InspectionResult and InspectionStatus
 * enums; and a CreateDate DateRange. Each property reads and writes through its static registered
 * key. Fetch does no filtering itself: it resolves TuftReturnBillController and returns whatever
 * QueryData builds from this object, so how each field is applied is decided there.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Warehouses;


namespace CYVIVO.PQC.TuftReturnBills
{
    /// <summary>
    ///簇绒退纱检验查询实体
    /// </summary>
    [Serializable]
    [Label("簇绒退纱检验查询实体")]
    [QueryEntity]
    public class TuftReturnBillCriteria : Criteria
    {
        /// <summary>
        /// 标签
        /// </summary>
        [Label("标签")]
        public static readonly Property<string> LabelProperty = P<TuftReturnBillCriteria>.Register(e => e.Label);

        /// <summary>
        /// 标签
        /// </summary>
        public string Label
        {
            // Label is a plain string filter; this class sets no format or emptiness rule, so how
            // an empty or null value is treated is left to QueryData.
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<TuftReturnBillCriteria>.Register(e => e.ContractNo);

        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<TuftReturnBillCriteria>.Register(e => e.ProductionNoteNo);

        /// <summary>
        /// 通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 机台Id
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<TuftReturnBillCriteria>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.Normal);

        /// <summary>
        /// 机台Id
        /// </summary>
        public double? WipResourceId
        {
            // The id is double? to match RegisterRefId<double>; a null WipResourceId means no
            // WipResource has been chosen.
            get { return GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef receives WipResourceIdProperty, which ties this entity reference to the id
        /// key above; the two must stay registered as a pair if either is renamed or retyped.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty =
            P<TuftReturnBillCriteria>.RegisterRef(e => e.WipResource, WipResourceIdProperty);

        /// <summary>
        /// WipResource goes through GetRefEntity/SetRefEntity with the reference key, while
        /// WipResourceId uses the id key; the two are the two ends of one reference.
        /// </summary>
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<TuftReturnBillCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId
        {
            // Same nullable double id pattern as WipResourceId, here for the Item reference; null
            // leaves the item unselected.
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// The Item type is written fully qualified as CYVIVO.Items.Item because this file has no
        /// using directive for CYVIVO.Items.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty =
            P<TuftReturnBillCriteria>.RegisterRef(e => e.Item, ItemIdProperty);

        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 判定
        /// </summary>
        [Label("判定")]
        public static readonly Property<ZENNOTIAInspectionResult?> InspectionResultProperty = P<TuftReturnBillCriteria>.Register(e => e.InspectionResult);

        /// <summary>
        /// 判定
        /// </summary>
        public ZENNOTIAInspectionResult? InspectionResult
        {
            // Nullable so that an unset result does not filter by any particular
            // ZENNOTIAInspectionResult value.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 检验员Id
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectionIdProperty = P<TuftReturnBillCriteria>.RegisterRefId<double>(e => e.InspectionId, ReferenceType.Normal);

        /// <summary>
        /// 检验员Id
        /// </summary>
        public double? InspectionId
        {
            // InspectionId identifies an Employee through the Inspection reference below; like the
            // other ids it is double? and holds null when unset.
            get { return GetRefNullableId(InspectionIdProperty); }
            set { SetRefNullableId(InspectionIdProperty, value); }
        }

        /// <summary>
        /// Employee is fully qualified and bound to InspectionIdProperty, matching the other
        /// id/reference pairs in this class.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> InspectionProperty =
            P<TuftReturnBillCriteria>.RegisterRef(e => e.Inspection, InspectionIdProperty);

        public CYVIVO.Resources.Employees.Employee Inspection
        {
            get { return GetRefEntity(InspectionProperty); }
            set { SetRefEntity(InspectionProperty, value); }
        }

        /// <summary>
        /// 检验状态
        /// </summary>
        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<TuftReturnBillCriteria>.Register(e => e.InspectionStatus);

        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatus? InspectionStatus
        {
            // InspectionStatus? lets a query leave the status unset, in the same way as
            // InspectionResult; null means no status has been chosen.
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<TuftReturnBillCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            // CreateDate is a single DateRange value rather than two dates, so its start and end
            // are set and read together.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 草丝颜色
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> SilkColorProperty = P<TuftReturnBillCriteria>.Register(e => e.SilkColor);

        /// <summary>
        /// 草丝颜色
        /// </summary>
        public string SilkColor
        {
            get { return GetProperty(SilkColorProperty); }
            set { SetProperty(SilkColorProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<TuftReturnBillCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // ItemName is a text field separate from the Item reference, so a query can carry a
            // name string without an ItemId.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 数据检索
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on every Fetch call and is not
            // stored on this serializable object.
            var controller = AppRuntime.Service.Resolve<TuftReturnBillController>();

            // QueryData receives this whole object and its EntityList is returned unchanged, so
            // the content and paging of the result come from QueryData.
            return controller.QueryData(this);
        }
    }
}
