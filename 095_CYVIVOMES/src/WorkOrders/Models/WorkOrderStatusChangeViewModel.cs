/*
 * A view model that carries several work order ids packed into a single string, together with one
 * WorkOrderState. Both values are stored through registered managed properties.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.MES.WorkOrders.Models
{
    /// <summary>
    ///工单状态改变
    /// </summary>
    [LabelAttribute("工单状态改变")]
    [RootEntityAttribute]
    [Serializable]
    public class WorkOrderStatusChangeViewModel : ViewModel
    {
        /// <summary>
        /// 生产订单Ids
        /// </summary>
        [LabelAttribute("生产订单Ids")] 
        public static readonly Property<string> IdsProperty = P<WorkOrderStatusChangeViewModel>.Register(e => e.Ids);

        /// <summary>
        /// 生产订单Ids
        /// </summary>
        public string Ids
        {
            // All ids share one string rather than a list, and nothing here fixes their separator
            // or format.
            get { return GetProperty(IdsProperty); }
            set { SetProperty(IdsProperty, value); }
        }

        /// <summary>
        /// 工单状态
        /// </summary>
        [LabelAttribute("工单状态")]
        public static readonly Property<WorkOrderState> StatusProperty = P<WorkOrderStatusChangeViewModel>.Register(e => e.Status);

        /// <summary>
        /// The state that goes with the ids in Ids.
        /// </summary>
        public WorkOrderState Status
        {
            // Read and written through StatusProperty, like Ids.
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }


    }
}
