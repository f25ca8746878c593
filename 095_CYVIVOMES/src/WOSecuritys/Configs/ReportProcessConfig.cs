/*
 * Declares a module setting that picks one Process as the process for work reporting, along with
 * the value type that stores that choice. ReportProcessConfig supplies a default with no process
 * chosen. ReportProcessConfigValue keeps the choice as an association id paired with a reference
 * entity, and displays it as the process name, or as NIL when none is set.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Tech.Processs;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.WOSecuritys.Configs
{
    [DisplayName("报工工序配置")]
    [Description("报工工序配置")]
    public class ReportProcessConfig : ModuleConfig<ReportProcessConfigValue>
    {
        /// <summary>
        /// Built once per config object and returned on every DefaultValue read, so any change made
        /// to it is seen by later reads of the default.
        /// </summary>
        private readonly ReportProcessConfigValue defaultValue = new ReportProcessConfigValue() { Process = null };

        public override ReportProcessConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("报工工序配置")]
    public class ReportProcessConfigValue : ConfigValue
    {
        #region Properties

        /// <summary>
		/// 报工工序
		/// </summary>
		[Label("报工工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ReportProcessConfigValue>.RegisterRefId(e => e.ProcessId, ReferenceType.Association);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ReportProcessConfigValue>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        #endregion

        #region IConfigValue

        public override string Display()
        {
            if (Process == null) return "NIL";
            return Process.Name;
        }

        #endregion
    }
}
