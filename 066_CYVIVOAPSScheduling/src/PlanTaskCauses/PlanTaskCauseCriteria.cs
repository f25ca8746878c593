/*
 * Defines the query entity for plan task change causes and carries the fields a user can fill in:
 * plan code, cause type and cause item. It mirrors the reference pattern of PlanTaskCause, pairing
 * each nullable double id with an entity property registered on that id, but leaves out the task
 * id and the remark. Fetch supplies the result list type, a new EntityList of PlanTaskCause.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.APS.Common.Causes;


using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;


namespace CYVIVO.APS.Scheduling.PlanTaskCauses
{
    /// <summary>
    ///计划变更原因 - 查询实体
    /// </summary>
    [Serializable, QueryEntity]
    [Label("计划更变原因查询实体")]
    public class PlanTaskCauseCriteria : Criteria
    {
        /// <summary>
        /// 计划编码
        /// </summary>
        [Label("计划编码")]
		public static readonly Property<string> PlanCodeProperty = P<PlanTaskCauseCriteria>.Register(e => e.PlanCode);
		/// <summary>
		/// 计划编码
		/// </summary>		
		public string PlanCode 
		{
			get  { return this.GetProperty(PlanCodeProperty); }
			set { this.SetProperty(PlanCodeProperty, value); }
		}
        /// <summary>
        /// 原因分类Id
        /// </summary>
        [Label("原因分类Id")]
        public static readonly IRefIdProperty CauseTypeIdProperty = P<PlanTaskCauseCriteria>.RegisterRefId(e => e.CauseTypeId, ReferenceType.Unchained);
        /// <summary>
        /// 原因分类Id
        /// </summary>		
        public double? CauseTypeId
        {
            // A null value means no cause type is chosen, and the stored id is cast to double? to
            // match PlanTaskCause.CauseTypeId.
            get { return (double?)this.GetRefNullableId(CauseTypeIdProperty); }
            set { this.SetRefNullableId(CauseTypeIdProperty,value); }
        }
        /// <summary>
        /// 原因分类
        /// </summary>
		public static readonly RefEntityProperty<CauseType> CauseTypeProperty = P<PlanTaskCauseCriteria>.RegisterRef(e => e.CauseType, CauseTypeIdProperty);
        /// <summary>
        /// 原因分类
        /// </summary>		
        public CauseType CauseType 
		{
			// CauseTypeProperty is registered on CauseTypeIdProperty, so this entity and
			// CauseTypeId describe the same reference.
			get  { return this.GetRefEntity(CauseTypeProperty); }
			set { this.SetRefEntity(CauseTypeProperty, value); }
		}
        /// <summary>
        /// 原因细项Id
        /// </summary>
        [Label("原因细项Id")]
        public static readonly IRefIdProperty CauseItemIdProperty = P<PlanTaskCauseCriteria>.RegisterRefId(e => e.CauseItemId, ReferenceType.Unchained);
        /// <summary>
        /// 原因细项Id
        /// </summary>		
        public double? CauseItemId
        {
            // Follows the same pattern as CauseTypeId, and null means no cause item is chosen.
            get { return (double?)this.GetRefNullableId(CauseItemIdProperty); }
            set { this.SetRefNullableId(CauseItemIdProperty,value); }
        }
        /// <summary>
        /// 原因细项
        /// </summary>
		public static readonly RefEntityProperty<CauseItem> CauseItemProperty = P<PlanTaskCauseCriteria>.RegisterRef(e => e.CauseItem, CauseItemIdProperty);
        /// <summary>
        /// 原因细项
        /// </summary>		
        public CauseItem CauseItem 
		{
			get  { return this.GetRefEntity(CauseItemProperty); }
			set { this.SetRefEntity(CauseItemProperty, value); }
		}
        protected override EntityList Fetch()
        {
            // Returns a newly created EntityList<PlanTaskCause> on each call, and none of the
            // criteria properties are read here.
            return new EntityList<PlanTaskCause>();
        }
    }
}
