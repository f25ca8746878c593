/*
 * Presents check plans as check records. CheckRecord inherits every CheckPlan property and adds an
 * optional department reference to an Enterprise. Its config maps to the plan's table, so the
 * department value is stored alongside the plan columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Checks.Plans;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.EMS.Checks.Records
{
    /// <summary>
    /// 点检记录：点检计划的记录视角，另带部门
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("点检记录")]
    public class CheckRecord : CheckPlan
    {
        /// <summary>
        /// 部门
        /// </summary>
        [Label("部门")]
        public static readonly IRefIdProperty DepartmentIdProperty = P<CheckRecord>.RegisterRefId(e => e.DepartmentId, ReferenceType.Normal);
        /// <summary>
        /// The department is optional: GetRefNullableId is used without a cast, and the value is
        /// null when no department is set.
        /// </summary>
        public double? DepartmentId { get { return GetRefNullableId(DepartmentIdProperty); } set { SetRefNullableId(DepartmentIdProperty, value); } }

        public static readonly RefEntityProperty<Enterprise> DepartmentProperty = P<CheckRecord>.RegisterRef(e => e.Department, DepartmentIdProperty);
        public Enterprise Department { get { return GetRefEntity(DepartmentProperty); } set { SetRefEntity(DepartmentProperty, value); } }
    }

    internal class CheckRecordConfig : EntityConfig<CheckRecord>
    {
        protected override void ConfigMeta()
        {
            // 与点检计划同表
            Meta.MapTable("EMS_CHECK_PLAN").MapAllProperties();
            // MapAllProperties covers both the inherited plan properties and DepartmentId.
            Meta.EnablePhantoms();
        }
    }
}
