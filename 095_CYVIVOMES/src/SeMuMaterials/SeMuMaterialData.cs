/*
 * Declares a stored record holding an asset code and a log type, mapped to the
 * MACHINE_REAL_TIME_DATA table, and two plain classes for a response that carries a status flag, a
 * message and a list of tag ID/value pairs; nothing here converts the response into records.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Diagnostics;

namespace CYVIVO.MES.SeMuMaterials
{
    /// <summary>
    /// 设备启停记录 ，主表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("设备启停数据")]
    public class MachineRealTimelData : DataEntity
    {

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> AssectCodeProperty = P<MachineRealTimelData>.Register(e => e.AssectCode);
        /// <summary>
        /// There is no backing field: reads and writes go through the inherited
        /// GetProperty/SetProperty, keyed by the static AssectCodeProperty, so the registration
        /// lambda and this property must keep naming each other.
        /// </summary>
        public string AssectCode
        {
            get
            {
                return GetProperty(AssectCodeProperty);
            }
            set
            {
                SetProperty(AssectCodeProperty, value);
            }
        }
        /// <summary>
        /// 日志类型
        /// </summary>
        [Label("日志类型")]
        public static readonly Property<string> LogTypeProperty = P<MachineRealTimelData>.Register(e => e.LogType);
        public string LogType
        {
            get
            {
                return GetProperty(LogTypeProperty);
            }
            set
            {
                SetProperty(LogTypeProperty, value);
            }
        }

    }
    /// <summary>
    /// 添加关系
    /// </summary>
    class MachineRealTimelDataConfig : EntityConfig<MachineRealTimelData>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is chained onto the result of MapTable, so the table name is set on
            // the metadata before the property mapping call runs.
            this.Meta.MapTable("MACHINE_REAL_TIME_DATA").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 从台达PLC中获取数据后返回的响应对象
    /// </summary>
    public class MachineRealTimeResponse 
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// An unassigned auto-property of reference type is null, so callers must check TagList
        /// before iterating; each tag Value is a string and needs parsing before any numeric use.
        /// </summary>
        public List<TagListItem> TagList { get; set; }
    }

    /// <summary>
    /// 响应对象的列表
    /// </summary>
    public class TagListItem
    {
        public string TagID { get; set; }
        public string Value { get; set; }
    }
}
