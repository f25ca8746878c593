/*
 * Defines one detail row under a TraceMainData for one document entity type. It records a display
 * name, a sort order, a state and a finish flag, and is stored in DTRC_TRACE_MAIN_DTL.
 * TraceMainDtlController looks up a row by trace id and entity type before creating one, so each
 * message updates the existing row for that pair. The controller also sets IsFinish and
 * TraceMainDtlState together from the same message.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.TraceMainDtls
{
    /// <summary>
    /// 追溯明细：追溯主数据下每类单据的完成情况
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("追溯明细")]
    public class TraceMainDtl : DataEntity
    {
        /// <summary>
        /// 追溯主数据Id
        /// </summary>
        [Label("追溯主数据")]
        public static readonly Property<double> TraceMainDataIdProperty = P<TraceMainDtl>.Register(e => e.TraceMainDataId);
        /// <summary>
        /// This class has a TraceMainDataId property but declares no BillPrintableAttribute.
        /// TraceMainDataPrintController therefore leaves it out of archiving.
        /// </summary>
        public double TraceMainDataId
        {
            get { return this.GetProperty(TraceMainDataIdProperty); }
            set { this.SetProperty(TraceMainDataIdProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<TraceMainDtl>.Register(e => e.Name);
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 单据实体类型
        /// </summary>
        [Label("实体类型")]
        public static readonly Property<string> EntityTypeProperty = P<TraceMainDtl>.Register(e => e.EntityType);
        public string EntityType
        {
            get { return this.GetProperty(EntityTypeProperty); }
            set { this.SetProperty(EntityTypeProperty, value); }
        }

        /// <summary>
        /// 排序
        /// </summary>
        [Label("排序")]
        public static readonly Property<int> SortIndexProperty = P<TraceMainDtl>.Register(e => e.SortIndex);
        public int SortIndex
        {
            get { return this.GetProperty(SortIndexProperty); }
            set { this.SetProperty(SortIndexProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<TraceMainDtlState> TraceMainDtlStateProperty = P<TraceMainDtl>.Register(e => e.TraceMainDtlState);
        /// <summary>
        /// SyncTraceMainDtl keeps state and flag in step: Pass goes with IsFinish true and NotWorte
        /// with false. That method never sets NotCreated.
        /// </summary>
        public TraceMainDtlState TraceMainDtlState
        {
            get { return this.GetProperty(TraceMainDtlStateProperty); }
            set { this.SetProperty(TraceMainDtlStateProperty, value); }
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        [Label("是否完成")]
        public static readonly Property<bool> IsFinishProperty = P<TraceMainDtl>.Register(e => e.IsFinish);
        public bool IsFinish
        {
            get { return this.GetProperty(IsFinishProperty); }
            set { this.SetProperty(IsFinishProperty, value); }
        }
    }

    /// <summary>
    /// 追溯明细配置
    /// </summary>
    internal class TraceMainDtlConfig : EntityConfig<TraceMainDtl>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_TRACE_MAIN_DTL").MapAllProperties();
            // Only TraceMainDataId is indexed. A lookup by trace id plus EntityType uses this
            // index to narrow the rows before comparing the type string.
            Meta.Property(TraceMainDtl.TraceMainDataIdProperty).ColumnMeta.HasIndex();
        }
    }
}
