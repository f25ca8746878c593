/*
 * Defines one row of a quality control plan: a process step with its equipment, characteristic,
 * requirement, measurement method, sample size and frequency, control method, responsible
 * department, error-proofing, record form and emergency handling. Each value lives in a registered
 * managed property, so the getters and setters route through GetProperty and SetProperty and hold
 * no fields. The row belongs to a parent QualityControlPlan through a parent-type reference id,
 * with the parent entity itself reachable through a reference bound to that id.
 * QualityControlPlanDetailCriteria is declared as its query type, and a config class maps all of
 * its properties onto one table.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Common.Service;
using CYVIVO.FMEA.QualityControlPlans;
using CYVIVO.FMEA;
using CYVIVO.FMEA.ProcessFmea;
using CYVIVO.FMEA.DesignFmea; 

namespace CYVIVO.FMEA.QualityControlPlans
{
    /// <summary>
    /// 质量控制计划明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [ConditionQueryType(typeof(QualityControlPlanDetailCriteria))]
    [DisplayMember("ProcessCode")]
    [Label("质量控制计划明细")]
    public class QualityControlPlanDetail : DataEntity
	{

		#region 属性定义



        /// <summary>
        /// 过程编号
        /// </summary>
        [Label("过程编号")]
        public static readonly Property<string> ProcessCodeProperty = P<QualityControlPlanDetail>.Register(e => e.ProcessCode);
        /// <summary>
        /// Used as the row's display member. Sync fills it from the matching FMEA process detail's
        /// code, or from the process element's own code when no detail has the same process name;
        /// version upgrade copies it unchanged.
        /// </summary>
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
            set { SetProperty(ProcessCodeProperty, value); }
        }

        /// <summary>
        /// 过程名称/步骤
        /// </summary>
        [Label("过程名称/步骤")]
        public static readonly Property<string> NameProperty = P<QualityControlPlanDetail>.Register(e => e.Name);
        /// <summary>
        /// Sync stores the process element's name here; that same name is the key used to find the
        /// matching FMEA process detail.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 设备/工装
        /// </summary>
        [Label("设备/工装")]
        public static readonly Property<string> EquipmentProperty = P<QualityControlPlanDetail>.Register(e => e.Equipment);
        /// <summary>
        /// Sync fills this from the matched process detail's equipment name, so it stays null when
        /// no process detail matches by name.
        /// </summary>
        public string Equipment
        {
            get { return GetProperty(EquipmentProperty); }
            set { SetProperty(EquipmentProperty, value); }
        }

        /// <summary>
        /// 过程特性
        /// </summary>
        [Label("过程特性")]
        public static readonly Property<string> FeatureProperty = P<QualityControlPlanDetail>.Register(e => e.Feature);
        /// <summary>
        /// Sync takes this from the FMEA feature's description; rows created for a process that has
        /// no features leave it null.
        /// </summary>
        public string Feature
        {
            get { return GetProperty(FeatureProperty); }
            set { SetProperty(FeatureProperty, value); }
        }

        /// <summary>
        /// 过程要求或规格
        /// </summary>
        [Label("过程要求或规格")]
        public static readonly Property<string> RequirementProperty = P<QualityControlPlanDetail>.Register(e => e.Requirement);
        /// <summary>
        /// Sync takes this from the FMEA function text, leaving it null for rows built for a
        /// feature without functions or a process without features.
        /// </summary>
        public string Requirement
        {
            get { return GetProperty(RequirementProperty); }
            set { SetProperty(RequirementProperty, value); }
        }

        /// <summary>
        /// 评价和测量方法
        /// </summary>
        [Label("评价和测量方法")]
        public static readonly Property<string> MethodProperty = P<QualityControlPlanDetail>.Register(e => e.Method);
        public string Method
        {
            get { return GetProperty(MethodProperty); }
            set { SetProperty(MethodProperty, value); }
        }

        /// <summary>
        /// 样本数
        /// </summary>
        [Label("样本数")]
        public static readonly Property<int?> SampleCapacityProperty = P<QualityControlPlanDetail>.Register(e => e.SampleCapacity);
        /// <summary>
        /// Nullable; rows produced by FMEA sync leave it null, and version upgrade copies whatever
        /// value the source row holds.
        /// </summary>
        public int? SampleCapacity
        {
            get { return GetProperty(SampleCapacityProperty); }
            set { SetProperty(SampleCapacityProperty, value); }
        }

        /// <summary>
        /// 抽样频率
        /// </summary>
        [Label("抽样频率")]
        public static readonly Property<string> SampelFrequencyProperty = P<QualityControlPlanDetail>.Register(e => e.SampelFrequency);
        public string SampelFrequency
        {
            get { return GetProperty(SampelFrequencyProperty); }
            set { SetProperty(SampelFrequencyProperty, value); }
        }

        /// <summary>
        /// 控制方法
        /// </summary>
        [Label("控制方法")]
        public static readonly Property<string> ControlMethodProperty = P<QualityControlPlanDetail>.Register(e => e.ControlMethod);
        public string ControlMethod
        {
            get { return GetProperty(ControlMethodProperty); }
            set { SetProperty(ControlMethodProperty, value); }
        }

        /// <summary>
        /// 责任部门
        /// </summary>
        [Label("责任部门")]
        public static readonly Property<string> LiableDepartmentProperty = P<QualityControlPlanDetail>.Register(e => e.LiableDepartment);
        public string LiableDepartment
        {
            get { return GetProperty(LiableDepartmentProperty); }
            set { SetProperty(LiableDepartmentProperty, value); }
        }

        /// <summary>
        /// 防呆/防错
        /// </summary>
        [Label("防呆/防错")]
        public static readonly Property<string> FoolProofingProperty = P<QualityControlPlanDetail>.Register(e => e.FoolProofing);
        public string FoolProofing
        {
            get { return GetProperty(FoolProofingProperty); }
            set { SetProperty(FoolProofingProperty, value); }
        }

        /// <summary>
        /// 记录表单
        /// </summary>
        [Label("记录表单")]
        public static readonly Property<string> RecordFormProperty = P<QualityControlPlanDetail>.Register(e => e.RecordForm);
        public string RecordForm
        {
            get { return GetProperty(RecordFormProperty); }
            set { SetProperty(RecordFormProperty, value); }
        }

        /// <summary>
        /// 应急处置
        /// </summary>
        [Label("应急处置")]
        public static readonly Property<string> UrgentHandleProperty = P<QualityControlPlanDetail>.Register(e => e.UrgentHandle);
        public string UrgentHandle
        {
            get { return GetProperty(UrgentHandleProperty); }
            set { SetProperty(UrgentHandleProperty, value); }
        }

        /// <summary>
        /// 计划来源类型
        /// </summary>
        [Label("计划来源类型")]
        public static readonly Property<ControlPlanSourceType> PlanDetailSourceTypeProperty = P<QualityControlPlanDetail>.Register(e => e.PlanDetailSourceType);
        /// <summary>
        /// Records where the row came from: sync writes ControlPlanSourceType.FMEA, while version
        /// upgrade copies the old row's value.
        /// </summary>
        public ControlPlanSourceType PlanDetailSourceType
        {
            get { return GetProperty(PlanDetailSourceTypeProperty); }
            set { SetProperty(PlanDetailSourceTypeProperty, value); }
        }

        /// <summary>
        /// 质量控制计划
        /// </summary>
        [Label("质量控制计划")]
		public static readonly IRefIdProperty QualityControlPlanIdProperty = P<QualityControlPlanDetail>.RegisterRefId(i => i.QualityControlPlanId, ReferenceType.Parent);
		/// <summary>
		/// Parent reference id held as a double; the value from GetRefId is cast to double, and
		/// both sync and upgrade set it to the new plan's generated id before saving.
		/// </summary>
		public double QualityControlPlanId
		{
			get { return (double)GetRefId(QualityControlPlanIdProperty); }
			set { SetRefId(QualityControlPlanIdProperty, value); }
		}

		/// <summary>
		/// Entity reference bound to QualityControlPlanIdProperty, so reading or assigning the
		/// parent plan goes through the same reference as the id above.
		/// </summary>
		public static readonly RefEntityProperty<QualityControlPlan> QualityControlPlanProperty = P<QualityControlPlanDetail>.RegisterRef(i => i.QualityControlPlan, QualityControlPlanIdProperty);
		public QualityControlPlan QualityControlPlan
		{
			get { return GetRefEntity(QualityControlPlanProperty); }
			set { SetRefEntity(QualityControlPlanProperty, value); }
		}
		#endregion
    }

    
    /// <summary>
    /// Supplies the table mapping for QualityControlPlanDetail through the ConfigMeta hook of the
    /// EntityConfig base.
    /// </summary>
    internal class QualityControlPlanDetailConfig : EntityConfig<QualityControlPlanDetail>
    {
        protected override void ConfigMeta()
        {
            // Every registered property above maps to a column of this table, so adding a property
            // here also needs a matching column.
            Meta.MapTable("FMEA_QLT_CTRL_PLAN_DTL")
                .MapAllProperties()
                .EnablePhantoms();
        }
    }
}
