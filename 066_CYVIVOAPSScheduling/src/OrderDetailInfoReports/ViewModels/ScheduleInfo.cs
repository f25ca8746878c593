/*
 * Plain settable data holder for one process tech order's scheduled slot on a resource, plus
 * optional timing of the processes before and after it; it has no logic.
 */
using CYVIVO.ObjectModel;
using RD=CYVIVO;
using System;
namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports.ViewModels
{
	public class ScheduleInfo
	{
		#region 属性 Properties
		public Double ProcessTechOrderId {get; set;}
		public String ProcessTechOrderCode {get; set;}
		public String PlanNo {get; set;}
		public String WipResourceCode {get; set;}
		public String WipResourceName {get; set;}
		public Decimal Sam {get; set;}
		public Decimal PlanQty {get; set;}
		public DateTime PlanBeginTime {get; set;}
		public DateTime PlanEndTime {get; set;}
		/// <summary>
		/// Nullable, so a row may have no following order.
		/// </summary>
		public Double? NextProcessTechOrderId {get; set;}
		/// <summary>
		/// The front and behind times are nullable, so either neighbouring process may be absent.
		/// </summary>
		public DateTime? FrontProcessBeginTime {get; set;}
		public DateTime? FrontProcessEndTime {get; set;}
		public DateTime? BehindProcessBeginTime {get; set;}
		public DateTime? BehindProcessEndTime {get; set;}
		#endregion 属性 Properties
	}
}
