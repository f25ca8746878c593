/*
 * Drives a workbench component with three bill actions for an incoming inspection bill and one
 * configuration button. When any property of the input object changes, the handler derives a bill
 * id from the bound task's Parameter and stores it in sourceBillId. That field is the only state
 * the click handlers share. Confirm-pass, reject and submit each reload the bill by that id and
 * check it. Each then passes the bill and the task to the business button controller, re-queries
 * five task counters into the output object and invokes the input's refresh callback.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Wpf.Common.Configs;
using CYVIVO.Wpf.Common.Diagram;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    /// <summary>
    /// 业务按钮
    /// </summary>
    [Category("高效作业")]
    public partial class BusinessButton : ComponentItem
    {
        /// <summary>
        /// Kept so the click handlers can read TaskInfo and RefreshTaskAction; its PropertyChanged
        /// event is what sets sourceBillId.
        /// </summary>
        private BusinessButtonInput input;
        /// <summary>
        /// Receives the five counters, written only after a successful confirm, reject or submit.
        /// </summary>
        private BusinessButtonOutput output;
        //来源单据
        private double sourceBillId;
        /// <summary>
        /// The PropertyChanged subscription is added right after the input is obtained, so every
        /// later change to the input re-derives sourceBillId.
        /// </summary>
        public BusinessButton()
        {
            InitializeComponent();
            UseProperty<BusinessButtonProperty>();
            input = UseInput<BusinessButtonInput>();
            input.PropertyChanged += Input_PropertyChanged;
            output = UseOutput<BusinessButtonOutput>();
        }

        /// <summary>
        /// Does not check e.PropertyName, so a change to RefreshTaskAction also re-derives the id
        /// from the current task.
        /// </summary>
        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var taskInput = sender as BusinessButtonInput;
            // When the task is cleared or switches to a non-inspection task, sourceBillId is reset
            // to 0. The buttons then do nothing.
            sourceBillId = 0;
            if (taskInput.TaskInfo == null)
                return;
            // Only tasks whose type name matches this exact string carry a bill id; any other type
            // leaves sourceBillId at 0.
            if (taskInput.TaskInfo.TaskType.Name != "检验任务")
                return;
            //检查单据参数
            var bo = taskInput.TaskInfo.Parameter;
            // A blank or whitespace Parameter on an inspection task is raised as a
            // ValidationException naming the task title, not silently ignored.
            if (bo.IsNullOrEmpty() || bo.IsNullOrWhiteSpace())
                throw new ValidationException("请检查工作任务：{0} 的参数".L10nFormat(taskInput.TaskInfo.Title));
            // The Parameter text becomes the bill id; a Parameter of "1052" yields 1052.
            var npi = bo.ConvertTo<double>();
            // A Parameter that converts to 0 leaves no bill selected. Zero is the "no bill" value
            // the button handlers check for.
            if (npi == 0)
                return;
            sourceBillId = npi;
        }

        /// <summary>
        /// Confirm-pass applies only to bills still in Waiting status; any other status throws
        /// before the controller is called, so nothing is written.
        /// </summary>
        private void confirmPass_Click(object sender, RoutedEventArgs e)
        {
            if (sourceBillId == 0)
                return;
            // The bill is fetched again on each click, so the status check sees the stored state
            // at click time.
            var bill = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillById(sourceBillId);
            if (bill is null)
                throw new ValidationException("未找到ID为{0}的检验单据".L10nFormat(sourceBillId));
            if (bill.InspectionStatus != CYVIVO.QMS.Common.InspectionStatus.Waiting)
            {
                throw new ValidationException("只有待检状态的单据才允许确认合格".L10N());
            }

            // The counter refresh below runs only if this call returns without throwing.
            AppRuntime.Service.Resolve<CYVIVO.QMS.WorkBench.Common.BusinessButtonController>().ConfirmPassUpdateInfo(bill, input.TaskInfo);

            //刷新组件信息
            int handledTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateHandledTask();
            int waitingTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateWaitingTask();
            int urgentTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateUrgentTasks();
            int overtimeTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateOvertimeTasks();
            int score = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdatePersonalCompositeScore();
            output.HandledTask = handledTask;
            output.WaitingTask = waitingTask;
            output.UrgentTask = urgentTask;
            output.OvertimeTask = overtimeTask;
            output.Score = score;
            // The refresh callback is optional; the null-conditional call skips it when the host
            // has supplied none.
            input.RefreshTaskAction?.Invoke();
        }

        /// <summary>
        /// Ignores sourceBillId: builds the IqcBill list UI only to reach its main view, finds the
        /// first ModuleConfigCommand among that view's commands and executes it.
        /// </summary>
        private void configButton_Click(object sender, RoutedEventArgs e)
        {
            var uiTemplate = new ListUITemplate<IqcBill>();
            var result = uiTemplate.CreateUI();
            var win = result.MainView;
            var module = win.Commands.Find(t => t is ModuleConfigCommand) as ModuleConfigCommand;
            module.TryExecute();
        }

        /// <summary>
        /// Same load, check and refresh sequence as confirm-pass, but calls RejectUpdateInfo; the
        /// Waiting-status precondition applies here too.
        /// </summary>
        private void rejectButton_Click(object sender, RoutedEventArgs e)
        {
            if (sourceBillId == 0)
                return;
            var bill = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillById(sourceBillId);
            if (bill is null)
                throw new ValidationException("未找到ID为{0}的检验单据".L10nFormat(sourceBillId));
            if (bill.InspectionStatus != CYVIVO.QMS.Common.InspectionStatus.Waiting)
            {
                throw new ValidationException("只有待检状态的单据才允许一键判退".L10N());
            }

            AppRuntime.Service.Resolve<CYVIVO.QMS.WorkBench.Common.BusinessButtonController>().RejectUpdateInfo(bill, input.TaskInfo);

            //刷新组件信息
            int handledTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateHandledTask();
            int waitingTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateWaitingTask();
            int urgentTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateUrgentTasks();
            int overtimeTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateOvertimeTasks();
            int score = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdatePersonalCompositeScore();
            output.HandledTask = handledTask;
            output.WaitingTask = waitingTask;
            output.UrgentTask = urgentTask;
            output.OvertimeTask = overtimeTask;
            output.Score = score;
            input.RefreshTaskAction?.Invoke();

        }

        /// <summary>
        /// Checks no status; its precondition is that every detail line has an InspectionResult.
        /// One null result among ten lines rejects the whole bill, while an empty DetailList passes
        /// because Any over no elements is false.
        /// </summary>
        private void submitButton_Click(object sender, RoutedEventArgs e)
        {
            if (sourceBillId == 0)
                return;
            var bill = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillById(sourceBillId);
            if (bill is null)
                throw new ValidationException("未找到ID为{0}的检验单据".L10nFormat(sourceBillId));
            if (bill.DetailList.Any(p => p.InspectionResult == null))
                throw new ValidationException("存在未检验的项目，不允许提交".L10N());

            AppRuntime.Service.Resolve<CYVIVO.QMS.WorkBench.Common.BusinessButtonController>().UpdateIqcBill(bill, input.TaskInfo);

            //刷新组件信息
            int handledTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateHandledTask();
            int waitingTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateWaitingTask();
            int urgentTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateUrgentTasks();
            int overtimeTask = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdateOvertimeTasks();
            int score = AppRuntime.Service.Resolve<CYVIVO.QMS.WorkbenchDatabase.TaskCountRecordController>().UpdatePersonalCompositeScore();
            output.HandledTask = handledTask;
            output.WaitingTask = waitingTask;
            output.UrgentTask = urgentTask;
            output.OvertimeTask = overtimeTask;
            output.Score = score;
            input.RefreshTaskAction?.Invoke();

            // Shown only after the update and the counter refresh have completed without an
            // exception.
            ClientRuntime.MessageService.ShowInstantMessage("提交成功".L10N(), "提交", MessageLevel.Success);
        }
    }

    /// <summary>
    /// Declares no members; the constructor registers it through UseProperty.
    /// </summary>
    public class BusinessButtonProperty : ComponentProperty<BusinessButton>
    { }

    /// <summary>
    /// The handler derives the bill id from TaskInfo; RefreshTaskAction is invoked after each
    /// confirm, reject or submit.
    /// </summary>
    public class BusinessButtonInput : ComponentInput<BusinessButton>
    {
        [DisplayName("任务信息")]
        public virtual WorkBenchCommon.Workbench.Tasks.TaskInfo TaskInfo { get; set; }

        [DisplayName("刷新任务信息")]
        public virtual Action RefreshTaskAction { get; set; }
    }

    /// <summary>
    /// These values are overwritten together after each confirm, reject or submit and are set
    /// nowhere else in this class.
    /// </summary>
    public class BusinessButtonOutput : ComponentOutput<BusinessButton>
    {
        /// <summary>
        /// 待处理任务
        /// </summary>
        [Description("待处理任务")]
        public virtual Int32 WaitingTask { get; set; }


        /// <summary>
        /// 已处理任务
        /// </summary>
        [Description("本月已处理任务")]
        public virtual Int32 HandledTask { get; set; }

        /// <summary>
        /// 紧急任务
        /// </summary>
        [Description("紧急任务")]
        public virtual Int32 UrgentTask { get; set; }

        /// <summary>
        /// 超时任务
        /// </summary>
        [Description("超时待处理任务")]
        public virtual Int32 OvertimeTask { get; set; }

        /// <summary>
        /// 个人月度评分
        /// </summary>
        [Description("个人月度评分")]
        public virtual Int32 Score { get; set; }

    }
}
