/*
 * Shows a supplier score on a workbench tile, driven by changes to the bound input rather than by
 * Run. When the input changes and holds a task whose type name matches a fixed literal, the task's
 * Parameter is converted to a bill id and the bill is fetched. The bill's supplier id is then
 * passed to LoadData on the UI thread. LoadData fetches the score, clamps negatives to zero and
 * picks an arrow by parity. Refresh has an empty body, so OnRun does not change what is shown.
 */
using CYVIVO.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.IqcBills;
using CYVIVO.QMS.WorkbenchDatabase;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.QMS.WorkbenchDatabase
{
    /// <summary>
    /// 供应商评分图标，包括：
    /// Component that represents SupplierRanking, Including:
    /// </summary>
    [Category("高效作业")]
    public partial class SupplierRankingMark : ComponentItem
    {
        /// <summary>
        /// SupplierRanking，Including TaskItem
        /// </summary>
        SupplierRankingInput input;

        /// <summary>
        /// Ctor.
        /// </summary>
        public SupplierRankingMark()
        {
            InitializeComponent();

            input = UseInput<SupplierRankingInput>();
            // This subscription is the only trigger that updates the score display.
            input.PropertyChanged += Input_PropertyChanged;
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var _sender = sender as SupplierRankingInput;

            if (_sender.TaskInfo == null) return;
            // Tasks with any other type name leave the display unchanged.
            if (_sender.TaskInfo.TaskType.Name != "检验任务") return;

            string strS = _sender.TaskInfo.Parameter;
            // An empty or blank parameter raises a ValidationException that names the task title.
            if (strS.IsNullOrEmpty() || strS.IsNullOrWhiteSpace()) throw new ValidationException("请检查工作任务：{0} 的参数".L10nFormat(_sender.TaskInfo.Title));

            double _value = strS.ConvertTo<double>();
            // A parameter that converts to zero is skipped and nothing is loaded.
            if (_value == 0) return;

            var iqcBillController = AppRuntime.Service.Resolve<IqcBillController>();
            IqcBill iqcBill = iqcBillController.GetIqcBillById(_value);

            //需要在UI线程运行的Action
            Dispatcher.BeginInvoke(new Action(() => {
                // The lookups above run on the caller's thread; BeginInvoke queues only the label
                // update on the UI thread, asynchronously.
                LoadData(iqcBill.SupplierId);
            }));
        }

        // 加载数据进入页面
        private void LoadData(double _supplierId)
        {
            int _num = AppRuntime.Service.Resolve<SupplierRankingController>().GetSupplierRankingMark(_supplierId);

            // Negative results from the controller are shown as 0.
            if (_num <= 0) _num = 0;

            // The arrow follows parity: 86 shows ↑ and 87 shows ↓, while 0, including a clamped
            // negative, shows ↑.
            if (_num % 2 == 0)
            {
                lbComparr.Content = "↑";
            }
            else
            {
                lbComparr.Content = "↓";
            }
            lbScore.Content = _num;
        }

        /// <summary>
        /// 任务运行操作
        /// </summary>
        protected override void OnRun()
        {
            // Refresh has an empty body, so running leaves the score as LoadData last set it.
            Refresh();
        }

        /// <summary>
        /// 刷新控件数据.
        /// </summary>
        public override void Refresh()
        {
        }
    }

    /// <summary>
    /// 供应商评分属性，包括：
    /// The property of SupplierRanking, Including:
    /// </summary>
    public class SupplierRankingProperty : ComponentProperty<SupplierRankingMark>
    {
        /// <summary>
        /// 名称。
        /// </summary>
        [Category("仪表设置")]
        [DisplayName("标题")]
        [Description("标题")]
        public string Title
        {
            get => Convert.ToString(Item.lbTitle.Content); set { Item.lbTitle.Content = value; }
        }
    }

    /// <summary>
    /// 供应商评分输入，包括：
    /// Statistic Input of Components - SupplierRanking Input, Including: the statistic item of  SupplierRanking, Including:
    /// </summary>
    public class SupplierRankingInput : ComponentInput<SupplierRankingMark>
    {
        /// <summary>
        /// 任务信息 - TaskInfo.
        /// </summary>
        [Description("任务信息")]
        public virtual TaskInfo TaskInfo { get; set; }
    }
}
