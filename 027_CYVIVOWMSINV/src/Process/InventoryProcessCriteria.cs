/*
 * Holds the search conditions for inventory processing orders and hands itself, whole, to
 * InvProcessController when a query runs. Each condition is a managed property with a getter and a
 * setter. Fetch resolves the controller from AppRuntime.Service on every call rather than keeping
 * a reference to it.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.INV.Process
{
    [Serializable]
    [QueryEntity]
    [Label("库内加工查询实体")]
    public class InventoryProcessCriteria : Criteria
    {
        /// <summary>
        /// 加工单号
        /// </summary>
        [Label("加工单号")]
        public static readonly Property<string> NoProperty = P<InventoryProcessCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 加工类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<ProcessType?> ProcessTypeProperty = P<InventoryProcessCriteria>.Register(e => e.ProcessType);
        /// <summary>
        /// The type and state conditions are nullable, so either can be left without a value,
        /// unlike the required ProcessType and ProcessState on the entity.
        /// </summary>
        public ProcessType? ProcessType
        {
            get { return GetProperty(ProcessTypeProperty); }
            set { SetProperty(ProcessTypeProperty, value); }
        }

        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> ShipperCodeProperty = P<InventoryProcessCriteria>.Register(e => e.ShipperCode);
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<ProcessState?> ProcessStateProperty = P<InventoryProcessCriteria>.Register(e => e.ProcessState);
        public ProcessState? ProcessState
        {
            get { return GetProperty(ProcessStateProperty); }
            set { SetProperty(ProcessStateProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly Property<string> ItemProperty = P<InventoryProcessCriteria>.Register(e => e.Item);
        /// <summary>
        /// The item condition is a plain string rather than a reference to an Item entity, as used
        /// on InventoryProcess.
        /// </summary>
        public string Item
        {
            get { return GetProperty(ItemProperty); }
            set { SetProperty(ItemProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<InventoryProcessCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 显示过滤
        /// </summary>
        [Label("显示过滤")]
        public static readonly Property<FilterType> FilterTypeProperty = P<InventoryProcessCriteria>.Register(e => e.FilterType);
        /// <summary>
        /// Not nullable, unlike the two enum conditions above, so it always holds one of its
        /// values.
        /// </summary>
        public FilterType FilterType
        {
            get { return GetProperty(FilterTypeProperty); }
            set { SetProperty(FilterTypeProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly Property<string> LocationCodeProperty = P<InventoryProcessCriteria>.Register(e => e.LocationCode);
        /// <summary>
        /// The location condition is given as a code string, while the entity stores its location
        /// as a reference id.
        /// </summary>
        public string LocationCode
        {
            get { return GetProperty(LocationCodeProperty); }
            set { SetProperty(LocationCodeProperty, value); }
        }

        /// <summary>
        /// Passes the whole criteria object to GetInventoryProcessData and returns that method's
        /// EntityList unchanged. The controller is resolved on each call, so it must be registered
        /// with the service container before any query runs.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<InvProcessController>().GetInventoryProcessData(this);
        }
    }
}
