/*
 * Carries one row of a workflow's processing timeline for display. A row is either a completed
 * step copied from a stored processing record or a still-open task, and IsDone tells the two
 * apart. The processing-record controller fills these rows, and the class has no table mapping of
 * its own.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
	[Serializable]
    [RootEntity]
	[Label("工作流程节点ViewModel")]
	public class FlowProcessActivityViewModel : ViewModel
    {
        #region Properties

        /// <summary>
        /// Every property below follows the same pattern: a static Property registered through
        /// P&lt;&gt; and a wrapper that reads and writes it through GetProperty and SetProperty.
        /// </summary>
        [Label("节点名称")]
        public static readonly Property<string> ActivityNameProperty = P<FlowProcessActivityViewModel>.Register(e => e.ActivityName);
        public string ActivityName
        {
            get { return GetProperty(ActivityNameProperty); }
            set { SetProperty(ActivityNameProperty, value); }
        }

        [Label("节点ID")]
        public static readonly Property<string> ActivityIdProperty = P<FlowProcessActivityViewModel>.Register(e => e.ActivityId);
        public string ActivityId
        {
            get { return GetProperty(ActivityIdProperty); }
            set { SetProperty(ActivityIdProperty, value); }
        }

        [Label("处理信息")]
        public static readonly Property<string> MessageProperty = P<FlowProcessActivityViewModel>.Register(e => e.Message);
        public string Message
        {
            get { return GetProperty(MessageProperty); }
            set { SetProperty(MessageProperty, value); }
        }

        [Label("处理人")]
        public static readonly Property<string> ProcessorsProperty = P<FlowProcessActivityViewModel>.Register(e => e.Processors);
        public string Processors
        {
            get { return GetProperty(ProcessorsProperty); }
            set { SetProperty(ProcessorsProperty, value); }
        }

        [Label("时间")]
        public static readonly Property<DateTime?> CreateDateProperty = P<FlowProcessActivityViewModel>.Register(e => e.CreateDate);
        public DateTime? CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        [Label("已处理")]
        public static readonly Property<bool?> IsDoneProperty = P<FlowProcessActivityViewModel>.Register(e => e.IsDone);
        public bool? IsDone
        {
            get { return GetProperty(IsDoneProperty); }
            set { SetProperty(IsDoneProperty, value); }
        }

        [Label("节点名称")]
        public static readonly Property<double?> FlowProcessRecordIdProperty = P<FlowProcessActivityViewModel>.Register(e => e.FlowProcessRecordId);
        public double? FlowProcessRecordId
        {
            get { return GetProperty(FlowProcessRecordIdProperty); }
            set { SetProperty(FlowProcessRecordIdProperty, value); }
        }

        #endregion
    }
}
