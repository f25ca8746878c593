/*
 * Declares a module setting whose value holds one optional default process id for repair records.
 * RepariRecordDefaultProcessConfig binds the setting to RepariRecordDefaultProcessValue, which
 * stores the id as a plain nullable number.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.TaskManagement.Repairs
{
    /// <summary>
    /// 维修记录默认工序
    /// </summary>
    [DisplayName("维修记录默认工序")]
    [Description("维修记录默认的工序")]
    public class RepariRecordDefaultProcessConfig : ModuleConfig<RepariRecordDefaultProcessValue>
    {
        /// <summary>
        /// Each read builds a new value object, so callers that change the default they get do not
        /// affect later reads.
        /// </summary>
        public override RepariRecordDefaultProcessValue DefaultValue
        {
            get { return new RepariRecordDefaultProcessValue(); }
        }
    }

    /// <summary>
    /// 维修记录默认工序配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    public class RepariRecordDefaultProcessValue : ConfigValue
    {
        /// <summary>
        /// 默认工序
        /// </summary>
        [Label("默认工序")]
        public static readonly Property<double?> ProcessIdProperty = P<RepariRecordDefaultProcessValue>.Register(e => e.ProcessId);
        /// <summary>
        /// ProcessId is a plain nullable id, not a reference, so no Process entity is loaded from
        /// it.
        /// </summary>
        public double? ProcessId
        {
            get { return GetProperty(ProcessIdProperty); }
            set { SetProperty(ProcessIdProperty, value); }
        }
    }
}
