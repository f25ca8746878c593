/*
 * Holds the planning result for one production order: its factory fields, both status values,
 * suggested start and end, assignment details, lock flag and promised delivery. Each member
 * matches a same-named, same-typed property on ProductOrderItemViewModel.
 */
namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    using System;
    using CYVIVO.APS.Common.AdvancePlans;

    /// <summary>
    /// 用来存储高级计划对订单的计划信息。
    /// </summary>
    [Serializable]
    public class ApProductOrderInfo
    {
        public double Id { get; set; }

        public double? FactoryId { get; set; }

        public double? AppointFactoryId { get; set; }

        public RealStatus RealStatus { get; set; }

        /// <summary>
        /// 计划状态。
        /// </summary>
        public ReviewStatus ReviewStatus { get; set; }

        /// <summary>
        /// 计划开始。
        /// </summary>
        public DateTime? SuggestStart { get; set; }

        /// <summary>
        /// 计划结束。
        /// </summary>
        public DateTime? SuggestEnd { get; set; }


        public string AssignBasis { get; set; }

        public DateTime? AssignDate { get; set; }

        public double? AssignUserId { get; set; }

        public DateTime? ArrivalDate { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>
        /// Non-nullable, so an unset promise reads as DateTime.MinValue.
        /// </summary>
        public DateTime PromiseDelivery { get; set; }
    }
}
