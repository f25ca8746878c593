/*
 * Stores the default auditor for finished-product inspection bills as a module setting. The value
 * class keeps the employee reference in two properties: a numeric id property, and an Employee
 * property registered on that id. Setting either one updates the same link. The config class hands
 * out one default value, created with no auditor set.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;

namespace CYVIVO.PQC.Configs
{
    /// <summary>
    /// 默认成品检验审核人配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("默认成品检验审核人配置")]
    public class FinInspBillAuditorConfigValue : ConfigValue
    {
        /// <summary>
        /// 默认成品检验审核人配置值
        /// </summary>
        public FinInspBillAuditorConfigValue()
        {

        }

        #region AuditorId 
        ///<summary>
        /// 审核人
        ///</summary>
        [Label("审核人")]
        public static readonly IRefIdProperty AuditorIdProperty = P<FinInspBillAuditorConfigValue>.RegisterRefId(e => e.AuditorId, ReferenceType.Normal);
        ///<summary>
        ///审核人
        ///</summary>
        public double AuditorId
        {
            get { return GetRefId(AuditorIdProperty); }
            set { SetRefId(AuditorIdProperty, value); }
        }

        ///<summary>
        ///审核人
        ///</summary>
        public static readonly RefEntityProperty<Employee> AuditorProperty = P<FinInspBillAuditorConfigValue>.RegisterRef(e => e.Auditor, AuditorIdProperty);
        ///<summary>
        ///审核人
        ///</summary>
        public Employee Auditor
        {
            get { return GetRefEntity(AuditorProperty); }
            set { SetRefEntity(AuditorProperty, value); }
        }
        #endregion

        /// <summary> 
        /// 在单据新增/编辑页面显示的内容
        /// </summary> 
        /// <returns></returns>
        public override string Display()
        {
            // The null-conditional access means that with no auditor linked, the text shows the
            // label with nothing after it, because a null interpolates as an empty string.
            return $"审核人:{this.Auditor?.Name}";
        }
    }

    /// <summary>
    /// 默认成品检验审核人配置
    /// </summary>
    [DisplayName("默认成品检验审核人配置")]
    [Description("默认成品检验审核人配置")]
    public class FinInspBillAuditorConfig : ModuleConfig<FinInspBillAuditorConfigValue>
    {
        /// <summary>
        /// The default is built by the empty constructor, so it names no auditor until one is
        /// configured. DefaultValue returns this same instance on every access.
        /// </summary>
        private readonly FinInspBillAuditorConfigValue defaultValue = new FinInspBillAuditorConfigValue();

        public override FinInspBillAuditorConfigValue DefaultValue => defaultValue;
    }
}
