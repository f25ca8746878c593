/*
 * Flat row for a production schedule report. It combines the plan task, its sale, production and
 * process tech orders, product, item, customer, route, resource and factory names with required,
 * planned and promised dates, the dates of neighbouring processes, and quantities. It only holds
 * values, and no member computes anything, so figures such as DelayDay or NotCompleteQty come from
 * whatever fills the row.
 */
using System;

namespace CYVIVO.APS.Scheduling.ProduceScheduleReports.ViewModels
{
    public class ProduceScheduleDataInfo
    {
        public string PlanTaskId{get;set;}
          public string WipResourceName{get;set;}
          public string FactoryName{get;set;}
          public string WorkshopName{get;set;}
          public string SaleOrderNo{get;set;}
          public string ProductOrderNo{get;set;}
          public string ProcessTechOrderNo{get;set;}
          public string PlanNo{get;set;}
          public string ProcessTech{get;set;}
          public string ProcessTechType{get;set;}
          public double? TopOrderId{get;set;}
          public string ProductCode{get;set;}
          public string ProductName{get;set;}
          public string ProductExtPropName{get;set;}
          public string ItemCode{get;set;}
          public string ItemName{get;set;}
          public string ItemExtPropName{get;set;}
          public string CustomerCode{get;set;}
          public string CustomerName{get;set;}
          public string ProcessTechRoute{get;set;}
          public string CriticalEventFlowName{get;set;}
          public string ProcessTechOrderSam{get;set;}
          /// <summary>
          /// RequireDelivery, PlanBeginDate, PlanEndDate and PromiseDelivery are not nullable, so
          /// an unset value reads as DateTime.MinValue rather than null.
          /// </summary>
          public DateTime RequireDelivery{get;set;}
          public DateTime PlanBeginDate{get;set;}
          public DateTime PlanEndDate{get;set;}
          public double ProcessTechOrderId{get;set;}
          public DateTime? FrontProcessBeginDate{ get; set; }
          public DateTime? FrontProcessEndDate { get; set; }
          /// <summary>
          /// Nullable, unlike ProcessTechOrderId, so a row can leave it empty.
          /// </summary>
          public double? NextSchedulingOrderId{ get; set; }
          public DateTime? BehindProcessBeginDate { get; set; }
          public DateTime? BehindProcessEndDate { get; set; }
          public DateTime  PromiseDelivery{get;set;}
          public int? DelayDay{get;set;}
          public string PlanState{get;set;}
          /// <summary>
          /// Quantities are decimal while the order ids above are double, so moving values between
          /// the two types needs an explicit conversion.
          /// </summary>
          public decimal OrderQty{get;set;}
          public decimal PlanQty{get;set;}
          public decimal CompleteQty{get;set;}
          public decimal NotCompleteQty{ get; set; }
          public DateTime?  BeforeEventCompleteDate{get;set;}
          public DateTime? ProcessTechOrderRawMDate { get; set; }
          public DateTime? PlanRawMDate { get; set; }
          public decimal ProduceCycle{get;set;}
          public decimal TransferTime { get; set; }//转运时间
          public decimal TransportTime { get; set; }//待运时间

    }
}
