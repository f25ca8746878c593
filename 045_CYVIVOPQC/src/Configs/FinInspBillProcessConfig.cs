/*
 * Stores, as a module setting, the default process used when finished-product inspection bills are
 * generated. The value class holds the Process reference in two properties: a numeric id property,
 * and a Process property registered on that id. Both accessors share one link. The config class
 * returns a single default value, created with no process set.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Tech.Processs;

namespace CYVIVO.PQC.Configs
{
    /// <summary>
    /// 默认生成单据工序配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生成单据工序")]
    public class FinInspBillProcessConfigValue : ConfigValue
    {
        /// <summary>
        /// 默认生成单据工序配置值
        /// </summary>
        public FinInspBillProcessConfigValue()
        {

        }

        #region ProcessId 
        ///<summary>
        /// 工序
        ///</summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<FinInspBillProcessConfigValue>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        ///<summary>
        ///工序
        ///</summary>
        public double ProcessId
        {
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        ///<summary>
        ///工序
        ///</summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<FinInspBillProcessConfigValue>.RegisterRef(e => e.Process, ProcessIdProperty);
        ///<summary>
        ///工序
        ///</summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        #endregion

        /// <summary> 
        /// 在单据新增/编辑页面显示的内容
        /// </summary> 
        /// <returns></returns>
        public override string Display()
        {
            // Shows the process code, not its name. With no process linked, the null-conditional
            // leaves the text after the label empty.
            return $"工序:{this.Process?.Code}";
        }
    }

    /// <summary>
    /// 配置默认生成单据工序
    /// </summary>
    [DisplayName("配置默认生成单据工序")]
    [Description("默认生成单据工序")]
    public class FinInspBillProcessConfig : ModuleConfig<FinInspBillProcessConfigValue>
    {
        /// <summary>
        /// The default is built by the empty constructor, so it names no process. The same instance
        /// is returned on every access of DefaultValue.
        /// </summary>
        private readonly FinInspBillProcessConfigValue defaultValue = new FinInspBillProcessConfigValue();

        public override FinInspBillProcessConfigValue DefaultValue => defaultValue;
    }
}
