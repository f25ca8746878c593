/*
 * Records incoming-inspection results for the lines of one IQC bill and saves each judged line. A
 * change on the bound WritingReportInput whose task is an inspection task supplies a bill id. The
 * bill's detail lines are then shown as inspection-item toggle buttons, and the first one is
 * opened. Pressing Enter in the qualitative defect-count box or the quantitative value box either
 * saves the line or, when defects are found, walks through a defect-category picker and a defect
 * picker before btnDefectConfirm_Click saves it. The fields InspItemId, Category and DefectCode
 * carry the current selections between these handlers, and every save ends by moving to the next
 * item, wrapping to the first.
 */
using CYVIVO.Common;
using CYVIVO.ComponentModel;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.IqcBills;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.Resources;
using CYVIVO.Utils;
using CYVIVO.WorkBenchCommon;
using CYVIVO.Wpf.Common.Diagram;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    /// <summary>
    /// IqcWritingReport.xaml 的交互逻辑
    /// </summary>
    [System.ComponentModel.Category("高效作业")]
    public partial class IqcWritingReport : ComponentItem
    {
        /// <summary>
        /// StandardInspectItemId of the open item; every handler finds that item again with
        /// FirstOrDefault on this id, so if two items share an id the first one is always used.
        /// </summary>
        private double InspItemId;
        /// <summary>
        /// Category last picked in the category picker; btnDefectConfirm_Click searches for it by
        /// reference in the top-level CategoryList only.
        /// </summary>
        private DefectCategory Category;
        /// <summary>
        /// Defect last picked in the defect picker; ValueEntering puts it on every IqcValue it
        /// saves, and it keeps its value until OnDefectSelected assigns another.
        /// </summary>
        private Defect DefectCode;
        /// <summary>
        /// Kept so that SaveBillDetail can reach TaskInfo and RefreshTaskAction after the
        /// constructor has subscribed to its changes.
        /// </summary>
        private WritingReportInput input;

        protected virtual ObservableCollection<InspectionItem> InspItemList { get; }
        /// <summary>
        /// Holds a wrapper for each defect that FindItems loads; the checked handler and
        /// btnDefectConfirm_Click search this list, while CurrentDefectList is the filtered view
        /// bound to ctlDefect.
        /// </summary>
        protected virtual ObservableCollection<DefectItem> DefectList { get; }
        protected virtual ObservableCollection<DefectItem> CurrentDefectList { get; }
        protected virtual ObservableCollection<DefectItem> SelectedDefectList { get; }
        /// <summary>
        /// Holds only root categories; child categories are reached through each item's Children,
        /// which AddCategory fills.
        /// </summary>
        protected virtual ObservableCollection<DefectCategoryItem> CategoryList { get; }
        protected virtual ObservableCollection<DefectCategoryItem> SelectedCategoryList { get; }
        /// <summary>
        /// Cache from category id to its tree item, so AddCategory builds each category item once
        /// and can find an existing parent.
        /// </summary>
        private Dictionary<double, DefectCategoryItem> allCategoryItem = new Dictionary<double, DefectCategoryItem>();
        /// <summary>
        /// Filled on first use by the AllCategory getter and then reused.
        /// </summary>
        private Dictionary<double, DefectCategory> _allCategory;

        /// <summary>
        /// The collections must exist before GetDefectCategory runs because AddCategory writes into
        /// CategoryList and allCategoryItem; the input handler is attached last, after the lists
        /// are bound.
        /// </summary>
        public IqcWritingReport()
        {
            this.InitializeComponent();
            InspItemList = new ObservableCollection<InspectionItem>();
            ctlInspItem.ItemsSource = InspItemList;

            DefectList = new ObservableCollection<DefectItem>();
            CurrentDefectList = new ObservableCollection<DefectItem>();
            SelectedDefectList = new ObservableCollection<DefectItem>();
            ctlDefect.ItemsSource = CurrentDefectList;

            CategoryList = new ObservableCollection<DefectCategoryItem>();
            SelectedCategoryList = new ObservableCollection<DefectCategoryItem>();
            ctlDefectCtg.ItemsSource = CategoryList;
            GetDefectCategory();

            UseProperty<IqcWritingReportProperty>();
            input = UseInput<WritingReportInput>();
            input.PropertyChanged += Input_PropertyChanged;
        }

        private void Input_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This local shadows the input field and is read from the sender, so the handler works
            // on whatever object raised the event.
            var input = sender as WritingReportInput;
            // Every property change comes through here; without a task, or when the task type name
            // is not the inspection-task name, the change is ignored.
            if (input.TaskInfo == null)
                return;
            if (input.TaskInfo.TaskType.Name != "检验任务")
                return;
            var param = input.TaskInfo.Parameter;
            // A blank parameter on an inspection task is treated as a setup error and raises a
            // localized ValidationException that names the task title.
            if (param.IsNullOrEmpty() || param.IsNullOrWhiteSpace())
                throw new ValidationException("请检查工作任务：{0} 的参数".L10nFormat(input.TaskInfo.Title));
            // The task parameter holds the bill id; a value that converts to 0 means there is no
            // bill to load.
            double billId = param.ConvertTo<double>();
            if (billId == 0)
                return;
            // Loading is queued on the dispatcher, so it runs after the current change
            // notification and on the UI thread that owns the bound collections.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                GetInspectionItems(billId);
                // An empty bill leaves no item open and no panel filled.
                if(InspItemList.Count > 0)
                {
                    InspectionItem selected = InspItemList.FirstOrDefault();
                    SelectInspItem(selected);
                }
            }));

        }

        /// <summary>
        /// Reads the bill through IqcBillController and rebuilds InspItemList from its detail
        /// lines, sorted by CheckTag in descending order. IsVisible works as a "judged" marker: it
        /// is hidden for lines with no InspectionResult and shown for lines that already have one.
        /// </summary>
        public void GetInspectionItems(double sourceBillId)
        {
            IqcBill bill = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillById(sourceBillId);
            var detaillist = bill.DetailList.OrderByDescending(p => p.CheckTag).ToList();
            // Clearing first makes a reload replace the list instead of adding to it.
            InspItemList.Clear();
            foreach (var detail in detaillist)
            {
                InspItemList.Add(new InspectionItem() { Name = detail.InspectItemName, Id = detail.StandardInspectItemId, Detail = detail, IsVisible = detail.InspectionResult == null ? Visibility.Hidden : Visibility.Visible });
            }
        }

        /// <summary>
        /// Keeps a single item selected by clearing IsSelected on every other item, then colours
        /// the checked button by check tag: blue for qualitative lines, orange for all others.
        /// </summary>
        private void btnInspItem_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            InspectionItem selected = button.Tag as InspectionItem;
            List<InspectionItem> unSelected = InspItemList.Where(p => p.Id != selected.Id).ToList();
            unSelected.ForEach(a => a.IsSelected = false);

            if (selected.Detail.CheckTag == CheckTag.Qualitative)
                button.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#128BEF"));
            else
                button.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF7200"));
        }

        /// <summary>
        /// Restores the lighter tint that matches the check tag when a button loses its checked
        /// state.
        /// </summary>
        private void btnInspItem_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            InspectionItem unselected = button.Tag as InspectionItem;

            if (unselected.Detail.CheckTag == CheckTag.Qualitative)
                button.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e7f3fd"));
            else
                button.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffebdb"));
        }

        private void btnInspItem_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            InspectionItem selected = button.Tag as InspectionItem;
            SelectInspItem(selected);
        }

        /// <summary>
        /// Stores the item id and reads a fresh copy of the detail from the controller instead of
        /// using the cached Detail. It then fills and shows the qualitative or quantitative panel
        /// to match CheckTag. If the tag is neither, only InspItemId changes.
        /// </summary>
        private void SelectInspItem(InspectionItem selected)
        {
            InspItemId = selected.Id;
            IqcBillDetail selectDetail = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillDtlById(selected.Detail.Id);

            //定性信息
            if (selectDetail.CheckTag == CheckTag.Qualitative)
            {
                // Stringency is shown as its enum label; Value_KeyUp_CalculateDefect later turns
                // the compare labels back into enums the same way.
                this.qualitiveStringency.EditValue = EnumViewModel.EnumToLabel(selectDetail.Stringency); ;
                this.qualitiveAql.EditValue = selectDetail.Aql;
                this.qualitiveAc.EditValue = selectDetail.Ac;
                this.qualitiveRe.EditValue = selectDetail.Re;
                this.qualitiveTecRequire.EditValue = selectDetail.TechnicalRequirements;
                this.qualitiveSamplQty.EditValue = selectDetail.SamplingQty;
                this.qualitiveDefectQty.EditValue = selectDetail.DefectQty;

                selected.IsSelected = true;
                this.gridQuantative.Visibility = Visibility.Hidden;
                this.gridQualitive.Visibility = Visibility.Visible;
                // The KeyUp handler is removed before it is added, so opening the same kind of
                // item many times still leaves one subscription, and Enter runs the save logic
                // once.
                this.qualitiveDefectQty.KeyUp -= QualitiveDefectQty_KeyUp;
                this.qualitiveDefectQty.KeyUp += QualitiveDefectQty_KeyUp;

            }
            //定量信息
            if (selectDetail.CheckTag == CheckTag.Quantitative)
            {
                this.quantativeStringency.EditValue = EnumViewModel.EnumToLabel(selectDetail.Stringency);
                this.quantativeAql.EditValue = selectDetail.Aql;
                this.quantativeAc.EditValue = selectDetail.Ac;
                this.quantativeRe.EditValue = selectDetail.Re;
                // The compare operators are shown as labels, and Value_KeyUp reads those label
                // texts back when it checks a value.
                this.limitLowCompare.EditValue = EnumViewModel.EnumToLabel(selectDetail.LimitLowCompare);
                this.limitLow.EditValue = selectDetail.LimitLow;
                this.limitMaxCompare.EditValue = EnumViewModel.EnumToLabel(selectDetail.LimitMaxCompare);
                this.limitMax.EditValue = selectDetail.LimitMax;
                this.quantativeTecRequire.EditValue = selectDetail.TechnicalRequirements;
                this.quantativeSamplQty.EditValue = selectDetail.SamplingQty;
                // Counts the stored values that already have a CheckValue; for example, 5 slots
                // with 2 filled gives 2.
                this.recordedSamplQty.EditValue = selectDetail.ValueList.Where(p => p.CheckValue != null).ToList().Count;
                this.quantativeDefectQty.EditValue = selectDetail.DefectQty;

                selected.IsSelected = true;
                this.gridQualitive.Visibility = Visibility.Hidden;
                this.gridQuantative.Visibility = Visibility.Visible;
                // Same remove-then-add step as above, for the measured-value box.
                this.value.KeyUp -= Value_KeyUp;
                this.value.KeyUp += Value_KeyUp;

            }
        }

        /// <summary>
        /// Checks the typed value against the limits that are present. Presence is tested on the
        /// passed EditValues, but the limit numbers are parsed from the limit boxes' Text. An
        /// out-of-range value adds one to the local defect count and opens the category picker
        /// without saving; saving waits for btnDefectConfirm_Click. An in-range value goes to
        /// ValueEntering. For example, with GreaterThan 10 and LessThan 20, the value 25 is a
        /// defect and 15 is saved.
        /// </summary>
        private void Value_KeyUp_CalculateDefect(object limitLowValue, object limitMaxValue, string lowCompareValue, string maxCompareValue, int defectQty, int recordedQty, InspectionItem inspItem, IqcBillDetail detail)
        {
            // With no value typed, nothing is judged, but the defect count is still written back
            // below.
            if (value.EditValue != null)
            {
                CompareType lowCompare, maxCompare;
                // decimal.Parse throws on text that is not a number.
                decimal checkValue = decimal.Parse(value.Text);
                if (limitLowValue != null && limitMaxValue != null)
                {
                    decimal limitLowVal = decimal.Parse(limitLow.Text);
                    decimal limitMaxVal = decimal.Parse(limitMax.Text);
                    lowCompare = (CompareType)EnumViewModel.LabelToEnum(lowCompareValue, typeof(CompareType));
                    maxCompare = (CompareType)EnumViewModel.LabelToEnum(maxCompareValue, typeof(CompareType));
                    // Only these four operator pairs can mark a value out of range; any other pair
                    // falls through to ValueEntering as in range.
                    if ((lowCompare == CompareType.GreaterThan && maxCompare == CompareType.LessThan && (checkValue < limitLowVal || checkValue > limitMaxVal))
                     || (lowCompare == CompareType.GreaterThanOrEqual && maxCompare == CompareType.LessThanOrEqual && (checkValue <= limitLowVal || checkValue >= limitMaxVal))
                     || (lowCompare == CompareType.GreaterThanOrEqual && maxCompare == CompareType.LessThan && (checkValue <= limitLowVal || checkValue > limitMaxVal))
                     || (lowCompare == CompareType.GreaterThan && maxCompare == CompareType.LessThanOrEqual && (checkValue < limitLowVal || checkValue >= limitMaxVal)))
                    {
                        defectQty++;
                        this.gridQuantative.Visibility = Visibility.Hidden;
                        this.gridDefect.Visibility = Visibility.Hidden;
                        this.gridDefectCtg.Visibility = Visibility.Visible;
                    }
                    else
                        ValueEntering(defectQty, recordedQty, inspItem, detail);
                }
                else if (limitLowValue != null && limitMaxValue == null)
                {
                    decimal limitLowVal = decimal.Parse(limitLow.Text);
                    lowCompare = (CompareType)EnumViewModel.LabelToEnum(lowCompareValue, typeof(CompareType));
                    if ((lowCompare == CompareType.GreaterThanOrEqual && checkValue <= limitLowVal)
                        || lowCompare == CompareType.GreaterThan && checkValue < limitLowVal)
                    {
                        defectQty++;
                        this.gridQuantative.Visibility = Visibility.Hidden;
                        this.gridDefect.Visibility = Visibility.Hidden;
                        this.gridDefectCtg.Visibility = Visibility.Visible;
                    }
                    else
                        ValueEntering(defectQty, recordedQty, inspItem, detail);
                }
                else if (limitLowValue == null && limitMaxValue != null)
                {
                    decimal limitMaxVal = decimal.Parse(limitMax.Text);
                    maxCompare = (CompareType)EnumViewModel.LabelToEnum(maxCompareValue, typeof(CompareType));
                    if ((maxCompare == CompareType.LessThanOrEqual && checkValue >= limitMaxVal)
                        || maxCompare == CompareType.LessThan && checkValue > limitMaxVal)
                    {
                        defectQty++;
                        this.gridQuantative.Visibility = Visibility.Hidden;
                        this.gridDefect.Visibility = Visibility.Hidden;
                        this.gridDefectCtg.Visibility = Visibility.Visible;
                    }
                    else
                        ValueEntering(defectQty, recordedQty, inspItem, detail);
                }
            }

            // Runs on every path, so after an out-of-range value the box already shows the
            // increased count, which btnDefectConfirm_Click reads later.
            this.quantativeDefectQty.EditValue = defectQty;
        }

        /// <summary>
        /// Handles Enter in the value box. It collects the limits and operators, looks up the open
        /// item and a fresh detail, then raises the recorded count before the check runs. Every key
        /// is marked handled.
        /// </summary>
        private void Value_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var limitLowValue = this.limitLow.EditValue;
                var limitMaxValue = this.limitMax.EditValue;
                var lowCompareValue = this.limitLowCompare.Text;
                var maxCompareValue = this.limitMaxCompare.Text;
                int defectQty = 0;
                int recordedQty = 0;

                InspectionItem inspItem = InspItemList.FirstOrDefault(p => p.Id == InspItemId);
                IqcBillDetail selectDetail = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillDtlById(inspItem.Detail.Id);

                // Null boxes count as 0; otherwise the counts are parsed from the boxes' Text.
                if (this.quantativeDefectQty.EditValue != null)
                    defectQty = int.Parse(this.quantativeDefectQty.Text);
                if (this.recordedSamplQty.EditValue != null)
                    recordedQty = int.Parse(this.recordedSamplQty.Text);
                // The recorded count goes up by one for each Enter, but never past the sampling
                // quantity: with 5 samples, 3 becomes 4, and 5 stays 5.
                if (recordedQty < int.Parse(this.quantativeSamplQty.Text))
                    recordedQty++;
                // Written back before the check, so ValueEntering and later confirm clicks see the
                // increased count.
                this.recordedSamplQty.EditValue = recordedQty;

                Value_KeyUp_CalculateDefect(limitLowValue, limitMaxValue, lowCompareValue, maxCompareValue, defectQty, recordedQty, inspItem, selectDetail);
            }
            e.Handled = true;
        }

        private void ValueEntering(int defectQty, int recordedQty, InspectionItem inspItem, IqcBillDetail detail)
        {
            // itemQty is the smaller of the line's sampling quantity and the configured quantity;
            // for example, sampling 8 and config 5 give 5. The three branches then handle the last
            // configured entry (save and move on), an earlier entry (save and stay), and an entry
            // beyond itemQty (append a new value while fewer than the sampling quantity exist).
            ValueConfig config = new ValueConfig();
            ValueConfigValue valueConfig = CYVIVO.Common.Configs.ConfigService.GetConfig<ValueConfigValue>(config, typeof(IqcBill));
            int itemQty = Math.Min((int)inspItem.Detail.SamplingQty, valueConfig.Qty.Value);

            #region 新
            //如果记录次数等于应录入的检验数量
            if (recordedQty == itemQty)
            {
                // Nothing is saved if the line already holds more values than the sampling
                // quantity.
                if (detail.ValueList.Count > int.Parse(this.quantativeSamplQty.Text))
                    return;

                decimal checkvalue = decimal.Parse(this.value.Text);
                //录入点===》保存检验值
                if (detail.ValueList.Count > 0 && detail.ValueList.Count <= itemQty)
                {

                    // Overwrites a value slot that already exists; recorded count 3 writes index
                    // 2, so the list must hold at least recordedQty entries.
                    IqcValue value = detail.ValueList[recordedQty - 1];
                    value.CheckValue = checkvalue;
                    value.Defect = DefectCode;
                    RepositoryFactory.Save(value);
                }
                else if (detail.ValueList.Count > 0 && detail.ValueList.Count > itemQty)
                {
                    IqcValue xvalue = new IqcValue();
                    xvalue.GenerateId();
                    xvalue.CheckValue = checkvalue;
                    xvalue.IqcBillDetail = inspItem.Detail;
                    xvalue.Defect = DefectCode;
                    RepositoryFactory.Save(xvalue);
                }
                // SaveBillDetail sets the pass or fail result from defectQty and also clears the
                // defect picker lists when defects exist.
                SaveBillDetail(detail, defectQty);//记录完成后保存
                this.value.EditValue = null;//清空检验值

                // This was the last configured entry for the item, so the next item is opened.
                SkipToNextInspItem();
            }
            else if (recordedQty < itemQty)
            {
                if (detail.ValueList.Count > int.Parse(this.quantativeSamplQty.Text))
                    return;

                decimal checkvalue = decimal.Parse(this.value.Text);
                //录入点===》保存检验值
                if (detail.ValueList.Count > 0 && detail.ValueList.Count <= itemQty)
                {

                    // Same slot rule as above: recordedQty - 1 is the index of the value being
                    // entered.
                    IqcValue value = detail.ValueList[recordedQty - 1];
                    value.CheckValue = checkvalue;
                    value.Defect = DefectCode;
                    RepositoryFactory.Save(value);
                }
                else if (detail.ValueList.Count > 0 && detail.ValueList.Count > itemQty)
                {

                    IqcValue xvalue = new IqcValue();
                    xvalue.GenerateId();
                    xvalue.CheckValue = checkvalue;
                    xvalue.IqcBillDetail = inspItem.Detail;
                    xvalue.Defect = DefectCode;
                    RepositoryFactory.Save(xvalue);
                }
                SaveBillDetail(detail, defectQty);//记录完成后保存
                this.value.EditValue = null;//清空检验值
                // After a failed value was confirmed from the defect picker, this switches the
                // view from the defect grid back to the value panel so entry can go on.
                if (detail.InspectionResult.HasValue && detail.InspectionResult == InspectionResult.UnQualified)
                {
                    this.gridDefect.Visibility = Visibility.Hidden;
                    this.gridQuantative.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Past itemQty, each Enter appends a new value row until the line holds as many
                // values as the sampling quantity.
                if (detail.ValueList.Count < int.Parse(this.quantativeSamplQty.Text))
                {
                    IqcValue value = new IqcValue();
                    value.GenerateId();
                    value.CheckValue = decimal.Parse(this.value.Text);
                    value.IqcBillDetail = inspItem.Detail;
                    value.Defect = DefectCode;
                    RepositoryFactory.Save(value);

                    SaveBillDetail(detail, defectQty);//记录完成后保存

                    this.value.EditValue = null;//清空检验值
                    if (detail.InspectionResult.HasValue && detail.InspectionResult == InspectionResult.UnQualified)
                    {
                        this.gridDefect.Visibility = Visibility.Hidden;
                        this.gridQuantative.Visibility = Visibility.Visible;
                    }

                    // Once the recorded count reaches the sampling quantity, the panel is cleared
                    // and the next item is opened.
                    if (recordedQty == decimal.Parse(this.quantativeSamplQty.Text))
                    {
                        ClearQuantativeItem();
                        SkipToNextInspItem();
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Handles Enter in the qualitative defect-count box; an empty box does nothing. A count
        /// above zero opens the category picker, and saving waits for btnDefectConfirm_Click. A
        /// count of zero or less saves the line at once as qualified and moves on.
        /// </summary>
        private void QualitiveDefectQty_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.qualitiveDefectQty.EditValue == null)
                    return;
                int defectQty = int.Parse(this.qualitiveDefectQty.Text);

                if (defectQty > 0)
                {
                    this.gridQualitive.Visibility = Visibility.Hidden;
                    this.gridDefect.Visibility = Visibility.Hidden;
                    this.gridDefectCtg.Visibility = Visibility.Visible;
                }
                else
                {
                    int qualitiveDefectQty = int.Parse(this.qualitiveDefectQty.Text);

                    //保存检验单数据
                    InspectionItem selected = InspItemList.FirstOrDefault(p => p.Id == InspItemId);
                    IqcBillDetail selectDetail = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillDtlById(selected.Detail.Id);
                    SaveBillDetail(selectDetail, qualitiveDefectQty);

                    //清空定性的信息
                    ClearQualitivieItem();
                    SkipToNextInspItem();
                }

            }
            // Every key is marked handled, not only Enter.
            e.Handled = true;
        }

        /// <summary>
        /// 选择下一个检验单项
        /// </summary>
        private void SkipToNextInspItem()
        {
            //获取下一检验单
            InspectionItem nextInspItem;
            // Clears the current item's selection and opens the next one in list order, wrapping
            // at the end: with 3 items and the current one at index 2, 2 + 1 equals 3, so index 0
            // opens. With a single item, that item opens again.
            InspectionItem currentInspItem = InspItemList.FirstOrDefault(p => p.Id == InspItemId);
            currentInspItem.IsSelected = false;
            int count = InspItemList.IndexOf(currentInspItem);
            if (count + 1 == InspItemList.Count)
            {
                count = 0;
                nextInspItem = InspItemList[count];
            }
            else
                nextInspItem = InspItemList[count + 1];
            nextInspItem.IsSelected = true;
            SelectInspItem(nextInspItem);
        }

        /// <summary>
        /// 保存检验单
        /// </summary>
        /// <param name="detail"></param>
        /// <param name="defectQty"></param>
        private void SaveBillDetail(IqcBillDetail detail, int defectQty)
        {
            // Any count above zero makes the line unqualified; zero or a negative count makes it
            // qualified. The detail is saved first, and then its bill is saved with the Checking
            // status.
            detail.DefectQty = defectQty;
            if (detail.DefectQty > 0)//如果有不良则为不合格
            {
                detail.InspectionResult = InspectionResult.UnQualified;
                ClearDefect();//清空已选择的缺陷
            }
            else
            {
                detail.InspectionResult = InspectionResult.Qualified;
            }

            RepositoryFactory.Save(detail);

            //改变检验单检验状态
            detail.IqcBill.InspectionStatus = InspectionStatus.Checking;
            RepositoryFactory.Save(detail.IqcBill);

            // Without a task the method stops here, so the task text, the refresh callback and the
            // item's judged marker are updated only when a task is attached.
            if (input.TaskInfo == null)
                return;
            var content = input.TaskInfo.Content;
            // Replaces every occurrence of the pending-status word in the task content with the
            // in-progress word, then saves the task.
            content = content.Replace("待检", "检验中");
            input.TaskInfo.Content = content;
            RepositoryFactory.Save(input.TaskInfo);
            //刷新工序质检项目
            if (input.RefreshTaskAction != null)
                input.RefreshTaskAction();

            //判定过的单项-变色
            InspectionItem selectedInsp = InspItemList.FirstOrDefault(p => p.Id == InspItemId);
            // Copies the result onto the list item's cached detail and shows its marker, so the
            // button reflects the judgement without a reload.
            selectedInsp.Detail.InspectionResult = detail.InspectionResult;
            selectedInsp.IsVisible = Visibility.Visible;
        }

        /// <summary>
        /// Resets the qualitative display fields before the next item's values are loaded.
        /// </summary>
        private void ClearQualitivieItem()
        {
            this.qualitiveStringency.EditValue = null;
            this.qualitiveAql.EditValue = null;
            this.qualitiveAc.EditValue = null;
            this.qualitiveRe.EditValue = null;
            this.qualitiveTecRequire.EditValue = null;
            this.qualitiveSamplQty.EditValue = null;
            this.quantativeDefectQty.EditValue = null;
        }

        /// <summary>
        /// Resets every quantitative field, including the recorded count, before the next item is
        /// opened.
        /// </summary>
        private void ClearQuantativeItem()
        {
            this.quantativeStringency.EditValue = null;
            this.quantativeAql.EditValue = null;
            this.quantativeAc.EditValue = null;
            this.quantativeRe.EditValue = null;
            this.limitLowCompare.EditValue = null;
            this.limitLow.EditValue = null;
            this.limitMaxCompare.EditValue = null;
            this.limitMax.EditValue = null;
            this.quantativeTecRequire.EditValue = null;
            this.quantativeSamplQty.EditValue = null;
            this.recordedSamplQty.EditValue = null;
            this.quantativeDefectQty.EditValue = null;
        }

        //选择不良
        private Dictionary<double, DefectCategory> AllCategory
        {
            // Built once on first access and cached. It walks the category tree from
            // DefectController with EachNode and maps each node's Id to the node; the callback
            // returns false for every node. A duplicate id would make Dictionary.Add throw.
            get
            {
                if (_allCategory == null)
                {
                    _allCategory = new Dictionary<double, DefectCategory>();
                    var all = AppRuntime.Service.Resolve<DefectController>().GetAllDefectCategory();
                    all.EachNode(p =>
                    {
                        var c = p as DefectCategory;
                        _allCategory.Add(c.Id, c);
                        return false;
                    });
                }
                return _allCategory;
            }
        }
        /// <summary>
        /// Empties the selection lists and the full defect list; CategoryList and CurrentDefectList
        /// keep their contents.
        /// </summary>
        private void ClearDefect()
        {
            SelectedCategoryList.Clear();
            DefectList.Clear();
            SelectedDefectList.Clear();
        }

        /// <summary>
        /// Returns the tree item for a category id and creates it when it is missing. New items go
        /// into the cache before they are linked. A category with no parent id, or whose parent is
        /// not in AllCategory, becomes a root in CategoryList; any other category first gets its
        /// parent item, built recursively if needed, and is added to it. For example, with C under
        /// B under A, AddCategory(C) builds A as a root, then B under A, then C under B. An id
        /// missing from AllCategory throws from the indexer.
        /// </summary>
        protected virtual DefectCategoryItem AddCategory(double categoryId)
        {
            DefectCategoryItem item;
            if(!allCategoryItem.TryGetValue(categoryId,out item))
            {
                DefectCategory category = AllCategory[categoryId];
                item = new DefectCategoryItem() { Category = category };
                allCategoryItem.Add(item.Category.Id, item);
                var pId = category.GetTreePId();
                DefectCategory parentCategory;
                if (pId == null || !AllCategory.TryGetValue(pId.ConvertTo<double>(), out parentCategory))
                {
                    CategoryList.Add(item);
                }
                else
                {
                    DefectCategoryItem pItem;
                    if (!allCategoryItem.TryGetValue(parentCategory.Id, out pItem))
                        pItem = AddCategory(parentCategory.Id);
                    pItem.Children.Add(item);
                    item.Parent = pItem;
                }
            }

            return item;
        }

        public void GetDefectCategory()
        {
            // Categories that already exist, for example parents built earlier through a child,
            // come back from the cache, so each one is added only once.
            var list = AppRuntime.Service.Resolve<DefectController>().GetAllDefectCategory();
            foreach (DefectCategory category in list)
            {
                AddCategory(category.Id);
            }
        }

        /// <summary>
        /// Applies the chosen category, then swaps the category grid for the defect grid.
        /// </summary>
        private void btnDefectCtg_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            DefectCategoryItem selected = button.Tag as DefectCategoryItem;
            OnCategorySelected(selected);

            this.gridDefectCtg.Visibility = Visibility.Hidden;
            this.gridDefect.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Keeps a single selected category and remembers it in Category for
        /// btnDefectConfirm_Click.
        /// </summary>
        protected virtual void OnCategorySelected(DefectCategoryItem selected)
        {
            SelectedCategoryList.Clear();
            SelectedCategoryList.Add(selected);
            Category = selected.Category;
            selected.IsSelected = true;
            GetDefect(selected);
        }

        /// <summary>
        /// Rebuilds the shown defects from the chosen category and all of its descendants.
        /// </summary>
        protected virtual void GetDefect(DefectCategoryItem selected)
        {
            DefectList.Clear();
            CurrentDefectList.Clear();
            foreach (var item in FindItems(selected))
                CurrentDefectList.Add(item);
        }

        /// <summary>
        /// A lazy iterator. Each call, including each recursive call for a child category, fetches
        /// all defects and adds a wrapper for each to DefectList. It then yields the wrappers whose
        /// DefectCategoryId equals the category's id, and then recurses into the children, so
        /// parent defects come before child defects.
        /// </summary>
        private IEnumerable<DefectItem> FindItems(DefectCategoryItem selected)
        {
            var defectList = AppRuntime.Service.Resolve<DefectController>().GetAllDefect();
            foreach (var item in defectList)
            {
                DefectList.Add(new DefectItem() { Defect = item });
            }

            foreach (var item in DefectList.Where(p => p.Defect.DefectCategoryId == selected.Category.Id))
                yield return item;
            foreach (DefectCategoryItem item in selected.Children)
            {
                foreach (var subItem in FindItems(item))
                    yield return subItem;
            }
            yield break;
        }

        private void btnDefect_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            DefectItem selected = button.Tag as DefectItem;
            OnDefectSelected(selected);
        }

        /// <summary>
        /// Keeps a single selected defect and stores it in DefectCode, which ValueEntering attaches
        /// to the saved values.
        /// </summary>
        protected virtual void OnDefectSelected(DefectItem selected)
        {
            SelectedDefectList.Clear();
            SelectedDefectList.Add(selected);
            DefectCode = selected.Defect;
            selected.IsSelected = true;
        }

        /// <summary>
        /// Leaves the category picker without saving and reopens the panel that matches the open
        /// item's check tag.
        /// </summary>
        private void btnCtgReturn_Click(object sender, RoutedEventArgs e)
        {
            this.gridDefectCtg.Visibility = Visibility.Hidden;

            //选择检验单项
            InspectionItem selected = InspItemList.FirstOrDefault(p => p.Id == InspItemId);
            if (selected.Detail.CheckTag == CheckTag.Qualitative)
                this.gridQualitive.Visibility = Visibility.Visible;
            else
                this.gridQuantative.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Steps back from the defect list to the category picker; the current selections stay as
        /// they are.
        /// </summary>
        private void btnDefectReturn_Click(object sender, RoutedEventArgs e)
        {
            this.gridDefectCtg.Visibility = Visibility.Visible;
            this.gridDefect.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Clears the highlights on the chosen category and defect, then saves. A qualitative line
        /// is saved with the typed count and the next item opens. A quantitative line goes through
        /// ValueEntering with the counts in the boxes, where the defect count already includes the
        /// increase from Value_KeyUp_CalculateDefect.
        /// </summary>
        private void btnDefectConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Only top-level categories are searched, so a chosen child category is not found and
            // its highlight stays as it is.
            DefectCategoryItem selectedCtg = CategoryList.FirstOrDefault(p => p.Category == Category);
            DefectItem selectDefect = DefectList.FirstOrDefault(p => p.Defect == DefectCode);

            if (selectedCtg != null)
                selectedCtg.IsSelected = false;
            if (selectDefect != null)
                selectDefect.IsSelected = false;

            InspectionItem selected = InspItemList.FirstOrDefault(p => p.Id == InspItemId);
            IqcBillDetail selectDetail = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillDtlById(selected.Detail.Id);

            if (selectDetail.CheckTag == CheckTag.Qualitative)
            {
                SaveBillDetail(selectDetail, int.Parse(this.qualitiveDefectQty.Text));
                this.gridDefect.Visibility = Visibility.Hidden;
                SkipToNextInspItem();
            }
            else
            {
                int recordedQty = int.Parse(this.recordedSamplQty.Text);
                int defectQty = int.Parse(this.quantativeDefectQty.Text);

                ValueEntering(defectQty, recordedQty, selected, selectDetail);
            } 
        }

        /// <summary>
        /// Clears IsSelected on the other root categories so that only one stays highlighted, then
        /// colours the checked button.
        /// </summary>
        private void btnDefectCtg_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            DefectCategoryItem selected = button.Tag as DefectCategoryItem;
            List<DefectCategoryItem> unSelected = CategoryList.Where(p => p.Category.Id != selected.Category.Id).ToList();
            unSelected.ForEach(a => a.IsSelected = false);
            button.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#128BEF"));
        }

        /// <summary>
        /// Restores the default tint on a category button that is no longer checked.
        /// </summary>
        private void btnDefectCtg_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            button.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F1F5FF"));           
        }

        /// <summary>
        /// Restores the default tint on a defect button that is no longer checked.
        /// </summary>
        private void btnDefect_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            button.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F1F5FF"));
        }

        /// <summary>
        /// Clears IsSelected on every other defect wrapper in DefectList, then colours the checked
        /// button.
        /// </summary>
        private void btnDefect_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            DefectItem selected = button.Tag as DefectItem;
            List<DefectItem> unSelected = DefectList.Where(p => p.Defect.Id != selected.Defect.Id).ToList();
            unSelected.ForEach(p => p.IsSelected = false);
            button.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#128BEF "));
        }
    }
}
