/*
 * Shows past incoming-inspection failures for the material and supplier of the IQC bill linked to
 * a task. When the component input changes, the handler checks that the task is an inspection task
 * and reads its parameter as a bill id. It then loads the bill and queues LoadData on the UI
 * dispatcher. LoadData queries historical records, looks up the supplier and item names for each
 * record, and fills ContentList, which becomes the list box's source. An empty or null result
 * clears the list box source.
 */
using DevExpress.Xpf.Core;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.IQC.IqcBills;
using CYVIVO.ObjectModel;
using CYVIVO.PDCA.HistoricalInfo;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.Wpf.QMS.WorkBench.HistoricalInfo
{
    /// <summary>
    /// 来料历史讯息公布栏元件
    /// </summary>
    [Category("高效作业")]
    public partial class IncomingHisInfoBoard : ComponentItem
    {
        #region Field

        /// <summary>
        /// Input created by UseInput; its PropertyChanged event drives every reload of the board.
        /// </summary>
        private IncomingHisInfoInput input;

        /// <summary>
        /// 公告栏项目内容
        /// </summary>
        public class SubjectAndContent : ObservableObject
        {
            public string Subject { get; set; }
            public string Content { get; set; }
        }

        #endregion Field

        #region Property

        /// <summary>
        /// 公告栏的项目 容器
        /// </summary>
        protected virtual ObservableCollection<SubjectAndContent> ContentList { get; }

        #endregion Property

        #region Constructor

        public IncomingHisInfoBoard()
        {
            this.InitializeComponent();
            this.UseProperty<ComponentProperty>();

            // Created before the input subscription below, so LoadData has a collection to fill.
            ContentList = new ObservableCollection<SubjectAndContent>();
            input = this.UseInput<IncomingHisInfoInput>();
            input.PropertyChanged += Input_PropertyChanged;
        }

        #endregion Constructor

        #region Event Method
        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the input reruns the full check chain.
            var inputArgs = sender as IncomingHisInfoInput;
            if (inputArgs.TaskInfo == null)
                return;
            // Only tasks whose type name equals this string continue; other tasks leave the
            // current list as it is.
            if (inputArgs.TaskInfo.TaskType.Name != "检验任务")
                return;
            var parameter = inputArgs.TaskInfo.Parameter;
            // A blank parameter is treated as a task configuration error, reported with the task
            // title, rather than skipped.
            if (parameter.IsNullOrEmpty() || parameter.IsNullOrWhiteSpace())
                throw new Domain.Validation.ValidationException("请检查工作任务：{0} 的参数".L10nFormat(inputArgs.TaskInfo.Title));
            // The parameter holds the bill id as text, e.g. "1024" becomes 1024.0; zero means no
            // bill, so nothing loads.
            var value = parameter.ConvertTo<double>();
            if (value == 0)
                return;
            IqcBill bill = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillById(value);
            if (bill == null)
                return;
            // LoadData is queued asynchronously because it sets AnnouncementListBox on the UI
            // thread; the handler returns before the load runs.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadData(bill.ItemId, bill.SupplierId);
            }));
        }

        #endregion Event Method

        #region Private Method

        /// <summary>
        /// 加载物料与供应商的来料历史讯息
        /// </summary>
        private void LoadData(double _itemId, double _supplierId)
        {
            EntityList<IncomingHistoricalInfo> billList = AppRuntime.Service.Resolve<HistoricalInfoController>().GetIncomingHistoricalInfo(_itemId, _supplierId);
            // With no records the source is set to null, which blanks the board; ContentList is
            // not cleared in that branch.
            if (billList != null && billList.Count > 0)
            {
                // Cleared first so a repeated load replaces the entries instead of appending to
                // them.
                ContentList.Clear();
                foreach (var item in billList)
                {
                    // Records without a supplier produce no entry.
                    if (item.SupplierId == null)
                        continue;
                    var supplier = AppRuntime.Service.Resolve<CSM.Suppliers.SupplierController>().GetSupplier(item.SupplierId.Value);
                    var itemList = new System.Collections.Generic.List<double>();
                    itemList.Add(item.ItemId);
                    var items = AppRuntime.Service.Resolve<Items.ItemController>().GetItemList(itemList);
                    // The subject joins the supplier name, the first returned item name and the
                    // inspection time (year-month-day hours:minutes:seconds) with commas.
                    var subject = $"{supplier.Name},{items[0].Name},{item.InspectionDate.ToString("yyyy-MM-dd HH:mm:ss")}";
                    var content = $"来料不合格, 检验单号：{item.BillNo} ({item.Defect}), PDCA整改单号：{item.PdcaNo} {item.State.ToLabel()} {item.Remark}";
                    ContentList.Add(new SubjectAndContent() { Subject = subject, Content = content });
                    AnnouncementListBox.ItemsSource = ContentList;
                }
            }
            else
            {
                AnnouncementListBox.ItemsSource = null;
            }
        }

        #endregion Private Method
    }

    public class IncomingHisInfoInput : ComponentInput<IncomingHisInfoBoard>
    {
        /// <summary>
        /// Label shown for this input in the component designer.
        /// </summary>
        [Description("任务信息")]
        public virtual TaskInfo TaskInfo { get; set; }
    }
}
