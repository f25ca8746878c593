/*
 * Models one process placed in a routing version, with its position index, and exposes the process
 * code and name as read-only view properties. The version link is a normal reference on a root
 * entity, not a parent link, so the row is not declared as the version's child. The mapping sends
 * all registered properties to TECH_ROUTING_PROCESS.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.Tech.Routings
{
    /// <summary>
    /// 工艺路线版本的工序（按序号排列）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工艺路线工序")]
    public class RoutingProcess : DataEntity
    {
        [Label("工艺路线版本")]
        public static readonly IRefIdProperty VersionIdProperty = P<RoutingProcess>.RegisterRefId(e => e.VersionId, ReferenceType.Normal);
        /// <summary>
        /// Ids are doubles across this model; the getter casts the stored reference id to a
        /// non-nullable double.
        /// </summary>
        public double VersionId
        {
            get { return (double)GetRefId(VersionIdProperty); }
            set { SetRefId(VersionIdProperty, value); }
        }
        public static readonly RefEntityProperty<RoutingVersion> VersionProperty = P<RoutingProcess>.RegisterRef(e => e.Version, VersionIdProperty);
        public RoutingVersion Version
        {
            get { return GetRefEntity(VersionProperty); }
            set { SetRefEntity(VersionProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<RoutingProcess>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<RoutingProcess>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Ordering key within a version; nothing here checks that indexes are unique or
        /// contiguous.
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> IndexProperty = P<RoutingProcess>.Register(e => e.Index);
        public int Index
        {
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// RegisterView reads through the Process reference, so this value follows the process
        /// record and has no setter.
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty = P<RoutingProcess>.RegisterView(e => e.ProcessCode, p => p.Process.Code);
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
        }

        /// <summary>
        /// Same view pattern as ProcessCode, taken from Process.Name.
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<RoutingProcess>.RegisterView(e => e.ProcessName, p => p.Process.Name);
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }
    }

    internal class RoutingProcessConfig : EntityConfig<RoutingProcess>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_ROUTING_PROCESS").MapAllProperties();
        }
    }
}
