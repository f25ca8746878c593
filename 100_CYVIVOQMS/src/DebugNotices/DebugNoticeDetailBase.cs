/*
 * Child entity base for debug notice processing records. Each value is exposed through a static
 * property descriptor registered with P<DebugNoticeDetailBase>. The instance accessors read and
 * write through GetProperty and SetProperty with that descriptor. The record holds the current
 * node, an optional next node, the handler and handling time, and an optional verification result.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.QMS.DebugNotices
{
    [Serializable]
    [ChildEntityAttribute]
    [LabelAttribute("异常调试通知单基类")]
    public class DebugNoticeDetailBase : DataEntity
    {
        [LabelAttribute("处理节点")]
        public static readonly Property<InspectionStatusEnum> NodeProperty = P<DebugNoticeDetailBase>.Register(e => e.Node);
        /// <summary>
        /// Non-nullable, so every record has a node; NextNode below is nullable and may be empty.
        /// </summary>
        public InspectionStatusEnum Node
        {
            get { return GetProperty(NodeProperty); }
            set { SetProperty(NodeProperty, value); }
        }

        [LabelAttribute("下个节点")]
        public static readonly Property<InspectionStatusEnum?> NextNodeProperty = P<DebugNoticeDetailBase>.Register(e => e.NextNode);
        public InspectionStatusEnum? NextNode
        {
            get { return GetProperty(NextNodeProperty); }
            set { SetProperty(NextNodeProperty, value); }
        }

        [LabelAttribute("处理人")]
        public static readonly IRefIdProperty ProcessByIdProperty = P<DebugNoticeDetailBase>.RegisterRefId(e => e.ProcessById);
        public double? ProcessById { get { return GetRefNullableId(ProcessByIdProperty); } set { SetRefNullableId(ProcessByIdProperty, value); } }
        [LabelAttribute("处理人")]
        public static readonly RefEntityProperty<Employee> ProcessByProperty = P<DebugNoticeDetailBase>.RegisterRef(e => e.ProcessBy, ProcessByIdProperty);
        public Employee ProcessBy
        {
            get { return GetRefEntity(ProcessByProperty); }
            set { SetRefEntity(ProcessByProperty, value); }
        }

        [LabelAttribute("处理时间")]
        public static readonly Property<DateTime?> ProcessDateProperty = P<DebugNoticeDetailBase>.Register(e => e.ProcessDate);
        public DateTime? ProcessDate
        {
            get { return GetProperty(ProcessDateProperty); }
            set { SetProperty(ProcessDateProperty, value); }
        }


        [LabelAttribute("验证结果")]
        public static readonly Property<InspectionResult?> EffectResultProperty = P<DebugNoticeDetailBase>.Register(e => e.EffectResult);
        public InspectionResult? EffectResult
        {
            get { return GetProperty(EffectResultProperty); }
            set { SetProperty(EffectResultProperty, value); }
        }
    }
}
