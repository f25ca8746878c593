/*
 * Shows the abnormal-history records for the item and supplier of an incoming-inspection bill. The
 * constructor registers the input and subscribes to its PropertyChanged event. The handler turns
 * an inspection task's parameter into a bill id and fetches that IqcBill. It then queues LoadData
 * on the dispatcher with the bill's item and supplier ids. LoadData looks up each record's
 * supplier, item, workshop and line one at a time. It fills ContentList with subject and content
 * strings and binds that list to the list box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Common;
using CYVIVO.Utils;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Wpf.QMS.WorkBench.Common;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Commands;
using CYVIVO.IQC.IqcBills;
using CYVIVO.IQC;
using CYVIVO.QMS.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.PDCA;
using CYVIVO.PDCA.HistoricalInfo;
using System.ComponentModel;
using System.Windows.Ink;
using CYVIVO.WorkBenchCommon.Workbench.Tasks;
using CYVIVO.ObjectModel;





namespace CYVIVO.Wpf.QMS.WorkBench.HistoricalInfo
{
    [Category("高效作业")]
    public partial class AbnormalItemHisInfoList : ComponentItem
    {
        /// <summary>
        /// Set by UseInput in the constructor; its PropertyChanged event drives every load.
        /// </summary>
        private AbnormalItemHisInfoInput input;
        /// <summary>
        /// Getter-only, so it can only be assigned in the constructor; LoadData clears and refills
        /// the same instance, and the list box is bound to it.
        /// </summary>
        protected virtual System.Collections.ObjectModel.ObservableCollection<AbnormalItemHisInfoList.SubjectAndContent> ContentList { get; }

        public AbnormalItemHisInfoList()
        {
            this.InitializeComponent();
            this.UseProperty<ComponentProperty>();
            ContentList = new System.Collections.ObjectModel.ObservableCollection<SubjectAndContent>();
            input = this.UseInput<AbnormalItemHisInfoInput>();
            this.input.PropertyChanged += Input_PropertyChanged;//任务信息改变事件
        }
        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AbnormalItemHisInfoInput _input = sender as AbnormalItemHisInfoInput;

            // This runs on every property change of the input, not just TaskInfo, so a null task
            // or a task of another type is ignored quietly.
            if (_input.TaskInfo == null) return;
            if (_input.TaskInfo.TaskType.Name != "检验任务")
                return;
            var _param = _input.TaskInfo.Parameter;
            //检验对象不能为空或空格
            if (_param.IsNullOrEmpty() || _param.IsNullOrWhiteSpace())
                throw new ValidationException("请检查工作任务：{0} 的参数".L10nFormat(_input.TaskInfo.Title));

            // The parameter must parse to a bill id; for example, "1024" becomes 1024.0, while
            // zero means no bill and stops here.
            var _sourceBillId = _param.ConvertTo<double>();
            if (_sourceBillId == 0) return;

            IqcBill bill = ClientRuntime.Service.Resolve<IqcBillController>().GetIqcBillById(_sourceBillId);
            if (bill == null) return;
            
            //load数据
            Dispatcher.BeginInvoke(new Action(() => { this.LoadData(bill.ItemId, bill.SupplierId); }));
        }

        private void LoadData(Double _itemId , Double _supplierId)
        {
           EntityList<AbnormalItemHistoricalInfo> HistoricalData = ClientRuntime.Service.Resolve<HistoricalInfoController>().GetAbnormalItemHistoricalInfo(_itemId, _supplierId);
            // When no records come back, ItemsSource is set to null but ContentList keeps its old
            // entries.
            if (HistoricalData != null && HistoricalData.Count>0)
            {
                ContentList.Clear();
                foreach (var item in HistoricalData)
                {
                    // Example: a record with supplier S, item C/N and an inspection time gives the
                    // subject "S, C, N, 2024-05-01 08:30:00". A failed lookup leaves out its part.
                    string Subject = "";
                    string Content = "";
                    Supplier supplier = ClientRuntime.Service.Resolve<SupplierController>().GetSupplier(item.SupplierId);
                    if (supplier != null)
                    {
                        Subject = $"{Subject}{supplier.Name}, ";
                    }

                    // The item, workshop and line lookups each take a one-id list, and only the
                    // first result is used.
                    List<double> itemIds = new List<double>();
                    itemIds.Add(item.ItemId);
                    EntityList<CYVIVO.Items.Item> items = ClientRuntime.Service.Resolve<CYVIVO.Items.ItemController>().GetItemList(itemIds);
                    if (items != null && items.Count > 0)
                    {
                        Subject = $"{Subject}{items[0].Code}, {items[0].Name}, ";
                    }
                    List<Double> workshopIds = new List<Double>();
                    workshopIds.Add(item.WorkShopId);
                    EntityList<CYVIVO.Resources.Enterprises.Enterprise> workshops = ClientRuntime.Service.Resolve<CYVIVO.Resources.Enterprises.EnterpriseController>().GetWorkShopByIds(workshopIds);
                    if (workshops != null && workshops.Count > 0)
                    {
                        Content = Content + "车间：" +  workshops[0].Name + ", ";
                    }
                    List<Double> lineIds = new List<Double>();
                    lineIds.Add(item.LineId);
                    EntityList<CYVIVO.Resources.Enterprises.Enterprise> lines = ClientRuntime.Service.Resolve<CYVIVO.Resources.Enterprises.EnterpriseController>().GetLinesByIds(lineIds);
                    if (lines != null && lines.Count > 0)
                    {
                        Content = Content + "产线：" + lines[0].Name + ", ";
                    }


                    // Uses a 24-hour format (HH), so the subject always ends with the full date
                    // and time.
                    Subject += $"{item.InspectionDate.ToString("yyyy-MM-dd HH:mm:ss")}";
                    // Content ends with the abnormal bill number and defect, then the PDCA number,
                    // the state's label and the remark, after any workshop and line text.
                    Content = Content + $"异常单号：{item.AbnormalBillNo} ({item.Defect}), 整改单号：{item.PdcaNo} {item.State.ToLabel()} {item.Remark}"; 
                    ContentList.Add(new SubjectAndContent() { Subject = Subject, Content = Content });
                    // This assigns the same collection again on every pass, so the binding points
                    // at ContentList once any record has been added.
                    this.AnnouncementListBox.ItemsSource = this.ContentList;
                }
            }
            else
            {
                this.AnnouncementListBox.ItemsSource = null;
            }
        }

        /// <summary>
        /// A display row. These are plain auto-properties, not the GetProperty/SetProperty store,
        /// so changing them after binding does not notify the list box.
        /// </summary>
        public class SubjectAndContent : ObservableObject
        {
            public string Subject
            {
                get; set;
            }

            public string Content { get; set; }
        }
    }
}
