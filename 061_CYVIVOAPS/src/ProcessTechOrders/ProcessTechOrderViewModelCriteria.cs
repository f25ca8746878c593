/*
 * Query criteria for the view-model list. Its filters are production order code, state, process
 * code and process name. Fetch sends the object to ProcessTechOrderController.GetTechOrderVMList
 * to build the result. Two plain data carriers share the file: OrderBomItemInfo pairs a process
 * tech order id with an item id, and ProcessTechOrderQty pairs an id with a decimal quantity.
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
    ///制程工艺单ViewModel查询
    /// </summary>
    [Serializable]
    [Label("制程工艺单ViewModel查询")]
    [QueryEntity()]
    public class ProcessTechOrderViewModelCriteria : Criteria
    {
        #region 属性

        [Label("生产订单编号")]
        public static readonly Property<string> ProductionOrderCodeProperty = P<ProcessTechOrderViewModelCriteria>.Register(e => e.ProductionOrderCode);
        public string ProductionOrderCode
        {
            get { return GetProperty(ProductionOrderCodeProperty); }
            set { SetProperty(ProductionOrderCodeProperty, value); }
        }

        /// <summary>
        /// Nullable, so the state filter can be left unset. It uses the same enum as
        /// ProcessTechOrderCriteria.
        /// </summary>
        [Label("状态")]
        public static readonly Property<ProcessTechOrderState?> OrderStateProperty = P<ProcessTechOrderViewModelCriteria>.Register(e => e.OrderState);
        public ProcessTechOrderState? OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        [Label("制程编号")]
        public static readonly Property<string> TechCodeProperty = P<ProcessTechOrderViewModelCriteria>.Register(e => e.TechCode);
        public string TechCode
        {
            get { return GetProperty(TechCodeProperty); }
            set { SetProperty(TechCodeProperty, value); }
        }

        [Label("制程名称")]
        public static readonly Property<string> TechNameProperty = P<ProcessTechOrderViewModelCriteria>.Register(e => e.TechName);
        public string TechName
        {
            get { return GetProperty(TechNameProperty); }
            set { SetProperty(TechNameProperty, value); }
        }
        #endregion


        #region 方法

        /// <summary>
        /// The controller is resolved from the service container on each call. This criteria is its
        /// only argument, so the controller reads every filter from it.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProcessTechOrderController>().GetTechOrderVMList(this);
        }

        #endregion

    }
    /// <summary>
    /// 订单BOM物料信息
    /// </summary>
    [Serializable]
    public class OrderBomItemInfo
    {
        /// <summary>
        /// 制程工艺单ID
        /// </summary>
        public double ProcessTechOrderId { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }

    }

    /// <summary>
    /// Carries no Serializable attribute, unlike OrderBomItemInfo above, so it is not marked for
    /// serialization.
    /// </summary>
    public class ProcessTechOrderQty
    {
        public double Id { get; set; }

        public decimal Qty { get; set; }
    }
}
