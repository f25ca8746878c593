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
    /// 本月超时未处理任务统计图标，包括：个人本月超时未处理任务统计。
    /// Component that represents OvertimeTasks, Including: the personal Overtime tasks.
    /// </summary>
    [Category("高效作业")]
    public partial class OvertimeTasksMark : ComponentItem
    {
        /// <summary>
        /// OvertimeTasks，Including TaskItem
        /// </summary>
        OvertimeTasksMarkInput input;

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var _sender = sender as OvertimeTasksMarkInput;
            // Whichever input property changed, the label shows OvertimeTask; unlike Refresh,
            // negative values are shown unclamped.
            lbScore.Content = _sender.OvertimeTask;
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        public OvertimeTasksMark()
        {
            // Initialise the XAML first so lbScore exists before any input change can reach the
            // handler.
            InitializeComponent();

            input = UseInput<OvertimeTasksMarkInput>();
            input.PropertyChanged += Input_PropertyChanged;
        }

        /// <summary>
        /// 本月超时任务统计.
        /// </summary>
        protected override void OnRun()
        {
            // Recalculate the overtime count before reading it, otherwise Refresh would show the
            // previous figure.
            AppRuntime.Service.Resolve<TaskCountRecordController>().UpdateOvertimeTasks();
            Refresh();
        }

        /// <summary>
        /// 刷新控件数据.
        /// </summary>
        public override void Refresh()
        {
            int _num = AppRuntime.Service.Resolve<TaskCountRecordController>().GetOvertimeTasks();
            // Negative results display as zero, for example -1 becomes 0.
            if (_num <= 0) _num = 0;

            lbScore.Content = _num;
        }
    }

    /// <summary>
    /// 本月超时未处理任务属性，包括
    /// The property of OvertimeTasks, Including:
    /// </summary>
    public class OvertimeProperty : ComponentProperty<OvertimeTasksMark>
    {
        /// <summary>
        /// 名称。
        /// </summary>
        [Category("仪表设置")]
        [DisplayName("标题")]
        [Description("标题")]
        public string Title
        {
            // Title is stored in the label itself; the getter converts its Content to a string.
            get => Convert.ToString(Item.lbTitle.Content); set { Item.lbTitle.Content = value; }
        }
    }

    /// <summary>
    /// 本月超时未处理任务统计输入，包括：本月超时未处理任务统计项，包括
    /// Statistic Input of Components - OvertimeTasks Input, Including: the statistic item of  OvertimeTasks, Including
    /// </summary>
    public class OvertimeTasksMarkInput : ComponentInput<OvertimeTasksMark>
    {
        /// <summary>
        /// 本月超时未处理任务项 - OvertimeTasks Status，Including: OvertimeTasks or not.
        /// </summary>
        [Description("超时待处理任务")]
        public virtual int OvertimeTask { get; set; }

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
        /// 紧急任务 - UrgentTasks Status.
        /// </summary>
        [Description("紧急任务")]
        public virtual int UrgentTask { get; set; }

        /// <summary>
        /// 个人月度评分 - Score Status.
        /// </summary>
        [Description("个人月度评分")]
        public virtual int Score { get; set; }
    }
}
