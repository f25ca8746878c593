using CYVIVO.ComponentModel;
using CYVIVO.IQC.IqcBills;
using CYVIVO.QMS.WorkbenchDatabase;
using CYVIVO.Wpf.Common.Diagram;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.QMS.WorkbenchDatabase
{
    /// <summary>
    /// 本月已处理任务统计图标，包括：个人本月已处理任务统计。
    /// Component that represents AcumulativeHandledTasks, Including: the personal acumulative handled tasks.
    /// </summary>
    [Category("高效作业")]
    public partial class AcumulativeHandledTasksMark : ComponentItem
    {
        /// <summary>
        /// AcumulativeHandledTasks，Including TaskItem
        /// </summary>
        AcumulativeHanledTasksInput input;

        /// <summary>
        /// Ctor.
        /// </summary>
        public AcumulativeHandledTasksMark()
        {
            // Must run before the input handler is attached, since the handler writes to lbScore,
            // which exists only after InitializeComponent.
            InitializeComponent();

            // The input object comes from UseInput; its property changes are the only path by
            // which an external signal updates the tile.
            input = UseInput<AcumulativeHanledTasksInput>();
            input.PropertyChanged += Input_PropertyChanged;
        }

        /// <summary>
        /// 工作台输入属性变化事件。
        /// </summary>
        /// <param name="sender">工作台输入信号。</param>
        /// <param name="e">事件参数。</param>
        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var _sender = sender as AcumulativeHanledTasksInput;
            // Any property change on the input shows HandledTask, even when a different field
            // raised the event, and no clamp to zero is applied here.
            lbScore.Content = _sender.HandledTask;
        }
        /// <summary>
        /// 任务运行操作
        /// </summary>
        protected override void OnRun()
        {
            // Update comes before Refresh so the figure read back reflects the count just
            // recalculated.
            AppRuntime.Service.Resolve<TaskCountRecordController>().UpdateHandledTask();

            Refresh();
        }

        /// <summary>
        /// 刷新控件数据.
        /// </summary>
        public override void Refresh()
        {
            // The controller is resolved on every refresh rather than cached, so a replaced
            // service registration is picked up.
            int _num = AppRuntime.Service.Resolve<TaskCountRecordController>().GetAcumulativeHandledTasks();

            // Negative counts are shown as zero; for example a returned -3 displays 0.
            if (_num <= 0) _num = 0;

            lbScore.Content = _num;
        }
    }

    /// <summary>
    /// 本月已处理的属性，包括：
    /// The property of AcumulativeHandledTasksMark, Including:
    /// </summary>
    public class AcumulativeHandledProperty : ComponentProperty<AcumulativeHandledTasksMark>
    {
        /// <summary>
        /// 名称。
        /// </summary>
        [Category("仪表设置")]
        [DisplayName("标题")]
        [Description("标题")]
        public string Title
        {
            // The title lives only in the label's Content, so reading it back converts whatever
            // the label holds to a string.
            get => Convert.ToString(Item.lbTitle.Content); set { Item.lbTitle.Content = value; }
        }
    }

    /// <summary>
    /// 本月已处理任务统计输入，包括：本月已处理任务统计项，包括：
    /// Statistic Input of Components - AcumulativeHandledTasks Input, Including: the statistic item of  AcumulativeHandledTasks, Including:
    /// </summary>
    public class AcumulativeHanledTasksInput : ComponentInput<AcumulativeHandledTasksMark>
    {
        /// <summary>
        /// 本月已处理任务 - HandledTasks Status.
        /// </summary>
        [Description("本月已处理任务")]
        public virtual int HandledTask { get; set; }

        /// <summary>
        /// 待处理任务 - WaitingTasks Status.
        /// </summary>
        [Description("待处理任务")]
        public virtual int WaitingTask { get; set; }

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
