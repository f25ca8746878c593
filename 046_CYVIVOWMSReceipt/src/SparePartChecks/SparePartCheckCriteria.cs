/*
 * Defines a serializable query entity for spare part acceptance records. It holds filters for
 * acceptance number, purchase order number, item code, receiving warehouse code, status, result
 * and three levels of inspector. Status, result and the inspector ids are nullable, so each can be
 * left unset. Fetch resolves SparePartCheckController from the application service container and
 * hands the whole criteria object to its GetArrivalPlan method. The EntityList that method returns
 * is the query result, so the filter values set here are read there.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using System.Linq.Expressions;
using System;

namespace CYVIVO.WMS.Receipt.SparePartChecks
{
    /// <summary>
    /// 备件验收查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("备件验收查询实体")]
    public class SparePartCheckCriteria : Criteria
    {
        /// <summary>
        /// 验收单号
        /// </summary>
        [Label("验收单号")]
        public static readonly Property<string> NoProperty = P<SparePartCheckCriteria>.Register(e => e.No);

        /// <summary>
        /// 验收单号
        /// </summary>
        public string No
        {
            // This class applies no trimming or matching to the strings. The values are only read
            // once Fetch passes the criteria on.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 采购订单号
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<SparePartCheckCriteria>.Register(e => e.PoNo);

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SparePartCheckCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 收货仓库编码
        /// </summary>
        [Label("收货仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<SparePartCheckCriteria>.Register(e => e.WarehouseCode);

        /// <summary>
        /// 收货仓库编码
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 验收状态
        /// </summary>
        [Label("验收状态")]
        public static readonly Property<SparePartCheckStatus?> SparePartCheckStatusProperty = P<SparePartCheckCriteria>.Register(e => e.SparePartCheckStatus);

        /// <summary>
        /// 验收状态
        /// </summary>
        public SparePartCheckStatus? SparePartCheckStatus
        {
            // The status is a nullable enum, so a criteria can carry no status at all as well as
            // any SparePartCheckStatus value.
            get { return GetProperty(SparePartCheckStatusProperty); }
            set { SetProperty(SparePartCheckStatusProperty, value); }
        }

        /// <summary>
        /// 一级验收员
        /// </summary>
        [Label("一级验收员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<SparePartCheckCriteria>.RegisterRefId<double>(e => e.InspectorId, ReferenceType.Normal);

        /// <summary>
        /// 一级验收员
        /// </summary>
        public double? InspectorId
        {
            // The id is registered with RegisterRefId<double> as a Normal reference and read
            // through GetRefNullableId. It is therefore a double? that can be null, unlike the
            // non-nullable ids on the return entities.
            get { return (double?)GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }

        /// <summary>
        /// 一级验收员
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<SparePartCheckCriteria>.RegisterRef(e => e.Inspector, InspectorIdProperty);

        /// <summary>
        /// 一级验收员
        /// </summary>
        public Employee Inspector
        {
            // Resolved through InspectorProperty, which is registered against InspectorIdProperty,
            // so it tracks InspectorId.
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 二级验收员
        /// </summary>
        [Label("二级验收员")]
        public static readonly IRefIdProperty Inspector2IdProperty = P<SparePartCheckCriteria>.RegisterRefId<double>(e => e.Inspector2Id, ReferenceType.Normal);

        /// <summary>
        /// 二级验收员
        /// </summary>
        public double? Inspector2Id
        {
            // Second inspector level, using the same nullable id pattern as InspectorId.
            get { return (double?)GetRefNullableId(Inspector2IdProperty); }
            set { SetRefNullableId(Inspector2IdProperty, value); }
        }

        /// <summary>
        /// 二级验收员
        /// </summary>
        public static readonly RefEntityProperty<Employee> Inspector2Property = P<SparePartCheckCriteria>.RegisterRef(e => e.Inspector2, Inspector2IdProperty);

        /// <summary>
        /// 二级验收员
        /// </summary>
        public Employee Inspector2
        {
            // Paired with Inspector2IdProperty in the same way that Inspector is paired with
            // InspectorIdProperty.
            get { return GetRefEntity(Inspector2Property); }
            set { SetRefEntity(Inspector2Property, value); }
        }

        /// <summary>
        /// 三级验收员
        /// </summary>
        [Label("三级验收员")]
        public static readonly IRefIdProperty Inspector3IdProperty = P<SparePartCheckCriteria>.RegisterRefId<double>(e => e.Inspector3Id, ReferenceType.Normal);

        /// <summary>
        /// 三级验收员
        /// </summary>
        public double? Inspector3Id
        {
            // Third inspector level, again using a nullable double id.
            get { return (double?)GetRefNullableId(Inspector3IdProperty); }
            set { SetRefNullableId(Inspector3IdProperty, value); }
        }

        /// <summary>
        /// 三级验收员
        /// </summary>
        public static readonly RefEntityProperty<Employee> Inspector3Property = P<SparePartCheckCriteria>.RegisterRef(e => e.Inspector3, Inspector3IdProperty);

        /// <summary>
        /// 三级验收员
        /// </summary>
        public Employee Inspector3
        {
            // Paired with Inspector3IdProperty, so it tracks Inspector3Id.
            get { return GetRefEntity(Inspector3Property); }
            set { SetRefEntity(Inspector3Property, value); }
        }

        /// <summary>
        /// 验收结果
        /// </summary>
        [Label("验收结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<SparePartCheckCriteria>.Register(e => e.InspectionResult);

        /// <summary>
        /// 验收结果
        /// </summary>
        public InspectionResult? InspectionResult
        {
            // The result is nullable, so the result filter can be left unset.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// fetch
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved on each call and this criteria is passed in. The list it
            // produces is returned unchanged, so any filtering or paging happens inside
            // GetArrivalPlan.
            return AppRuntime.Service.Resolve<SparePartCheckController>().GetArrivalPlan(this);
        }
    }
}
