/*
 * Backs a process screen for one production note and work order pair. It fills a labelled list of
 * note, work order and product fields, and a paged list of silk inventory rows that
 * SilkWorkOrderController fetches by the work order id. Paging state lives in CurrentPage,
 * RowCount and ColumnCount. The previous and next commands change CurrentPage and then call
 * InitSilkInventorys again, which reloads the rows and recomputes the page flags. The spin plate
 * list is kept empty, and the form shown for this model is KdkWeaveProcessForm with one info
 * column.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes.Silks.ViewModels;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
    [RootEntity]
    [Serializable]
    public class KdkWeaveProcessViewModel : BaseProcessViewModel
    {
        /// <summary>
        /// The paging defaults give 5 rows by 1 column, so each page holds 5 inventory rows. They
        /// are set before Init(selectData), so they already hold these values when Init runs.
        /// </summary>
        public KdkWeaveProcessViewModel(SilkWOProdNote selectData)
        {
            CurrentPage = 1;
            RowCount = 5;
            ColumnCount = 1;
            IsTitleTopVisible = true;
            IsTitleLeftVisible = false;
            Init(selectData);
            UserCtlType = typeof(KdkWeaveProcessForm);
            InfoFieldColumns = 1;
        }

        #region ManagedProperty

        /// <summary>
        /// 拉丝库存列表
        /// </summary>
        [Label("拉丝库存列表")]
        public static readonly Property<ObservableCollection<SilkInventoryViewModel>> SilkInventorysProperty =
            P<KdkWeaveProcessViewModel>.Register(e => e.SilkInventorys);

        /// <summary>
        /// 是否第一页
        /// </summary>
        [Label("是否第一页")]
        public static readonly Property<bool> IsFirstPageEnabledProperty =
            P<KdkWeaveProcessViewModel>.Register(e => e.IsFirstPageEnabled);

        /// <summary>
        /// 是否最后一页
        /// </summary>
        [Label("是否最后一页")]
        public static readonly Property<bool> IsLastPageEnabledProperty =
            P<KdkWeaveProcessViewModel>.Register(e => e.IsLastPageEnabled);

        /// <summary>
        /// 当前页数
        /// </summary>
        [Label("当前页")]
        public static readonly Property<int> CurrentPageProperty = P<KdkWeaveProcessViewModel>.Register(e => e.CurrentPage);

        /// <summary>
        /// 列表行数
        /// </summary>
        [Label("列表行数")]
        public static readonly Property<int> RowCountProperty = P<KdkWeaveProcessViewModel>.Register(e => e.RowCount);

        /// <summary>
        /// 列表列数
        /// </summary>
        [Label("列表列数")]
        public static readonly Property<int> ColumnCountProperty = P<KdkWeaveProcessViewModel>.Register(e => e.ColumnCount);
        #endregion

        /// <summary>
        /// 拉丝库存列表
        /// </summary>
        public ObservableCollection<SilkInventoryViewModel> SilkInventorys
        {
            get { return GetProperty(SilkInventorysProperty); }
            set { SetProperty(SilkInventorysProperty, value); }
        }

        /// <summary>
        /// True when CurrentPage is above 1, meaning an earlier page exists. InitSilkInventorys
        /// sets it; the commands do not.
        /// </summary>
        public bool IsFirstPageEnabled
        {
            get { return GetProperty(IsFirstPageEnabledProperty); }
            set { SetProperty(IsFirstPageEnabledProperty, value); }
        }

        /// <summary>
        /// True when CurrentPage is below the computed page count. InitSilkInventorys sets it.
        /// </summary>
        public bool IsLastPageEnabled
        {
            get { return GetProperty(IsLastPageEnabledProperty); }
            set { SetProperty(IsLastPageEnabledProperty, value); }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return GetProperty(CurrentPageProperty); }
            set { SetProperty(CurrentPageProperty, value); }
        }

        /// <summary>
        /// 列表行数
        /// </summary>
        public int RowCount
        {
            get { return GetProperty(RowCountProperty); }
            set { SetProperty(RowCountProperty, value); }
        }

        /// <summary>
        /// 列表列数
        /// </summary>
        public int ColumnCount
        {
            get { return GetProperty(ColumnCountProperty); }
            set { SetProperty(ColumnCountProperty, value); }
        }

        /// <summary>
        /// 获取上一页命令（按钮命令）
        /// </summary>
        public ICommand PreviousPageCommand
        {
            get
            {
                // A new command object is built on each read of this property. CurrentPage is
                // decremented before the reload because InitSilkInventorys reads it to build the
                // PagingInfo. Whether an earlier page exists is reported separately through
                // IsFirstPageEnabled.
                return new CommandBase(param =>
                {
                    CurrentPage--;
                    InitSilkInventorys();
                });
            }
        }

        /// <summary>
        /// 获取下一页命令（按钮命令）
        /// </summary>
        public ICommand NextPageCommand
        {
            get
            {
                // The page number rises first, then InitSilkInventorys fetches the rows for that
                // page and updates both page flags.
                return new CommandBase(param =>
                {
                    CurrentPage++;
                    InitSilkInventorys();
                });
            }
        }

        /// <summary>
        /// 初始化生产订单订单信息
        /// </summary>
        public override void InitProdNotePropertys()
        {
            // A fresh collection replaces the old one on each call, and entries are added in
            // display order with labels localised through L10N. The values dereference
            // ProductionNote, Machine, WorkOrder and Product on SilkWOProdNote, so all of these
            // must be non-null here.
            ProdNotePropertys = new ObservableCollection<ProdNoteProperty>();
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "通知单号:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.No });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "合同号:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.ContractNo });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "机台号:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.Machine.Code });
            // Qty is shown with at most two decimals and no trailing zeros, so 3 shows as "3" and
            // 12.5 as "12.5".
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "数量:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.Qty.ToString("0.##") });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "计划开始时间:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.PlanBeginDate.ToString() });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "计划结束时间:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.PlanEndDate.ToString() });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "工单号:".L10N(), InfoValue = SilkWOProdNote.WorkOrder.No });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "产品编码:".L10N(), InfoValue = SilkWOProdNote.WorkOrder.Product.Code });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "产品名称:".L10N(), InfoValue = SilkWOProdNote.WorkOrder.Product.Name });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "产品型号:".L10N(), InfoValue = SilkWOProdNote.WorkOrder.Product.SpecificationModel });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "颜色:".L10N(), InfoValue = SilkWOProdNote.WorkOrder.Product.Color });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "通知单状态:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.State.ToLabel() });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "编织针数:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.NeedlesNum });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "备注:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.Remark });
        }

        /// <summary>
        /// 初始化残丝库存信息
        /// </summary>
        public override void InitSilkInventorys()
        {
            // The page size is the grid's cell count, 5 × 1 = 5 with the constructor defaults. The
            // call returns both this page's rows and the total row count across all pages.
            var pageSize = RowCount * ColumnCount;
            var pagingInfo = new PagingInfo(CurrentPage, pageSize, true);
            var (sftSilkInvs, totalCount) = AppRuntime.Service.Resolve<SilkWorkOrderController>()
                .GetRingKdkWeaveSilkInvs(SilkWOProdNote.WorkOrderId, pagingInfo);
            if (totalCount > 0)
            {
                // The decimal cast keeps the fraction so Ceiling rounds up. For example, 12 rows
                // at 5 per page gives 2.4, so 3 pages. On page 3, IsLastPageEnabled becomes false
                // and IsFirstPageEnabled is true.
                var numTotalPages = Math.Ceiling((decimal)totalCount / pageSize);
                IsFirstPageEnabled = CurrentPage > 1;
                IsLastPageEnabled = CurrentPage < numTotalPages;
            }
            else
            {
                // With no rows the page resets to 1 and both directions are disabled. The query is
                // not repeated for page 1.
                CurrentPage = 1;
                IsFirstPageEnabled = false;
                IsLastPageEnabled = false;
            }
            // A new collection is assigned instead of clearing the old one, so the previous page's
            // rows are replaced entirely before this page's rows are appended.
            SilkInventorys = new ObservableCollection<SilkInventoryViewModel>();
            SilkInventorys.AddRange(sftSilkInvs);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitProductSpinPlates()
        {
            // No spin plates are loaded here. An empty collection is set so the list is not null.
            ProductSpinPlates = new ObservableCollection<CYVIVO.MES.ProductionNotes.Silks.ProductSpinPlate>();
        }
    }
}
