/*
 * Carries the options for viewing plan results: which plan edition is current, which is compared
 * against it and which is being looked up. It also holds flags choosing which change kinds to
 * show, a change item type, an is-current flag, production and process order codes, and a time
 * precision. Each edition reference is stored as a nullable double id, with a paired entity
 * property registered on that id. The class declares no Fetch of its own, so unlike
 * PlanEditionCriteria it routes no query to a controller.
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
	public class PlanResultViewModelCriteria : Criteria {

        /// <summary>
        /// New criteria start with the new, update and delete flags switched on, while ShowNoChange
        /// keeps the bool default of false, so by default only that change flag is off.
        /// </summary>
        public PlanResultViewModelCriteria()
        {
            ShowNew = true;
            ShowUpdate = true;
            ShowDelete = true;
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label(" 当前计划版本")]
		public static readonly IRefIdProperty CurrentPlanEditionIdProperty = 
			P<PlanResultViewModelCriteria>.RegisterRefId<double>(e => e.CurrentPlanEditionId, ReferenceType.Default);

		/// <summary>
		/// 属性。
		///
		/// </summary>
		public double? CurrentPlanEditionId {
			// The id is cast to double? because it was registered with RegisterRefId<double>; a
			// null value means no current edition is set, and assigning null clears it.
			get { return (double?)GetRefNullableId(CurrentPlanEditionIdProperty); }
			set { this.SetRefNullableId(CurrentPlanEditionIdProperty, value); }
		}

		/// <summary>
		/// This property is registered with CurrentPlanEditionIdProperty, so this entity reference
		/// and the id above describe the same link, and code may set either the id or the entity.
		/// </summary>
		public static readonly RefEntityProperty<PlanEdition> CurrentPlanEditionProperty =
			P<PlanResultViewModelCriteria>.RegisterRef<PlanEdition>(e => e.CurrentPlanEdition, CurrentPlanEditionIdProperty);

		public PlanEdition CurrentPlanEdition {
			get { return GetRefEntity(CurrentPlanEditionProperty); }
			set { this.SetRefEntity(CurrentPlanEditionProperty, value); }
		}

        /// <summary>
        /// 属性。
        /// </summary>
        [Label(" 比较计划版本")]
        public static readonly IRefIdProperty ContrastPlanEditionIdProperty =
            P<PlanResultViewModelCriteria>.RegisterRefId<double>(e => e.ContrastPlanEditionId, ReferenceType.Default);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public double? ContrastPlanEditionId {
            // This id follows the same nullable double pattern as the current edition; null means
            // no comparison edition is chosen.
            get { return (double?)GetRefNullableId(ContrastPlanEditionIdProperty); }
            set { this.SetRefNullableId(ContrastPlanEditionIdProperty, value); }
        }

        /// <summary>
        /// This property is paired with ContrastPlanEditionIdProperty, so the compared edition
        /// entity and its id refer to one link.
        /// </summary>
        public static readonly RefEntityProperty<PlanEdition> ContrastPlanEditionProperty =
            P<PlanResultViewModelCriteria>.RegisterRef<PlanEdition>(e => e.ContrastPlanEdition, ContrastPlanEditionIdProperty);

        public PlanEdition ContrastPlanEdition {
            get { return GetRefEntity(ContrastPlanEditionProperty); }
            set { this.SetRefEntity(ContrastPlanEditionProperty, value); }
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label(" 查看计划版本")]
        public static readonly IRefIdProperty LookUpPlanEditionIdProperty =
            P<PlanResultViewModelCriteria>.RegisterRefId<double>(e => e.LookUpPlanEditionId, ReferenceType.Default);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public double? LookUpPlanEditionId {
            // This is the third edition reference, again a nullable double id. Nothing here ties
            // it to the current or comparison ids, so all three may point to the same edition or
            // be null.
            get { return (double?)GetRefNullableId(LookUpPlanEditionIdProperty); }
            set { this.SetRefNullableId(LookUpPlanEditionIdProperty, value); }
        }

        /// <summary>
        /// This property is bound to LookUpPlanEditionIdProperty in the same way the other two
        /// entity references are bound to their ids.
        /// </summary>
        public static readonly RefEntityProperty<PlanEdition> LookUpPlanEditionProperty =
            P<PlanResultViewModelCriteria>.RegisterRef<PlanEdition>(e => e.LookUpPlanEdition, LookUpPlanEditionIdProperty);

        public PlanEdition LookUpPlanEdition {
            get { return GetRefEntity(LookUpPlanEditionProperty); }
            set { this.SetRefEntity(LookUpPlanEditionProperty, value); }
        }


        /// <summary>
        /// 属性。
        /// </summary>
        [Label("无变化")]
        public static readonly Property<bool> ShowNoChangeProperty = P<PlanResultViewModelCriteria>.Register(e => e.ShowNoChange);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public bool ShowNoChange {
            // This is the only change flag not set by the constructor, so it starts false.
            get { return GetProperty(ShowNoChangeProperty); }
            set { this.SetProperty(ShowNoChangeProperty, value); }
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label("新增")]
        public static readonly Property<bool> ShowNewProperty = P<PlanResultViewModelCriteria>.Register(e => e.ShowNew);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public bool ShowNew {
            // It defaults to true through the constructor, and the same applies to ShowUpdate and
            // ShowDelete.
            get { return GetProperty(ShowNewProperty); }
            set { this.SetProperty(ShowNewProperty, value); }
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label("修改")]
        public static readonly Property<bool> ShowUpdateProperty = P<PlanResultViewModelCriteria>.Register(e => e.ShowUpdate);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public bool ShowUpdate {
            get { return GetProperty(ShowUpdateProperty); }
            set { this.SetProperty(ShowUpdateProperty, value); }
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label("删除")]
        public static readonly Property<bool> ShowDeleteProperty = P<PlanResultViewModelCriteria>.Register(e => e.ShowDelete);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public bool ShowDelete {
            get { return GetProperty(ShowDeleteProperty); }
            set { this.SetProperty(ShowDeleteProperty, value); }
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label("更改项")]
        public static readonly Property<ChangeItemType> ChangeItemProperty = P<PlanResultViewModelCriteria>.Register(e => e.ChangeItem);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public ChangeItemType ChangeItem {
            // This is an enum-valued property with no default set by the constructor, so a new
            // criteria holds the enum's default value.
            get { return GetProperty(ChangeItemProperty); }
            set { this.SetProperty(ChangeItemProperty, value); }
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label("是否当前")]
        public static readonly Property<bool> IsCurrentProperty = P<PlanResultViewModelCriteria>.Register(e => e.IsCurrent);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public bool IsCurrent {
            // This is a plain bool with no constructor default, so it begins false.
            get { return GetProperty(IsCurrentProperty); }
            set { this.SetProperty(IsCurrentProperty, value); }
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductionOrderCodeProperty = P<PlanResultViewModelCriteria>.Register(e => e.ProductionOrderCode);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public string ProductionOrderCode {
            get { return GetProperty(ProductionOrderCodeProperty); }
            set { this.SetProperty(ProductionOrderCodeProperty, value); }
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label("制程订单编号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<PlanResultViewModelCriteria>.Register(e => e.ProcessTechOrderCode);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public string ProcessTechOrderCode {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { this.SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 属性。
        /// </summary>
        [Label("时间精度")]
        public static readonly Property<TimePrecisionType> TimePrecisionProperty = P<PlanResultViewModelCriteria>.Register(e => e.TimePrecision);

        /// <summary>
        /// 属性。
        ///
        /// </summary>
        public TimePrecisionType TimePrecision {
            // Like ChangeItem, this is enum-typed with no default assigned here, so callers that
            // need a particular precision must set it.
            get { return GetProperty(TimePrecisionProperty); }
            set { this.SetProperty(TimePrecisionProperty, value); }
        }
    }
}
