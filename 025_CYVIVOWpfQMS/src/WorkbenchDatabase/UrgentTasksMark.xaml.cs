using CYVIVO.ComponentModel;
using CYVIVO.Wpf.Common.Diagram;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using CYVIVO.QMS.WorkbenchDatabase;

namespace CYVIVO.Wpf.QMS.WorkbenchDatabase
{
    /// <summary>
    /// 本月紧急任务统计图标，包括：个人本月紧急任务统计。
    /// Component that represents UrgentTasks, Including: the personal urgent tasks.
    /// </summary>
    [Category("高效作业")]
    public partial class UrgentTasksMark : ComponentItem
    {
        /// <summary>
        /// UrgentTasks，Including TaskItem
        /// </summary>
        UrgentTasksMarkInput input;

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var _sender = sender as UrgentTasksMarkInput;
            // Any property change shows UrgentTask, unclamped, whichever field raised the event.
            lbScore.Content = _sender.UrgentTask;
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        public UrgentTasksMark()
        {
            // Labels must exist before the handler is attached, because it writes lbScore.
            InitializeComponent();

            input = UseInput<UrgentTasksMarkInput>();
            input.PropertyChanged += Input_PropertyChanged;
        }

        /// <summary>
        /// 本月紧急任务统计.
        /// </summary>
        protected override void OnRun()
        {
            // Recalculate first so the following Refresh shows the new urgent count.
            AppRuntime.Service.Resolve<TaskCountRecordController>().UpdateUrgentTasks();
            Refresh();
        }

        /// <summary>
        /// 刷新控件数据.
        /// </summary>
        public override void Refresh()
        {
            int _num = AppRuntime.Service.Resolve<TaskCountRecordController>().GetUrgentTasks();

            // A negative count displays as zero, for example -2 shows 0.
            if (_num <= 0) _num = 0;

            lbScore.Content = _num;
        }
    }

    /// <summary>
    /// 本月紧急任务属性，包括
    /// The property of UrgentTasks, Including:
    /// </summary>
    public class UrgentTasksProperty : ComponentProperty<UrgentTasksMark>
    {
        /// <summary>
        /// 名称。
        /// </summary>
        [Category("仪表设置")]
        [DisplayName("标题")]
        [Description("标题")]
        public string Title
        {
            // The title lives in the label; the getter converts its Content to a string.
            get => Convert.ToString(Item.lbTitle.Content); set { Item.lbTitle.Content = value; }
        }
    }

    /// <summary>
    /// 本月紧急任务统计输入，包括：本月紧急任务统计项，包括
    /// Statistic Input of Components - UrgentTasks Input, Including: the statistic item of  UrgentTasks, Including
    /// </summary>
    public class UrgentTasksMarkInput : ComponentInput<UrgentTasksMark>
    {
        /// <summary>
        /// 本月紧急任务项 - UrgentTasks Status，Including: UrgentTasks or not.
        /// </summary>
        [Description("紧急任务")]
        public virtual int UrgentTask { get; set; }

        /// <summary>
        /// 本月待处理任务 - WaitingTasks Status，Including: WaitingTasks  or not.
        /// </summary>
        [Description("待处理任务")]
        public virtual int WaitingTask { get; set; }

        /// <summary>
        /// 本月已处理任务 - HandledTasks Status.
        /// </summary>
        [Description("本月已处理任务")]
        public virtual int HandledTask { get; set; }

        /// <summary>
        /// 超时待处理任务 - OvertimeTasks Status.
        /// </summary>
        [Description("超时待处理任务")]
        public virtual int OvertimeTask { get; set; }

        /// <summary>
        /// 个人月度评分 - Score Status.
        /// </summary>
        [Description("个人月度评分")]
        public virtual int Score { get; set; }
    }
}
