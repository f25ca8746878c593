/*
 * Defines the plan edition root entity, a data entity holding a code, two zone values and a
 * description, all stored as strings through registered managed properties. It also defines the
 * configuration that maps the entity to the APS_PLAN_EDITION table. The ConditionQueryType
 * attribute names PlanEditionCriteria as its query type, so searches for editions go through that
 * criteria class.
 */
using System;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.PlanEdition {
	/// <summary>
	/// 计划版本。
	/// </summary>
	[Serializable]
	[ConditionQueryType(typeof(PlanEditionCriteria))]
	[RootEntity]
	[Label("计划版本")]
	public class PlanEdition : DataEntity {

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("版本编码")]
		public static readonly Property<string> CodeProperty = P<PlanEdition>.Register(e => e.Code);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public string Code {
			// Each accessor reads and writes through the static property registered above rather
			// than through a backing field, so the registered property is the only storage for the
			// value.
			get { return GetProperty(CodeProperty); }
			set { this.SetProperty(CodeProperty, value); }
		}

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("微调区域")]
		public static readonly Property<string> TrimZoneDateProperty = P<PlanEdition>.Register(e => e.TrimZoneDate);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public string TrimZoneDate {
			get { return GetProperty(TrimZoneDateProperty); }
			set { this.SetProperty(TrimZoneDateProperty, value); }
		}

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("显示区域")]
		public static readonly Property<string> DisplayZoneDateProperty = P<PlanEdition>.Register(e => e.DisplayZoneDate);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public string DisplayZoneDate {
			get { return GetProperty(DisplayZoneDateProperty); }
			set { this.SetProperty(DisplayZoneDateProperty, value); }
		}

		/// <summary>
		/// 属性。
		/// </summary>
		[Label("描述")]
		public static readonly Property<string> DescriptionProperty = P<PlanEdition>.Register(e => e.Description);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public string Description {
			get { return GetProperty(DescriptionProperty); }
			set { this.SetProperty(DescriptionProperty, value); }
		}
	}

	internal class PlanEditionConfig: EntityConfig<PlanEdition>  {
		protected override void ConfigMeta() {		
			// All registered properties of the entity are mapped to the table in one call, so no
			// property needs its own mapping line.
			this.Meta.MapTable("APS_PLAN_EDITION").MapAllProperties();	
			Meta.DisablePhantoms();
	 	}
	}
}
