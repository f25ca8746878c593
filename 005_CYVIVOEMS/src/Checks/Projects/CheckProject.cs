/*
 * Defines a check item that belongs to a CheckPlan through a parent reference and carries a
 * decimal cycle value. It maps to EMS_CHECK_PROJECT with phantoms enabled and is reached through
 * the plan's ProjectList.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Checks.Plans;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Checks.Projects
{
    /// <summary>
    /// 点检计划项目
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("点检计划项目")]
    public class CheckProject : DataEntity
    {
        /// <summary>
        /// 点检计划
        /// </summary>
        public static readonly IRefIdProperty CheckPlanIdProperty = P<CheckProject>.RegisterRefId(e => e.CheckPlanId, ReferenceType.Parent);
        /// <summary>
        /// This non-nullable parent id is the key that fills the owning plan's lazily loaded
        /// ProjectList.
        /// </summary>
        public double CheckPlanId { get { return (double)GetRefId(CheckPlanIdProperty); } set { SetRefId(CheckPlanIdProperty, value); } }

        public static readonly RefEntityProperty<CheckPlan> CheckPlanProperty = P<CheckProject>.RegisterRef(e => e.CheckPlan, CheckPlanIdProperty);
        public CheckPlan CheckPlan { get { return GetRefEntity(CheckPlanProperty); } set { SetRefEntity(CheckPlanProperty, value); } }

        [Label("周期")]
        public static readonly Property<decimal> ProjectCycleProperty = P<CheckProject>.Register(e => e.ProjectCycle);
        /// <summary>
        /// The value is a decimal, so fractional cycles such as 0.5 can be stored; no unit is fixed
        /// by this entity.
        /// </summary>
        public decimal ProjectCycle { get { return GetProperty(ProjectCycleProperty); } set { SetProperty(ProjectCycleProperty, value); } }
    }

    internal class CheckProjectConfig : EntityConfig<CheckProject>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_CHECK_PROJECT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
