/*
 * Defines the root record of one trace flow: its trace code, a JSON context string, the flow
 * instance and flow type, a correlation id, and the work order it concerns, mapped onto
 * DTRC_TRACE_MAIN_DATA. TraceMainDataController parses Context into a dictionary.
 * TraceMainDataPrintController uses No as the archive folder name, falling back to the entity Id
 * when No is empty. Entity types that carry a TraceMainDataId property point back to this record
 * and are the candidates for archiving.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.TraceMainDatas
{
    /// <summary>
    /// 追溯主数据：一次追溯流程（如一张工单的追溯）的主记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("追溯主数据")]
    public class TraceMainData : DataEntity
    {
        /// <summary>
        /// 追溯编码
        /// </summary>
        [Label("追溯编码")]
        public static readonly Property<string> NoProperty = P<TraceMainData>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 流程上下文（JSON）
        /// </summary>
        [Label("上下文")]
        public static readonly Property<string> ContextProperty = P<TraceMainData>.Register(e => e.Context);
        /// <summary>
        /// Context is stored as raw text. GetTraceMainDataContext deserializes it into a
        /// string-keyed dictionary, so it has to hold a JSON object; a JSON array or a bare number
        /// makes that call throw.
        /// </summary>
        public string Context
        {
            get { return this.GetProperty(ContextProperty); }
            set { this.SetProperty(ContextProperty, value); }
        }

        /// <summary>
        /// 流程实例Id
        /// </summary>
        [Label("流程实例")]
        public static readonly Property<double?> FlowInstanceIdProperty = P<TraceMainData>.Register(e => e.FlowInstanceId);
        public double? FlowInstanceId
        {
            get { return this.GetProperty(FlowInstanceIdProperty); }
            set { this.SetProperty(FlowInstanceIdProperty, value); }
        }

        /// <summary>
        /// 流程类型（流程分类名）
        /// </summary>
        [Label("流程类型")]
        public static readonly Property<string> WorkFlowTypeProperty = P<TraceMainData>.Register(e => e.WorkFlowType);
        public string WorkFlowType
        {
            get { return this.GetProperty(WorkFlowTypeProperty); }
            set { this.SetProperty(WorkFlowTypeProperty, value); }
        }

        /// <summary>
        /// 关联Id（如工单Id）
        /// </summary>
        [Label("关联Id")]
        public static readonly Property<string> CorrelationIdProperty = P<TraceMainData>.Register(e => e.CorrelationId);
        /// <summary>
        /// CorrelationId is free text and is indexed. WorkOrderId is a nullable number with no
        /// index, so lookups by the related business id go through CorrelationId.
        /// </summary>
        public string CorrelationId
        {
            get { return this.GetProperty(CorrelationIdProperty); }
            set { this.SetProperty(CorrelationIdProperty, value); }
        }

        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单Id")]
        public static readonly Property<double?> WorkOrderIdProperty = P<TraceMainData>.Register(e => e.WorkOrderId);
        public double? WorkOrderId
        {
            get { return this.GetProperty(WorkOrderIdProperty); }
            set { this.SetProperty(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<TraceMainData>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return this.GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }
    }

    /// <summary>
    /// 追溯主数据配置
    /// </summary>
    internal class TraceMainDataConfig : EntityConfig<TraceMainData>
    {
        protected override void ConfigMeta()
        {
            // These indexes serve lookups of a trace record by its correlated business id or by
            // its flow instance id.
            Meta.MapTable("DTRC_TRACE_MAIN_DATA").MapAllProperties();
            Meta.Property(TraceMainData.CorrelationIdProperty).ColumnMeta.HasIndex();
            Meta.Property(TraceMainData.FlowInstanceIdProperty).ColumnMeta.HasIndex();
        }
    }
}
