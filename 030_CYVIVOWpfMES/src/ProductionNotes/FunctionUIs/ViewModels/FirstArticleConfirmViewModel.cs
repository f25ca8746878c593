/*
 * Drives a paged screen for one production note's first-article confirmation sheet, loaded for a
 * chosen confirming department. The constructor checks the note chain on the passed process view
 * model, copies the display fields, may update the product lot, creates the sheet on the server if
 * none exists, and then loads it. The loaded details are split by confirm type into a qualitative
 * list and a quantitative list. Each list is paged nine rows at a time with its own page number
 * and first/last flags. Submit, audit, cancel-audit and a changed department all end by reloading
 * the sheet, which puts both lists back on page one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProduceConfirms;
using CYVIVO.MES.PrenatalPreparas.Enums;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.ObjectModel;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Services;
using CYVIVO.Security;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using DetailsUITemplate = CYVIVO.Wpf.DetailsUITemplate;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 首件三方确认单
    /// </summary>
    [Serializable]
    [RootEntity]
    public class FirstArticleConfirmViewModel : ReturnPreviousViewModel
    {
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProdNoteNoProperty = P<FirstArticleConfirmViewModel>.Register(e => e.ProdNoteNo);

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<FirstArticleConfirmViewModel>.Register(e => e.MachineNo);

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProcessNameProperty = P<FirstArticleConfirmViewModel>.Register(e => e.ProcessName);

        /// <summary>
        /// 首件三方确认单
        /// </summary>
        [Label("首件三方确认单")]
        public static readonly Property<ProduceConfirm> ProduceConfirmProperty = P<FirstArticleConfirmViewModel>.Register(e => e.ProduceConfirm);

        /// <summary>
        /// 确认部门
        /// </summary>
        [Label("确认部门")]
        public static readonly Property<ConfirmEnterpriseEnum> ConfirmEnterpriseProperty = P<FirstArticleConfirmViewModel>.Register(e => e.ConfirmEnterprise);

        /// <summary>
        /// 定性开机确认明细集合
        /// </summary>
        [Label("定性开机确认明细集合")]
        public static readonly Property<List<ProdConfirmDetail>> QualitativeFirstArticleListProperty = P<FirstArticleConfirmViewModel>.Register(e => e.QualitativeFirstArticleList);

        /// <summary>
        /// 定量开机确认明细集合
        /// </summary>
        [Label("定量开机确认明细集合")]
        public static readonly Property<List<ProdConfirmDetail>> QuantitativeFirstArticleListProperty = P<FirstArticleConfirmViewModel>.Register(e => e.QuantitativeFirstArticleList);

        /// <summary>
        /// 是否第一页
        /// </summary>
        [Label("是否第一页")]
        public static readonly Property<bool> IsFirstPageEnabledProperty = P<FirstArticleConfirmViewModel>.Register(e => e.IsFirstPageEnabled);

        /// <summary>
        /// 是否最后一页
        /// </summary>
        [Label("是否最后一页")]
        public static readonly Property<bool> IsLastPageEnabledProperty = P<FirstArticleConfirmViewModel>.Register(e => e.IsLastPageEnabled);

        /// <summary>
        /// 当前页
        /// </summary>
        [Label("当前页")]
        public static readonly Property<int> CurrentPageProperty = P<FirstArticleConfirmViewModel>.Register(e => e.CurrentPage);

        /// <summary>
        /// 是否第一页
        /// </summary>
        [Label("是否第一页")]
        public static readonly Property<bool> IsFirstPageEnabled2Property = P<FirstArticleConfirmViewModel>.Register(e => e.IsFirstPageEnabled2);

        /// <summary>
        /// 是否最后一页
        /// </summary>
        [Label("是否最后一页")]
        public static readonly Property<bool> IsLastPageEnabled2Property = P<FirstArticleConfirmViewModel>.Register(e => e.IsLastPageEnabled2);

        /// <summary>
        /// 当前页
        /// </summary>
        [Label("当前页")]
        public static readonly Property<int> CurrentPage2Property = P<FirstArticleConfirmViewModel>.Register(e => e.CurrentPage2);

        /// <summary>
        /// DataContext is assigned first because every later step reads the production note through
        /// it. Validation runs before any service call, so a broken chain throws a
        /// ValidationException rather than failing partway. Generation runs before loading so that
        /// InitProdConfirmDatas can fetch a sheet created in this same call. The department starts
        /// as QualityInspection, which decides which sheet is loaded first.
        /// </summary>
        public FirstArticleConfirmViewModel(BaseProcessViewModel vm)
        {
            this.DataContext = vm;
            this.ConfirmEnterprise = ConfirmEnterpriseEnum.QualityInspection;

            this.ValidationBase();
            this.InitProdNotePropertys();
            // The lot update runs before the sheet is generated or loaded; for processes outside
            // the four listed in UpdateProductLot it does nothing.
            this.UpdateProductLot();
            this.GenerateProduceConfirm();
            this.InitProdConfirmDatas();
        }

        /// <summary>
        /// 通知单号
        /// </summary>
        public string ProdNoteNo
        {
            get { return this.GetProperty(ProdNoteNoProperty); }
            set { this.SetProperty(ProdNoteNoProperty, value); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        public string MachineNo
        {
            get { return this.GetProperty(MachineNoProperty); }
            set { this.SetProperty(MachineNoProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        public string ProcessName
        {
            get { return this.GetProperty(ProcessNameProperty); }
            set { this.SetProperty(ProcessNameProperty, value); }
        }

        /// <summary>
        /// 首件三方确认单
        /// </summary>
        public ProduceConfirm ProduceConfirm
        {
            get { return this.GetProperty(ProduceConfirmProperty); }
            set { this.SetProperty(ProduceConfirmProperty, value); }
        }

        /// <summary>
        /// 确认部门
        /// </summary>
        public ConfirmEnterpriseEnum ConfirmEnterprise
        {
            get { return this.GetProperty(ConfirmEnterpriseProperty); }
            set { this.SetProperty(ConfirmEnterpriseProperty, value); }
        }

        /// <summary>
        /// 定性开机确认明细集合
        /// </summary>
        public List<ProdConfirmDetail> QualitativeFirstArticleList
        {
            get { return this.GetProperty(QualitativeFirstArticleListProperty); }
            set { this.SetProperty(QualitativeFirstArticleListProperty, value); }
        }

        /// <summary>
        /// 定量开机确认明细集合
        /// </summary>
        public List<ProdConfirmDetail> QuantitativeFirstArticleList
        {
            get { return this.GetProperty(QuantitativeFirstArticleListProperty); }
            set { this.SetProperty(QuantitativeFirstArticleListProperty, value); }
        }

        /// <summary>
        /// Unlike the registered properties, the selections use plain backing fields and raise
        /// OnPropertyChanged by hand.
        /// </summary>
        private ProdConfirmDetail selectQualitativeData;
        /// <summary>
        /// 选中定性开机数据
        /// </summary>
        public ProdConfirmDetail SelectQualitativeData
        {
            get { return selectQualitativeData; }
            set
            {
                selectQualitativeData = value;
                OnPropertyChanged("SelectQualitativeData");
            }
        }

        private ProdConfirmDetail selectQuantitativeData;
        /// <summary>
        /// 选中定量开机数据
        /// </summary>
        public ProdConfirmDetail SelectQuantitativeData
        {
            get { return selectQuantitativeData; }
            set
            {
                selectQuantitativeData = value;
                OnPropertyChanged("SelectQuantitativeData");
            }
        }

        /// <summary>
        /// 提交
        /// </summary>
        public ICommand SubmitCommand
        {
            // Each read of a command property builds a new CommandBase around the private action;
            // no command instance is cached.
            get { return new CommandBase(param => { this.Submit(); }); }
        }

        /// <summary>
        /// 审核
        /// </summary>
        public ICommand AuditCommand
        {
            get { return new CommandBase(param => { this.Audit(); }); }
        }

        /// <summary>
        /// 反审
        /// </summary>
        public ICommand CancelAuditCommand
        {
            get { return new CommandBase(param => { this.CancelAudit(); }); }
        }

        /// <summary>
        /// 选择切换确认部门
        /// </summary>
        public ICommand ChaneConfirmEnterpriseCommand
        {
            get { return new CommandBase(param => { this.ChangeConfirmEnterprise(); }); }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand FreshCommand
        {
            get { return new CommandBase(param => { this.InitProdConfirmDatas(); }); }
        }

        /// <summary>
        /// 定性前一页
        /// </summary>
        public ICommand PreviousPageCommand
        {
            // The decrement has no lower bound here. QueryFirstArticleDatas raises any page of
            // zero or below back to 1, so page 1 minus 1 gives 0, which is shown and stored as 1.
            get { return new CommandBase(param => { CurrentPage--; QueryQualitativeFirstArticleDatas(); }); }
        }

        /// <summary>
        /// 定性后一页
        /// </summary>
        public ICommand NextPageCommand
        {
            // The increment has no upper bound, and the query clamps the page only from below, so
            // IsLastPageEnabled is the only signal that the last page has been reached.
            get { return new CommandBase(param => { CurrentPage++; QueryQualitativeFirstArticleDatas(); }); }
        }

        /// <summary>
        /// 定量前一页
        /// </summary>
        public ICommand PreviousPageCommand2
        {
            // The quantitative pager uses the properties with the "2" suffix, so its page and
            // flags move independently of the qualitative pager.
            get { return new CommandBase(param => { CurrentPage2--; QueryQuantitativeFirstArticleDatas(); }); }
        }

        /// <summary>
        /// 定量后一页
        /// </summary>
        public ICommand NextPageCommand2
        {
            get { return new CommandBase(param => { CurrentPage2++; QueryQuantitativeFirstArticleDatas(); }); }
        }

        /// <summary>
        /// 是否第一页
        /// </summary>
        public bool IsFirstPageEnabled
        {
            get { return this.GetProperty(IsFirstPageEnabledProperty); }
            set { this.SetProperty(IsFirstPageEnabledProperty, value); }
        }

        /// <summary>
        /// 是否最后一页
        /// </summary>
        public bool IsLastPageEnabled
        {
            get { return this.GetProperty(IsLastPageEnabledProperty); }
            set { this.SetProperty(IsLastPageEnabledProperty, value); }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return this.GetProperty(CurrentPageProperty); }
            set { this.SetProperty(CurrentPageProperty, value); }
        }

        /// <summary>
        /// 是否第一页
        /// </summary>
        public bool IsFirstPageEnabled2
        {
            get { return this.GetProperty(IsFirstPageEnabled2Property); }
            set { this.SetProperty(IsFirstPageEnabled2Property, value); }
        }
        /// <summary>
        /// 是否最后一页
        /// </summary>
        public bool IsLastPageEnabled2
        {
            get { return this.GetProperty(IsLastPageEnabled2Property); }
            set { this.SetProperty(IsLastPageEnabled2Property, value); }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage2
        {
            get { return this.GetProperty(CurrentPage2Property); }
            set { this.SetProperty(CurrentPage2Property, value); }
        }

        /// <summary>
        /// Sends the whole loaded ProduceConfirm entity, including any edited detail values, to
        /// SaveProdConfirm.
        /// </summary>
        private void Submit()
        {
            if (this.ProduceConfirm == null)
                throw new ValidationException("没有需要提交的数据".L10N());

            // Answering no returns before validation, so nothing is checked or saved.
            if (!ClientRuntime.MessageService.AskQuestion("是否确认提交？".L10N(), null))
                return;

            this.ValidationConfirmValue();

            AppRuntime.Service.Resolve<ProduceConfirmController>().SaveProdConfirm(this.ProduceConfirm);
            // The reload replaces ProduceConfirm with the server's copy and resets both pagers to
            // page 1.
            this.InitProdConfirmDatas();
        }

        private void Audit()
        {
            if (this.ProduceConfirm == null)
                throw new ValidationException("没有需要提交的数据".L10N());

            if (!ClientRuntime.MessageService.AskQuestion("是否确认审核？".L10N(), null))
                return;

            this.ValidationConfirmValue();

            // Only the Id is passed, so edits made in the loaded sheet are not sent by this call;
            // they reach the server only through Submit.
            AppRuntime.Service.Resolve<ProduceConfirmController>().Confirm(this.ProduceConfirm.Id);
            this.InitProdConfirmDatas();
        }

        /// <summary>
        /// Unlike Submit and Audit, cancelling the audit skips ValidationConfirmValue; only a null
        /// sheet or a no answer stops it.
        /// </summary>
        private void CancelAudit()
        {
            if (this.ProduceConfirm == null)
                throw new ValidationException("没有需要提交的数据".L10N());

            if (!ClientRuntime.MessageService.AskQuestion("是否确认反审？".L10N(), null))
                return;

            AppRuntime.Service.Resolve<ProduceConfirmController>().CancelConfirm(this.ProduceConfirm.Id);
            this.InitProdConfirmDatas();
        }

        /// <summary>
        /// 切换确认部门弹出界面
        /// </summary>
        public virtual void ChangeConfirmEnterprise()
        {
            // The dialog's view model is seeded with the current department so that it opens on
            // the current choice.
            ChaneConfirmEnterpriseViewModel chaneConfirmEnterpriseViewModel = new ChaneConfirmEnterpriseViewModel();
            chaneConfirmEnterpriseViewModel.ConfirmEnterprise = ConfirmEnterprise;
            // The view key is looked up from the dialog's view model type and passed to
            // DetailsUITemplate to build the "DetailsView" UI.
            var viewKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(ChaneConfirmEnterpriseViewModel));
            var uiTemplate = new DetailsUITemplate(typeof(ChaneConfirmEnterpriseViewModel), "DetailsView", viewKey);
            var result = uiTemplate.CreateUI();
            result.MainView.Data = chaneConfirmEnterpriseViewModel;
            // A new Guid gives each dialog its own key.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), result.Control,
                w =>
                {
                    w.Title = "选择部门".L10N();
                    w.Height = 500;
                    w.Width = 600;
                    w.DefaultButton = DialogResult.OK;
                    // The choice is read in the Closing handler. Any result other than OK leaves
                    // the department and the loaded sheet unchanged.
                    w.Closing += (s, e) =>
                    {
                        if (w.Result == DialogResult.OK)
                        {
                            // Picking the department already shown skips the reload, so both
                            // pagers keep their current pages.
                            if (this.ConfirmEnterprise == chaneConfirmEnterpriseViewModel.ConfirmEnterprise)
                                return;

                            this.ConfirmEnterprise = chaneConfirmEnterpriseViewModel.ConfirmEnterprise;
                            // A different department is a different sheet, so the data is fetched
                            // again and both pagers restart at page 1.
                            this.InitProdConfirmDatas();
                        }
                    };
                });
        }

        /// <summary>
        /// 查询定性数据
        /// </summary>
        public void QueryQualitativeFirstArticleDatas()
        {
            // The qualitative list binds the unsuffixed page properties, and the quantitative list
            // binds the "2" ones.
            this.QualitativeFirstArticleList = this.QueryFirstArticleDatas(CurrentPageProperty, IsFirstPageEnabledProperty, IsLastPageEnabledProperty, ConnfirmTypeEnum.Qualitative);
        }

        /// <summary>
        /// 查询定量数据
        /// </summary>
        public void QueryQuantitativeFirstArticleDatas()
        {
            this.QuantitativeFirstArticleList = this.QueryFirstArticleDatas(CurrentPage2Property, IsFirstPageEnabled2Property, IsLastPageEnabled2Property, ConnfirmTypeEnum.Quantitative);
        }

        /// <summary>
        /// 分页查询首件确认明细
        /// </summary>
        private List<ProdConfirmDetail> QueryFirstArticleDatas(Property<int> currentPageProperty, Property<bool> isFirstPageEnabledProperty, Property<bool> isLastPageEnabledProperty, ConnfirmTypeEnum connfirmType)
        {
            // With no sheet loaded, an empty list is returned and the page number and flags are
            // left as they were.
            if (this.ProduceConfirm == null)
                return new List<ProdConfirmDetail>();

            // The page and flag properties come in as parameters, so one method serves both pagers
            // through GetProperty and SetProperty.
            var currentPage = this.GetProperty(currentPageProperty);
            if (currentPage <= 0)
                currentPage = 1;

            const int pageSize = 9;
            // The filter is deferred, so it runs again for the page slice and for the count.
            var q = this.ProduceConfirm.ProdConfirmDetailList.Where(p => p.ConfirmType == connfirmType);
            var executionListFiltered = q.Skip(pageSize * (currentPage - 1)).Take(pageSize);
            var recordCount = q.Count();
            if (q.Count() > 0)
            {
                // For example, 20 matching rows on page 3: pageCount is ceil(20/9) = 3, and the
                // slice skips 18 rows and returns 2. The first flag is true because 3 > 1, and the
                // last flag is false because 3 < 3 fails.
                var pageCount = Math.Ceiling((decimal)recordCount / pageSize);
                // The flag named "first page" is true when a previous page exists. The "last page"
                // flag is true when a later page exists.
                SetProperty(isFirstPageEnabledProperty, currentPage > 1);
                SetProperty(isLastPageEnabledProperty, currentPage < pageCount);
            }
            else
            {
                // With no rows of this type, the page is forced to 1 and both flags are cleared.
                currentPage = 1;
                SetProperty(isFirstPageEnabledProperty, false);
                SetProperty(isLastPageEnabledProperty, false);
            }

            // The normalized page is written back, so a page at or below zero is stored as 1.
            this.SetProperty(currentPageProperty, currentPage);
            return executionListFiltered.ToList();
        }

        private void GenerateProduceConfirm()
        {
            // The sheet is identified by the production note's Id.
            var productionNoteId = this.DataContext.SilkWOProdNote.ProductionNote.Id;
            var controller = AppRuntime.Service.Resolve<ProduceConfirmController>();
            // If a sheet already exists for the note, generation is skipped, so a reopened screen
            // does not create a second sheet.
            if (controller.IsExistProduceConfirm(productionNoteId))
                return;

            ActionParam param = new ActionParam
            {
                Tips = "正在生成首件三方确认单，请稍后".L10N(),
                Action = () =>
                {
                    AppRuntime.Service.Resolve<ProduceConfirmController>().GenerateProduceConfirm(productionNoteId);
                }
            };
            // The generation call runs as the single action of a wait dialog that shows the tips
            // text and has an empty title.
            WaitDialogHelper.RunWaitDialog(string.Empty, new[] { param });
        }

        private void UpdateProductLot()
        {
            var productNoteId = this.DataContext.SilkWOProdNote.ProductionNote.Id;
            // The process is matched by PrimaryName here, whereas InitProdNotePropertys displays
            // Process.Name.
            var processName = this.DataContext.SilkWOProdNote.ProductionNote.Process.PrimaryName;
            // Only the Huanghua, Baozhuang, Kouzhao and Hanfeng processes go on to the lot update;
            // every other process returns here.
            if (processName != ProcessNameEnum.Huanghua && processName != ProcessNameEnum.Baozhuang &&
                processName != ProcessNameEnum.Kouzhao && processName != ProcessNameEnum.Hanfeng)
                return;

            AppRuntime.Service.Resolve<ProductLotController>().DoUpdateProNoteBatchByFirstArticle(productNoteId);
        }

        /// <summary>
        /// 初始化开机首件检视
        /// </summary>
        private void InitProdConfirmDatas()
        {
            // The pagers and lists are reset before the fetch, so a null result from
            // GetProduceConfirm leaves empty lists instead of rows from the previous sheet.
            this.CurrentPage = 1;
            this.CurrentPage2 = 1;
            this.QualitativeFirstArticleList = new List<ProdConfirmDetail>();
            this.QuantitativeFirstArticleList = new List<ProdConfirmDetail>();
            var productionNoteId = this.DataContext.SilkWOProdNote.ProductionNote.Id;
            // The sheet is fetched for both the note and the current department, so changing
            // ConfirmEnterprise changes which sheet is shown.
            this.ProduceConfirm = AppRuntime.Service.Resolve<ProduceConfirmController>().GetProduceConfirm(productionNoteId, this.ConfirmEnterprise);

            // Both queries need ProduceConfirm to be set first, because they slice its
            // ProdConfirmDetailList.
            QueryQualitativeFirstArticleDatas();
            QueryQuantitativeFirstArticleDatas();
        }

        /// <summary>
        /// The method is virtual so a derived view model can fill the header fields differently.
        /// </summary>
        public virtual void InitProdNotePropertys()
        {
            // Null-conditional chains give a null field instead of an exception when a link such
            // as Machine is missing.
            this.ProdNoteNo = DataContext?.SilkWOProdNote?.ProductionNote?.No;
            this.MachineNo = DataContext?.SilkWOProdNote?.ProductionNote?.Machine?.Name;
            this.ProcessName = DataContext?.SilkWOProdNote?.ProductionNote?.Process?.Name;
        }

        /// <summary>
        /// Each link is checked from the outside in, so the first missing link decides which
        /// message is thrown.
        /// </summary>
        private void ValidationBase()
        {
            if(this.DataContext == null)
                throw new ValidationException("[上下文]为空，请联系系统管理员".L10N());

            if (this.DataContext.SilkWOProdNote == null)
                throw new ValidationException("找不到生产通知单与工单关系。".L10N());

            if (this.DataContext.SilkWOProdNote.ProductionNote == null)
                throw new ValidationException("找不到生产通知单。".L10N());

            // This message includes the note number, which is available because the checks above
            // have passed.
            if (this.DataContext.SilkWOProdNote.ProductionNote.Process == null)
                throw new ValidationException("生产通知单[{0}]没有关联工序".L10nFormat(this.DataContext.SilkWOProdNote.ProductionNote.No));
        }

        /// <summary>
        /// Submit and Audit call this method after the user confirms, and CancelAudit does not.
        /// </summary>
        private void ValidationConfirmValue()
        {
            // This check applies only when the customer short name contains the given text. Each
            // quantitative row of the sheet, on every page, must then have a value above zero;
            // a missing value or zero throws and stops the operation.
            if (this.DataContext.SilkWOProdNote.ProductionNote.CustShortName.Contains("日本住友"))
            {
                // The loop reads the full detail list, not the paged QuantitativeFirstArticleList.
                foreach (var Quantitative in this.ProduceConfirm.ProdConfirmDetailList.Where(p => p.ConfirmType == ConnfirmTypeEnum.Quantitative))
                {
                    // A null value or any value at or below zero throws: 0 fails and 0.5 passes.
                    if (!Quantitative.ConfirmValue.HasValue || Quantitative.ConfirmValue.Value <= decimal.Zero)
                        throw new ValidationException("转速值不能为空。".L10N());
                }
            }
        }
    }
}
