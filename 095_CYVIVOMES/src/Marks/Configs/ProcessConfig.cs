/*
 * Defines a module setting that picks one production process. The mark controller uses it to
 * decide which process's work order BOM rows to track. ProcessConfig supplies the setting, and
 * ProcessConfigValue holds the chosen process as a weak reference by id. ProcessViewConfig shows
 * that id in the details view.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.Marks.Configs
{
    /// <summary>
    /// 使用工序配置
    /// </summary>
    [DisplayName("使用工序")]
    [Description("按照使用的工序获取工单工序BOM")]
    public class ProcessConfig : ModuleConfig<ProcessConfigValue>
    {
        /// <summary>
        /// The default is a fresh value with no process set, so ProcessId reads 0, which
        /// MarkController.InsertOrUpdateWhenLoadItem treats as tracking switched off.
        /// </summary>
        private ProcessConfigValue ProcessConfigValue = new ProcessConfigValue();

        public override ProcessConfigValue DefaultValue { get => ProcessConfigValue; }
    }

    /// <summary>
    /// 实体配置
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ProcessConfigValue : ConfigValue
    {
        /// <summary>
        /// 工序IDs
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessConfigValue>.RegisterRefId(e => e.ProcessId, ReferenceType.Weak);
        /// <summary>
        /// Stored only as an id with a weak reference, so the chosen process is resolved through
        /// ProcessProperty when read.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessConfigValue>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
    }

    /// <summary>
    /// 使用工序视图
    /// </summary>
    public class ProcessViewConfig : WebViewConfig<ProcessConfigValue>
    {
        protected override void ConfigDetailsView()
        {
            // Only the id is put on the details view; the Process navigation property is not
            // added.
            View.Property(p => p.ProcessId).Show();
        }
    }
}
