/*
 * Query criteria for process tech orders. It holds five filter values: production order code, tech
 * order code, state, process code and process name. When the framework runs the query, Fetch hands
 * the whole object to ProcessTechOrderController, which returns the matching EntityList.
 */
using CYVIVO;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    ///制程工艺单查询
    /// </summary>
    [Serializable]
    [Label("制程工艺单查询")]
    [QueryEntity()]
    public class ProcessTechOrderCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// Each filter is a static registered property descriptor plus an instance wrapper. Values
        /// are kept in the framework's property store through GetProperty and SetProperty, not in
        /// fields.
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> OrderCodeProperty = P<ProcessTechOrderCriteria>.Register(e => e.OrderCode);
        public string OrderCode
        {
            get { return GetProperty(OrderCodeProperty); }
            set { SetProperty(OrderCodeProperty, value); }
        }

        [Label("工艺单编号")]
        public static readonly Property<string> CodeProperty = P<ProcessTechOrderCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Nullable, so the criteria can be left with no state selected.
        /// </summary>
        [Label("状态")]
        public static readonly Property<ProcessTechOrderState?> OrderStateProperty = P<ProcessTechOrderCriteria>.Register(e => e.OrderState);
        public ProcessTechOrderState? OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        [Label("制程编号")]
        public static readonly Property<string> ProcessTechCodeProperty = P<ProcessTechOrderCriteria>.Register(e => e.ProcessTechCode);
        public string ProcessTechCode
        {
            get { return GetProperty(ProcessTechCodeProperty); }
            set { SetProperty(ProcessTechCodeProperty, value); }
        }

        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<ProcessTechOrderCriteria>.Register(e => e.ProcessTechName);
        public string ProcessTechName
        {
            get { return GetProperty(ProcessTechNameProperty); }
            set { SetProperty(ProcessTechNameProperty, value); }
        }
        #endregion


        #region 方法

        /// <summary>
        /// Resolves the controller from the application service container on every call and passes
        /// this criteria as its only argument. A filter added here takes effect only if
        /// GetProcessTechOrder reads it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProcessTechOrderController>().GetProcessTechOrder(this);
        }

        #endregion
    }
}
