/*
 * Defines the stored record of why a plan task was changed: the plan code and task id as strings,
 * an optional cause type and cause item, and a remark. Each reference is held twice, as a nullable
 * double id property and as an entity property registered against that id, so both sides share one
 * id slot. PlanTaskCauseCriteria is declared as its condition query type, and the internal config
 * class maps every registered property to one table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.APS.Common.Causes;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.PlanTaskCauses
{
    /// <summary>
    ///计划变更原因表
    /// </summary>
    [Serializable, RootEntity]
    [ConditionQueryType(typeof(PlanTaskCauseCriteria)),Label("计划变更原因")]
    public class PlanTaskCause : DataEntity {
        /// <summary>
        /// 计划编码
        /// </summary>
        [Label("计划编码")]
		public static readonly Property<string> PlanCodeProperty = P<PlanTaskCause>.Register(e => e.PlanCode);
		/// <summary>
		/// 计划编码
		/// </summary>		
		public string PlanCode 
		{
			get  { return this.GetProperty(PlanCodeProperty); }
			set { this.SetProperty(PlanCodeProperty, value); }
		}
        /// <summary>
        /// 计划Id
        /// </summary>
        [Label("计划Id")]
		public static readonly Property<string> PlanTaskIdProperty = P<PlanTaskCause>.Register(e => e.PlanTaskId);
		/// <summary>
		/// 计划Id
		/// </summary>		
		public string PlanTaskId 
		{
			get  { return this.GetProperty(PlanTaskIdProperty); }
			set { this.SetProperty(PlanTaskIdProperty, value); }
		}
        /// <summary>
        /// 原因分类Id
        /// </summary>
        [Label("原因分类Id")]
        public static readonly IRefIdProperty CauseTypeIdProperty = P<PlanTaskCause>.RegisterRefId(e => e.CauseTypeId, ReferenceType.Unchained);
        /// <summary>
        /// 原因分类Id
        /// </summary>		
        public double? CauseTypeId
        {
            // The stored id is cast to double?, and a null result means no cause type is linked to
            // this record.
            get { return (double?)this.GetRefNullableId(CauseTypeIdProperty); }
            set { this.SetRefNullableId(CauseTypeIdProperty,value); }
        }
        /// <summary>
        /// 原因分类
        /// </summary>
		public static readonly RefEntityProperty<CauseType> CauseTypeProperty = P<PlanTaskCause>.RegisterRef(e => e.CauseType, CauseTypeIdProperty);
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
        public static readonly IRefIdProperty CauseItemIdProperty = P<PlanTaskCause>.RegisterRefId(e => e.CauseItemId, ReferenceType.Unchained);
        /// <summary>
        /// 原因细项Id
        /// </summary>		
        public double? CauseItemId
        {
            // Follows the same nullable-id pattern as CauseTypeId, and null leaves the record
            // without a cause item.
            get { return (double?)this.GetRefNullableId(CauseItemIdProperty); }
            set { this.SetRefNullableId(CauseItemIdProperty,value); }
        }
        /// <summary>
        /// 原因细项
        /// </summary>
		public static readonly RefEntityProperty<CauseItem> CauseItemProperty = P<PlanTaskCause>.RegisterRef(e => e.CauseItem, CauseItemIdProperty);
        /// <summary>
        /// 原因细项
        /// </summary>		
        public CauseItem CauseItem 
		{
			get  { return this.GetRefEntity(CauseItemProperty); }
			set { this.SetRefEntity(CauseItemProperty, value); }
		}
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注"), MaxLength(2000)]
		public static readonly Property<string> RemarkProperty = P<PlanTaskCause>.Register(e => e.Remark);
		/// <summary>
		/// 备注
		/// </summary>		
		public string Remark 
		{
			// The MaxLength attribute on RemarkProperty caps the remark at 2000 characters.
			get  { return this.GetProperty(RemarkProperty); }
			set { this.SetProperty(RemarkProperty, value); }
		}
    }

	internal class PlanTaskCauseConfig: EntityConfig<PlanTaskCause>
	{
		protected override void ConfigMeta()
		{
			// The table name has to match the database table exactly. MapAllProperties takes every
			// property registered on PlanTaskCause, so a property added to the entity is mapped to
			// this table as well.
			this.Meta.MapTable("APS_PLAN_CAUESE").MapAllProperties();
            this.Meta.DisablePhantoms();
		}
	}
}
