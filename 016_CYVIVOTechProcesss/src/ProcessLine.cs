/*
 * Declares a child entity that links a process to a production line, held as a WipResource, with a
 * read-only line name and code taken from that resource. Its config maps the entity to
 * ZENNOTIA_PROCESS_LINE and indexes the line id column. Ids and entities are set through paired
 * registrations, so LineId and Line, or ProcessId and Process, each refer to one stored reference.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序与产线记录
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工序与产线")]
    public class ProcessLine : DataEntity
    {
        #region 属性
        /// <summary>
        /// 产线Id
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty LineIdProperty = P<ProcessLine>.RegisterRefId<double>(e => e.LineId, ReferenceType.Normal);
        /// <summary>
        /// Bound to LineIdProperty; the view properties LineName and LineCode read through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> LineProperty = P<ProcessLine>.RegisterRef<WipResource>(e => e.Line, LineIdProperty);
        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessLine>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Association);
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessLine>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 产线名称
        /// </summary>
        [Label("产线名称")]
        public static readonly Property<string> LineNameProperty = P<ProcessLine>.RegisterView<string>(e => e.LineName, p => p.Line.Name);
        /// <summary>
        /// 产线Code
        /// </summary>
        [Label("产线编码")]
        public static readonly Property<string> LineCodeProperty = P<ProcessLine>.RegisterView<string>(e => e.LineCode, p => p.Line.Code);
        #endregion

        /// <summary>
        /// 产线Id
        /// </summary>
        public double LineId
        {
            get { return (double)GetRefId(LineIdProperty); }
            set { this.SetRefId(LineIdProperty, value); }
        }
        /// <summary>
        /// 产线
        /// </summary>
        public WipResource Line
        {
            get { return this.GetRefEntity(LineProperty); }
            set { this.SetRefEntity(LineProperty, value); }
        }
        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// Getter only: the value comes from the view registration p.Line.Name, so it follows the
        /// referenced line and cannot be assigned here.
        /// </summary>
        public string LineName
        {
            get { return GetProperty(LineNameProperty); }
        }
        /// <summary>
        /// Like LineName, a read-only projection, here of p.Line.Code.
        /// </summary>
        public string LineCode
        {
            get { return GetProperty(LineCodeProperty); }
        }
    }

    internal class ProcessLineConfig : EntityConfig<ProcessLine>
    {
        /// <summary>
        /// 在该方法中配置实体元数据（仅运行一次）
        /// </summary>
        protected override void ConfigMeta()
        {
            // The chain after MapAllProperties narrows to the LineId column, so only that column
            // gets an index.
            this.Meta.MapTable("ZENNOTIA_PROCESS_LINE").MapAllProperties()
                .Property(ProcessLine.LineIdProperty).ColumnMeta.HasIndex();
            // Called on Meta again instead of chained, because the preceding chain ends at the
            // column metadata of LineId rather than at the entity.
            this.Meta.EnablePhantoms();
        }
    }
}
