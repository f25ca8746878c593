using CYVIVO.ComponentModel;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using System;
using System.ComponentModel;
using System.Windows.Controls;

using CYVIVO.QMS.WorkbenchDatabase;

namespace CYVIVO.Wpf.QMS.WorkbenchDatabase
{
    /// <summary>
    /// 本月待处理任务统计图标，包括：个人本月待处理任务统计。
    /// Component that represents WaitingTasks, Including: the personal waiting tasks.
    /// </summary>
    [Category("高效作业")]
    public partial class WaitingTasksMark : ComponentItem
    {
        /// <summary>
        /// WaitingTasks，Including TaskItem
        /// </summary>
        WaitingTasksMarkInput input;

        /// <summary>
        /// Ctor.
        /// </summary>
        public WaitingTasksMark()
        {
            // Create the labels before subscribing, since the handler writes lbScore.
            InitializeComponent();

            input = UseInput<WaitingTasksMarkInput>();
            input.PropertyChanged += Input_PropertyChanged;
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var _sender = sender as WaitingTasksMarkInput;
            // Every input change shows WaitingTask, unclamped, regardless of which property
            // changed.
            lbScore.Content = _sender.WaitingTask;
        }


        /// <summary>
        /// 本月待处理任务统计.
        /// </summary>
        protected override void OnRun()
        {
            // Update runs before Refresh so the displayed figure is the freshly computed one.
            AppRuntime.Service.Resolve<TaskCountRecordController>().UpdateWaitingTask();
            Refresh();
        }

        /// <summary>
        /// 刷新控件数据.
        /// </summary>
        public override void Refresh()
        {
            int _num = AppRuntime.Service.Resolve<TaskCountRecordController>().GetWaitingTasks();

            // Negative counts display as zero; -4 shows 0.
            if (_num <= 0) _num = 0;

            lbScore.Content = _num;
        }
    }

    /// <summary>
    /// 本月待处理属性，包括：
    /// The property of WaitingTasks, Including:
    /// </summary>
    public class WaitingTasksProperty : ComponentProperty<WaitingTasksMark>
    {
        /// <summary>
        /// 名称。
        /// </summary>
        [Category("仪表设置")]
        [DisplayName("标题")]
        [Description("标题")]
        public string Title
        {
            // The title is kept in the label; reading converts its Content to a string.
            get => Convert.ToString(Item.lbTitle.Content); set { Item.lbTitle.Content = value; }
        }
    }

    /// <summary>
    /// 本月待处理任务统计输入，包括：本月待处理任务统计项，包括：
    /// Statistic Input of Components - WaitingTasks Input, Including: the statistic item of  WaitingTasks, Including:
    /// </summary>
    public class WaitingTasksMarkInput : ComponentInput<WaitingTasksMark>
    {
        /// <summary>
        /// 待处理任务 - WaitingTasks Status.
        /// </summary>
        [Description("待处理任务")]
        public virtual int WaitingTask { get; set; }

        /// <summary>
        /// 本月已处理任务 - HandledTasks Status.
        /// </summary>
        [Description("本月已处理任务")]
        public virtual int HandledTask { get; set; }

        /// <summary>
        /// 紧急任务 - UrgentTasks Status.
        /// </summary>
        [Description("紧急任务")]
        public virtual int UrgentTask { get; set; }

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
