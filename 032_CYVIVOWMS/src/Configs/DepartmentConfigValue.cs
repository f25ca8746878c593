/*
 * Holds one configurable value, a nullable enterprise type, as a managed property and renders it
 * as display text.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.WMS.Configs
{
    /// <summary>
    /// 生产部门类型
    /// </summary>
    [Serializable, RootEntity, Label("生产部门类型")]
    [DisplayMember("EnterpriseType")]
    public class DepartmentConfigValue : ConfigValue
    {
        /// <summary>
        /// 生产部门类型
        /// </summary>
        [Label("生产部门类型")]public static readonly Property<EnterpriseType?> EnterpriseTypeProperty = P<DepartmentConfigValue>.Register(e => e.EnterpriseType);
        [Label("生产部门类型")]public EnterpriseType? EnterpriseType
        {
            get
            { return GetProperty(EnterpriseTypeProperty); }
            set
            { SetProperty(EnterpriseTypeProperty, value); }
        }

        /// <summary>
        /// With no type chosen, as in DepartmentConfig's default, this returns the fixed text
        /// "NIL". Otherwise it returns the label that ToLabel gives for the enum value.
        /// </summary>
        public override string Display()
        {
            if (!EnterpriseType.HasValue) return "NIL";
            return EnterpriseType.ToLabel();
        }
    }
}
