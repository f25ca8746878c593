/*
 * Presents maintenance plans as records. MaintainRecord inherits every MaintainPlan property and
 * adds an optional department reference. Its configuration maps it onto the same EMS_MAINTAIN_PLAN
 * table, so records and plans are the same rows. Condition queries for it use
 * MaintainRecordCriteria.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.EMS.Maintains.Records
{
    /// <summary>
    /// 保养记录：保养计划的记录视角，另带部门
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(MaintainRecordCriteria))]
    [Label("保养记录")]
    public class MaintainRecord : MaintainPlan
    {
        /// <summary>
        /// 部门
        /// </summary>
        [Label("部门")]
        public static readonly IRefIdProperty DepartmentIdProperty = P<MaintainRecord>.RegisterRefId(e => e.DepartmentId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a record can have no department. Because the entity maps to the plan table,
        /// this column must exist in EMS_MAINTAIN_PLAN.
        /// </summary>
        public double? DepartmentId { get { return GetRefNullableId(DepartmentIdProperty); } set { SetRefNullableId(DepartmentIdProperty, value); } }

        /// <summary>
        /// An Enterprise entity is used to represent the department.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> DepartmentProperty = P<MaintainRecord>.RegisterRef(e => e.Department, DepartmentIdProperty);
        public Enterprise Department { get { return GetRefEntity(DepartmentProperty); } set { SetRefEntity(DepartmentProperty, value); } }
    }

    /// <summary>
    /// Configures storage for MaintainRecord, including the inherited plan properties.
    /// </summary>
    internal class MaintainRecordConfig : EntityConfig<MaintainRecord>
    {
        protected override void ConfigMeta()
        {
            // 与保养计划同表
            Meta.MapTable("EMS_MAINTAIN_PLAN").MapAllProperties();
            // Phantom handling is enabled here too.
            Meta.EnablePhantoms();
        }
    }
}
