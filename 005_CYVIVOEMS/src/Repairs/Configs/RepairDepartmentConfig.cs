/*
 * Defines the module configuration item for the department whose work groups are offered when
 * choosing a repair group. RepairDepartmentConfig supplies a default with no department.
 * RepairDepartmentConfigValue stores the choice as a nullable id property paired with an
 * Enterprise entity property registered against that id.
 */
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using System;
using System.ComponentModel;

namespace CYVIVO.EMS.Repairs.Configs
{
    /// <summary>
    /// 配置项“维修选择部门”的定义。
    /// </summary>
    [DisplayName("维修选择部门")]
    [Description("用于选择部门下面的班组")]
    public class RepairDepartmentConfig : CYVIVO.Common.Configs.ModuleConfig<RepairDepartmentConfigValue>
    {
        public override RepairDepartmentConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }

        /// <summary>
        /// Created once per config object; DefaultValue hands out this same instance, with
        /// Department left null.
        /// </summary>
        private readonly RepairDepartmentConfigValue defaultValue = new RepairDepartmentConfigValue { Department = null };
    }

    /// <summary>
    /// 配置项“维修选择部门”的值类型。
    /// </summary>
    [Serializable]
    [CYVIVO.Domain.RootEntity]
    [Label("部门")]
    public class RepairDepartmentConfigValue : CYVIVO.Common.Configs.ConfigValue
    {
        #region Property DepartmentId

        /// <summary>
        /// 部门。
        /// </summary>
        [Label("部门")]
        public static readonly CYVIVO.Domain.IRefIdProperty DepartmentIdProperty
            = P<RepairDepartmentConfigValue>.RegisterRefId<double>(e => e.DepartmentId, ReferenceType.Normal);
        /// <summary>
        /// 部门。
        /// </summary>
        public double? DepartmentId
        {
            // The id is nullable because the reference may be unset, as in the default value; the
            // stored id is cast to double?.
            get { return (double?)GetRefNullableId(DepartmentIdProperty); }
            set { this.SetRefNullableId(DepartmentIdProperty, value); }
        }

        /// <summary>
        /// 部门。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> DepartmentProperty
            = P<RepairDepartmentConfigValue>.RegisterRef<CYVIVO.Resources.Enterprises.Enterprise>(e => e.Department, DepartmentIdProperty);
        /// <summary>
        /// 部门。
        /// </summary>
        public CYVIVO.Resources.Enterprises.Enterprise Department
        {
            // Resolved through DepartmentProperty, which is registered on DepartmentIdProperty, so
            // the id and the entity describe one reference.
            get { return this.GetRefEntity<CYVIVO.Resources.Enterprises.Enterprise>(DepartmentProperty); }
            set { this.SetRefEntity(DepartmentProperty, value); }
        }
        #endregion

        /// <summary>
        /// Shows NIL when no department is set; otherwise it shows the department's Name.
        /// </summary>
        public override string Display() => Department == null ? "NIL" : Department.Name;
    }
}
