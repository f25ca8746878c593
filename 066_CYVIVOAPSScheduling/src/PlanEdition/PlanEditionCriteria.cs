/*
 * Holds the search conditions for plan editions: a code, start and end bounds for the trim zone
 * and the display zone, and a description. The zone conditions are nullable dates, while the
 * PlanEdition entity stores its zone values as strings. How those dates are matched against the
 * stored values is decided by the controller that Fetch calls. Fetch hands the whole criteria
 * object to PlanEditionController.GetPlanEditions, and that method produces the result list.
 */
using System;
using CYVIVO;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.PlanEdition {
	/// <summary>
	/// 计划版本查询实体。
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("计划版本查询实体")]
	public class PlanEditionCriteria : Criteria {

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("版本编码")]
		public static readonly Property<string> CodeProperty = P<PlanEditionCriteria>.Register(e => e.Code);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public string Code {
			get { return GetProperty(CodeProperty); }
			set { this.SetProperty(CodeProperty, value); }
		}

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("微调区域开始")]
		public static readonly Property<DateTime?> TrimZoneStartDateProperty = P<PlanEditionCriteria>.Register(e => e.TrimZoneStartDate);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public DateTime? TrimZoneStartDate {
			// The type is nullable, so an unset bound stays null and can be told apart from a real
			// date; the same holds for the other three zone bounds.
			get { return GetProperty(TrimZoneStartDateProperty); }
			set { this.SetProperty(TrimZoneStartDateProperty, value); }
		}

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("微调区域结束")]
		public static readonly Property<DateTime?> TrimZoneEndDateProperty = P<PlanEditionCriteria>.Register(e => e.TrimZoneEndDate);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public DateTime? TrimZoneEndDate {
			get { return GetProperty(TrimZoneEndDateProperty); }
			set { this.SetProperty(TrimZoneEndDateProperty, value); }
		}

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("显示区域开始")]
		public static readonly Property<DateTime?> DisplayZoneStartDateProperty = P<PlanEditionCriteria>.Register(e => e.DisplayZoneStartDate);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public DateTime? DisplayZoneStartDate {
			get { return GetProperty(DisplayZoneStartDateProperty); }
			set { this.SetProperty(DisplayZoneStartDateProperty, value); }
		}

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("显示区域结束")]
		public static readonly Property<DateTime?> DisplayZoneEndDateProperty = P<PlanEditionCriteria>.Register(e => e.DisplayZoneEndDate);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public DateTime? DisplayZoneEndDate {
			get { return GetProperty(DisplayZoneEndDateProperty); }
			set { this.SetProperty(DisplayZoneEndDateProperty, value); }
		}

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("描述")]
		public static readonly Property<string> DescriptionProperty = P<PlanEditionCriteria>.Register(e => e.Description);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public string Description {
			get { return GetProperty(DescriptionProperty); }
			set { this.SetProperty(DescriptionProperty, value); }
		}

		/// <summary>
		/// The controller is resolved from AppRuntime.Service at call time, and this instance
		/// itself is passed, so every condition set on the criteria reaches GetPlanEditions. Its
		/// list is returned unchanged, and nothing is filtered here.
		/// </summary>
		protected override EntityList Fetch() {
            // 此处执行自定义的查询服务 - Criteria.Fetch执行服务查询
            return AppRuntime.Service.Resolve<PlanEditionController>().GetPlanEditions(this);
        }

	}
}
