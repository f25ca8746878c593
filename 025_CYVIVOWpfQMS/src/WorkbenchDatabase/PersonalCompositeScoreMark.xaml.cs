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
    /// 个人月度综合评分图标，包括：个人月度综合评分统计。
    /// Component that represents PersonalCompositeScore, Including: the personal PersonalCompositeScore.
    /// </summary>
    [Category("高效作业")]
    public partial class PersonalCompositeScoreMark : ComponentItem
    {
        /// <summary>
        /// PersonalCompositeScore，Including TaskItem
        /// </summary>
        PersonalCompositeScoreInput input;

        /// <summary>
        /// Ctor.
        /// </summary>
        public PersonalCompositeScoreMark()
        {
            // Must precede the subscription below, because the handler writes to lbScore.
            InitializeComponent();

            input = UseInput<PersonalCompositeScoreInput>();
            input.PropertyChanged += Input_PropertyChanged;
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var _sender = sender as PersonalCompositeScoreInput;
            // Every input property change shows Score, regardless of which field changed, with no
            // lower clamp.
            lbScore.Content = _sender.Score;
        }

        /// <summary>
        /// 运算.
        /// </summary>
        protected override void OnRun()
        {
            // The score is recalculated first so that Refresh reads the updated value.
            AppRuntime.Service.Resolve<TaskCountRecordController>().UpdatePersonalCompositeScore();

            Refresh();
        }

        /// <summary>
        /// 刷新控件数据.
        /// </summary>
        public override void Refresh()
        {
            // The read uses GetPersonalColligationScore while the update uses
            // UpdatePersonalCompositeScore; both names are kept as the controller defines them.
            int _num = AppRuntime.Service.Resolve<TaskCountRecordController>().GetPersonalColligationScore();

            // Scores below zero display as zero; a returned -5 shows 0.
            if (_num <= 0) _num = 0;

            lbScore.Content = _num;
        }
    }

    /// <summary>
    /// 个人月度综合评分属性，包括
    /// The property of PersonalCompositeScore, Including:
    /// </summary>
    public class PersonalCompositeProperty : ComponentProperty<PersonalCompositeScoreMark>
    {
        /// <summary>
        /// 名称。
        /// </summary>
        [Category("仪表设置")]
        [DisplayName("标题")]
        [Description("标题")]
        public string Title
        {
            // The title is held in the label's Content; the getter converts it to a string.
            get => Convert.ToString(Item.lbTitle.Content); set { Item.lbTitle.Content = value; }
        }
    }

    /// <summary>
    /// 个人月度综合评分统计输入，包括：个人月度综合评分统计项，包括
    /// Statistic Input of Components - PersonalCompositeScore Input, Including: the statistic item of  PersonalCompositeScore, Including
    /// </summary>
    public class PersonalCompositeScoreInput : ComponentInput<PersonalCompositeScoreMark>
    {
        /// <summary>
        /// 综合评分 - Score Status.
        /// </summary>
        [Description("个人月度评分")]
        public virtual int Score { get; set; }
        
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
    }
}
