/*
 * Defines a view model for an order's event progress and the owner pair type used by the email
 * sender. The view model keeps every value in a registered managed property. Each static Property
 * field is created by P<>.Register from a lambda naming the instance property. That property's
 * getter and setter pass through GetProperty and SetProperty with that field, so the field carries
 * the value, the label and any validation attributes. EventScheduleUserData is a plain pair that
 * SendEmail groups by schedule id to find recipients.
 */
using System;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.EventSchedules
{
    /// <summary>
    /// A root view model whose display member is Code. Condition queries run through
    /// EventProcessTechOrderViewModelCriteria.
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(EventProcessTechOrderViewModelCriteria))]
    [Label("制程工艺单事件进度")]
    public class EventProcessTechOrderViewModel : ViewModel
    {
        /// <summary>
        /// Code is the only property marked NotDuplicate, so two rows may not share a code. It is
        /// also required and capped at 80 characters.
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("制程工艺单编号")]
        public static readonly Property<string> CodeProperty = P<EventProcessTechOrderViewModel>.Register(e => e.Code);

        /// <summary>
        /// Renaming this property means renaming the lambda in the registration above too, since
        /// the registration is tied to it.
        /// </summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Required like Code and capped at 80 characters, but duplicates are allowed.
        /// </summary>
        [Required]
        [MaxLength(80)]
        [Label("生产单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<EventProcessTechOrderViewModel>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return this.GetProperty(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// Quantities are kept as strings, so any arithmetic or comparison must parse them first.
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<string> ProductOrderQtyProperty = P<EventProcessTechOrderViewModel>.Register(e => e.ProductOrderQty);
        public string ProductOrderQty
        {
            get { return this.GetProperty(ProductOrderQtyProperty); }
            set { this.SetProperty(ProductOrderQtyProperty, value); }
        }

        [Label("完成数量")]
        public static readonly Property<string> DoneQtyProperty = P<EventProcessTechOrderViewModel>.Register(e => e.DoneQty);
        public string DoneQty
        {
            get { return this.GetProperty(DoneQtyProperty); }
            set { this.SetProperty(DoneQtyProperty, value); }
        }


        [Label("制程编码")]
        public static readonly Property<string> ProcessTechCodeProperty = P<EventProcessTechOrderViewModel>.Register(e => e.ProcessTechCode);
        public string ProcessTechCode
        {
            get { return this.GetProperty(ProcessTechCodeProperty); }
            set { this.SetProperty(ProcessTechCodeProperty, value); }
        }


        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<EventProcessTechOrderViewModel>.Register(e => e.ProcessTechName);
        public string ProcessTechName
        {
            get { return this.GetProperty(ProcessTechNameProperty); }
            set { this.SetProperty(ProcessTechNameProperty, value); }
        }





        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<EventProcessTechOrderViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }


        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<EventProcessTechOrderViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }


        /// <summary>
        /// Plan state is stored as plain text, not as the TaskPlanStatus enum used by the email
        /// messages.
        /// </summary>
        [Label("计划状态")]
        public static readonly Property<string> PlanStateProperty = P<EventProcessTechOrderViewModel>.Register(e => e.PlanState);
        public string PlanState
        {
            get { return this.GetProperty(PlanStateProperty); }
            set { this.SetProperty(PlanStateProperty, value); }
        }


        /// <summary>
        /// Both delivery dates are non-nullable, so an unset one reads as DateTime's default value
        /// rather than null.
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property< DateTime> PromiseDeliveryProperty = P<EventProcessTechOrderViewModel>.Register(e => e.PromiseDelivery);
        public  DateTime PromiseDelivery
        {
            get { return this.GetProperty(PromiseDeliveryProperty); }
            set { this.SetProperty(PromiseDeliveryProperty, value); }
        }

        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<EventProcessTechOrderViewModel>.Register(e => e.RequireDelivery);
        public DateTime RequireDelivery
        {
            get { return this.GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }


        /// <summary>
        /// The two finish dates are nullable, so "not yet planned" or "not yet finished" is a null
        /// rather than a default date.
        /// </summary>
        [Label("预计完成时间")]
        public static readonly Property<DateTime?> PlanFinishDateProperty = P<EventProcessTechOrderViewModel>.Register(e => e.PlanFinishDate);
        public DateTime? PlanFinishDate
        {
            get { return this.GetProperty(PlanFinishDateProperty); }
            set { this.SetProperty(PlanFinishDateProperty, value); }
        }


        [Label("实际完成时间")]
        public static readonly Property<DateTime?> ActualFinishDateProperty = P<EventProcessTechOrderViewModel>.Register(e => e.ActualFinishDate);
        public DateTime? ActualFinishDate
        {
            get { return this.GetProperty(ActualFinishDateProperty); }
            set { this.SetProperty(ActualFinishDateProperty, value); }
        }


        [Label("关键事件名称")]
        public static readonly Property<string> CriticalEventNameProperty = P<EventProcessTechOrderViewModel>.Register(e => e.CriticalEventName);
        public string CriticalEventName
        {
            get { return this.GetProperty(CriticalEventNameProperty); }
            set { this.SetProperty(CriticalEventNameProperty, value); }
        }


        [Label("关键事件编码")]
        public static readonly Property<string> CriticalEventCodeProperty = P<EventProcessTechOrderViewModel>.Register(e => e.CriticalEventCode);
        public string CriticalEventCode
        {
            get { return this.GetProperty(CriticalEventCodeProperty); }
            set { this.SetProperty(CriticalEventCodeProperty, value); }
        }


    }


    /// <summary>
    /// One owner of one event schedule. A schedule with several owners appears as several rows with
    /// the same EventScheduleId.
    /// </summary>
    public class EventScheduleUserData
    {
        public double EventScheduleId { get; set; }
        public double UserId { get; set; }

    }
}
