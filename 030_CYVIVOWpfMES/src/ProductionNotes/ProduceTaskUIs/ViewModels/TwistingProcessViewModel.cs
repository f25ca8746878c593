/*
 * Drives a production-task screen for the twisting process and also serves the ring process. It
 * shows the production note's details, lists the work order's silk inventory one page at a time,
 * and lets the operator appoint an inventory lot to the production note. CurrentPage, RowCount and
 * ColumnCount hold the paging state; the page commands change CurrentPage and reload through
 * InitSilkInventorys, which also recomputes the page-button flags. InitIsAllowAppointBatch decides
 * per inventory row whether it can still be appointed, and AppointBatchCommand creates the batch
 * through ExecuteAppointBatch and then reruns that check for the chosen row.
 */
using CYVIVO.Core.Items;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.ProductionNotes.Silks.ViewModels;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
    /// <summary>
    /// 拈线生产任务界面视图模型
    /// </summary>
    [Serializable, RootEntity]
    public class TwistingProcessViewModel : BaseProcessViewModel
    {
        /// <summary>
        /// 拉丝库存列表
        /// </summary>
        [Label("拉丝库存列表")]
        public static readonly Property<ObservableCollection<SilkInventoryViewModel>> SilkInventorysProperty =
            P<TwistingProcessViewModel>.Register(e => e.SilkInventorys);
        /// <summary>
        /// Bound list of inventory rows for the current page; InitSilkInventorys replaces the whole
        /// collection on each load instead of editing it in place.
        /// </summary>
        public ObservableCollection<SilkInventoryViewModel> SilkInventorys
        {
            get { return GetProperty(SilkInventorysProperty); }
            set { SetProperty(SilkInventorysProperty, value); }
        }

        /// <summary>
        /// 是否第一页
        /// </summary>
        [Label("是否第一页")]
        public static readonly Property<bool> IsFirstPageEnabledProperty =
            P<TwistingProcessViewModel>.Register(e => e.IsFirstPageEnabled);
        /// <summary>
        /// True when an earlier page exists (CurrentPage greater than 1), so it enables backward
        /// paging rather than marking the first page.
        /// </summary>
        public bool IsFirstPageEnabled
        {
            get => GetProperty(IsFirstPageEnabledProperty);
            set => SetProperty(IsFirstPageEnabledProperty, value, ManagedPropertyChangedSource.FromProperty);
        }

        /// <summary>
        /// 是否最后一页
        /// </summary>
        [Label("是否最后一页")]
        public static readonly Property<bool> IsLastPageEnabledProperty =
            P<TwistingProcessViewModel>.Register(e => e.IsLastPageEnabled);
        /// <summary>
        /// True when CurrentPage is below the computed page total, so it enables forward paging.
        /// </summary>
        public bool IsLastPageEnabled
        {
            get => GetProperty(IsLastPageEnabledProperty);
            set => SetProperty(IsLastPageEnabledProperty, value, ManagedPropertyChangedSource.FromProperty);
        }

        /// <summary>
        /// 当前页
        /// </summary>
        [Label("当前页")]
        public static readonly Property<int> CurrentPageProperty =
            P<TwistingProcessViewModel>.Register(e => e.CurrentPage);
        /// <summary>
        /// One-based page number passed to PagingInfo; the paging commands step it by one and
        /// InitSilkInventorys resets it to 1 when the query returns nothing.
        /// </summary>
        public int CurrentPage
        {
            get { return GetProperty(CurrentPageProperty); }
            set { SetProperty(CurrentPageProperty, value); }
        }

        /// <summary>
        /// 列表行数
        /// </summary>
        [Label("列表行数")]
        public static readonly Property<int> RowCountProperty =
            P<TwistingProcessViewModel>.Register(e => e.RowCount);
        /// <summary>
        /// Rows times columns gives the page size, so the constructor's 3 by 1 layout loads 3
        /// inventory rows per page.
        /// </summary>
        public int RowCount
        {
            get { return GetProperty(RowCountProperty); }
            set { SetProperty(RowCountProperty, value); }
        }

        /// <summary>
        /// 列表列数
        /// </summary>
        [Label("列表列数")]
        public static readonly Property<int> ColumnCountProperty =
            P<TwistingProcessViewModel>.Register(e => e.ColumnCount);
        public int ColumnCount
        {
            get { return GetProperty(ColumnCountProperty); }
            set { SetProperty(ColumnCountProperty, value); }
        }

        /// <summary>
        /// 指定批次显示
        /// </summary>
        [Label("指定批次显示")]
        public static readonly Property<Visibility> AppointBatchCmdVisibilityProperty =
            P<TwistingProcessViewModel>.Register(e => e.AppointBatchCmdVisibility);
        /// <summary>
        /// Set once in the constructor: Visible only when the note's PrimaryNameView is
        /// TwistingProc, Collapsed for every other process.
        /// </summary>
        public Visibility AppointBatchCmdVisibility
        {
            get { return GetProperty(AppointBatchCmdVisibilityProperty); }
            set { SetProperty(AppointBatchCmdVisibilityProperty, value); }
        }

        /// <summary>
        /// Each read of these expression-bodied properties builds a new CommandBase. Each command
        /// changes the page and reloads, and the reload recomputes both page-button flags.
        /// </summary>
        public ICommand PreviousPageCommand => new CommandBase(param =>
        {
            CurrentPage--;
            InitSilkInventorys();
        });
        public ICommand NextPageCommand => new CommandBase(param =>
        {
            CurrentPage++;
            InitSilkInventorys();
        });
        /// <summary>
        /// The command parameter must be the clicked inventory row; anything else raises a
        /// ValidationException before the operator is asked to confirm.
        /// </summary>
        public ICommand AppointBatchCommand => new CommandBase(param =>
        {
            if (!(param is SilkInventoryViewModel silkInventoryVm))
                throw new ValidationException("数据异常，指定失败，请刷新数据重试。".L10N());
            // Declining the confirmation returns with nothing submitted.
            if (!ClientRuntime.MessageService.AskQuestion("是否确认指定当前批次库存？".L10N(), "指定批次".L10N())) return;
            ActionParam param1 = new ActionParam
            {
                Tips = "正在提交指定批次数据".L10N(),
                Action = () => { ExecuteAppointBatch(silkInventoryVm.OnhandId); }
            };
            // Listed after the submit step so the refresh's lookup can find the batch just
            // created. It only rechecks the one row, so the button state on the other rows stays
            // as loaded.
            ActionParam param2 = new ActionParam
            {
                Tips = "正在刷新状态".L10N(),
                Action = () => { InitIsAllowAppointBatch(new List<SilkInventoryViewModel> { silkInventoryVm }); }
            };
            WaitDialogHelper.RunWaitDialog("指定批次成功", param1, param2);
        });

        /// <summary>
        /// 构造方法
        /// </summary>
        public TwistingProcessViewModel(CYVIVO.MES.SilkWorkOrders.SilkWOProdNote selectData)
        {
            // Paging defaults and title layout are set before Init(selectData) so they are already
            // in place for whatever Init runs.
            CurrentPage = 1;
            RowCount = 3;
            ColumnCount = 1;
            IsTitleTopVisible = true;
            IsTitleLeftVisible = false;
            AppointBatchCmdVisibility = selectData.PrimaryNameView == ProcessNameEnum.TwistingProc ?
                Visibility.Visible : Visibility.Collapsed;
            Init(selectData);
            UserCtlType = typeof(TwistingProcessForm);
            InfoFieldColumns = 3;
        }

        /// <summary>
        /// Builds the label/value pairs for the note's information panel from the work order, its
        /// production note and the newest product lot.
        /// </summary>
        public override void InitProdNotePropertys()
        {
            // GetNewerProductLot may return null; the null-conditional accesses then leave the lot
            // and color-mother values null.
            ProductLot productLot = AppRuntime.Service.Resolve<ProductLotController>()
                                      .GetNewerProductLot(SilkWOProdNote.ProductionNoteId);
            decimal finishQty = SilkWOProdNote.WorkOrder.FinishQty;
            var transaction = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetTransaction();
            // The unproduced quantity is computed within the transaction object obtained just
            // before.
            var unproducedQty = AppRuntime.Service.Resolve<SilkWorkOrderController>()
                .GetUnproducedQty(SilkWOProdNote, transaction);
            string silkWeightRange = AppRuntime.Service.Resolve<ProductionNoteController>()
                  .GetSilkWeightRange(SilkWOProdNote.ProductionNoteId);
            // Numeric values use the "0.###" format, which drops trailing zeros, so 12.5000 shows
            // as "12.5" and 3 shows as "3".
            ProdNotePropertys = new ObservableCollection<ProdNoteProperty>
            {
                new ProdNoteProperty{InfoName = "工单号:".L10N(), InfoValue = SilkWOProdNote.WorkOrder.No},
                new ProdNoteProperty{InfoName = "产品批次:".L10N(), InfoValue = productLot?.Lot},
                new ProdNoteProperty{InfoName = "色母号:".L10N(), InfoValue = productLot?.ColorMother},
                new ProdNoteProperty{InfoName = "锭长:".L10N(), InfoValue =SilkWOProdNote.ProductionNote.IngotLength.ToString("0.###") },
                new ProdNoteProperty{InfoName = "团数基准:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.GroupQtyStd.ToString("0.###")  },
                new ProdNoteProperty{InfoName  = "是否锭翼:".L10N(),  InfoValue= SilkWOProdNote.ProductionNote.IsFlyer.ToLabel()},
                new ProdNoteProperty{InfoName  = "机台号:".L10N(),  InfoValue= SilkWOProdNote.ProductionNote.Machine.Code},
                new ProdNoteProperty{InfoName  = "数量:".L10N(),  InfoValue= SilkWOProdNote.ProductionNote.Qty.ToString("0.###")},
                new ProdNoteProperty{InfoName  = "待产量:".L10N(),  InfoValue=  unproducedQty },
                new ProdNoteProperty{InfoName  = "入库量:".L10N(),  InfoValue=  finishQty.ToString("0.###")},
                new ProdNoteProperty{InfoName  = "计划开始时间:".L10N(),  InfoValue=   SilkWOProdNote.ProductionNote.PlanBeginDate.ToString()},
                new ProdNoteProperty{InfoName  = "计划结束时间:".L10N(),  InfoValue=  SilkWOProdNote.ProductionNote.PlanEndDate.ToString()  },
                new ProdNoteProperty{InfoName  = "根/股:".L10N(),  InfoValue=   SilkWOProdNote.ProductionNote.Strand},
                new ProdNoteProperty{InfoName  = "克重（DTEX）:".L10N(),  InfoValue=  SilkWOProdNote.ProductionNote.SilkWeight?.ToString("0.###")},
                new ProdNoteProperty{InfoName  = "内控范围:".L10N(),  InfoValue=  SilkWOProdNote.ProductionNote.WeightRange},
                new ProdNoteProperty{InfoName  = "标准克重范围:".L10N(),  InfoValue= silkWeightRange},
                new ProdNoteProperty{InfoName  = "回料标识:".L10N(),  InfoValue= SilkWOProdNote.ProductionNote.BackItemFlag},
                new ProdNoteProperty{InfoName  = "编织方式:".L10N(),  InfoValue= SilkWOProdNote.ProductionNote.WeavingTypeNotMap},
                new ProdNoteProperty{InfoName  = "是否加强控水:".L10N(),  InfoValue=SilkWOProdNote.ProductionNote.IsWaterControl.ToLabel()  },
                new ProdNoteProperty{InfoName  = "通知单号:".L10N(),  InfoValue= SilkWOProdNote.ProductionNote.No},
                new ProdNoteProperty{InfoName  = "是否涂油:".L10N(),  InfoValue= SilkWOProdNote.ProductionNote.IsOiling.ToLabel()} ,
                new ProdNoteProperty{InfoName  = "样品订单:".L10N(),  InfoValue= SilkWOProdNote.ProductionNote.IsSampleOrderNew  == YesNo.Yes ?"是".L10N() :"否".L10N() } ,
                new ProdNoteProperty{InfoName  = "草丝料号:".L10N(),  InfoValue= SilkWOProdNote.WorkOrder.Product.Code}
            };
            // Only when the note's process name equals this exact string are the three
            // inventory-batch fields added. They sit between the common fields and the contract
            // and state fields that follow.
            if (SilkWOProdNote.ProductionNote.Process.Name == "环锭")
            {
                //环锭特殊查询
                ProdNotePropertys.Add(
                    new ProdNoteProperty { InfoName = "库存直丝批次:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.InventoryStraightBatch });
                ProdNotePropertys.Add(
                    new ProdNoteProperty { InfoName = "库存曲丝批次:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.InventoryCurvedBatch });
                ProdNotePropertys.Add(
                    new ProdNoteProperty { InfoName = "库存直曲批次:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.InventoryStraightCurvedBatch });
            }
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "合同号:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.ContractNo });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "通知单状态:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.State.ToLabel() });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "外卖草丝卷径:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.SoGrassDiameter });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "外卖草丝团重:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.SoGrassGroupWeight });

            // The secondary panel carries only the product name and the customer short name.
            IsExtraVisible = true;
            ExtraInfos = new ObservableCollection<ProdNoteProperty>();
            ExtraInfos.Add(new ProdNoteProperty { InfoName = "产品名称:".L10N(), InfoValue = SilkWOProdNote.WorkOrder.Product.Name });
            ExtraInfos.Add(new ProdNoteProperty { InfoName = "客户简称:".L10N(), InfoValue = SilkWOProdNote.ProductionNote.CustShortName });
        }

        /// <summary>
        /// Loads one page of inventory for the work order and updates the paging flags and the
        /// appoint-batch state of each row.
        /// </summary>
        public override void InitSilkInventorys()
        {
            var pageSize = RowCount * ColumnCount;
            // Built from the one-based CurrentPage and the rows-times-columns page size.
            var pageInfo = new PagingInfo(CurrentPage, pageSize, true);
            // Defaults to an empty list and zero total, so a process that is neither TwistingProc
            // nor RingProc shows no rows and no paging.
            var inverResult = (new List<SilkInventoryViewModel>(), 0);
            if (SilkWOProdNote.PrimaryNameView == ProcessNameEnum.TwistingProc)
                inverResult = AppRuntime.Service.Resolve<SilkWorkOrderController>()
                                .GetTwistingSilkInvs(SilkWOProdNote.WorkOrderId, pageInfo);
            // The ring process reads its inventory through a separate controller query; both
            // return the page's rows and the total count.
            if (SilkWOProdNote.PrimaryNameView == ProcessNameEnum.RingProc)
                inverResult = AppRuntime.Service.Resolve<SilkWorkOrderController>()
                                .GetRingKdkWeaveSilkInvs(SilkWOProdNote.WorkOrderId, pageInfo);
            var silkInventorys = inverResult.Item1;
            if (inverResult.Item2 > 0)
            {
                // The decimal cast avoids integer division. With 7 rows and a page size of 3,
                // Ceiling(7/3) is 3 pages, whereas int division would give 2 and hide the last
                // page. On page 3 the first flag is true and the last flag is false.
                var pageTotal = Math.Ceiling((decimal)inverResult.Item2 / pageSize);
                IsFirstPageEnabled = CurrentPage > 1;
                IsLastPageEnabled = CurrentPage < pageTotal;
            }
            else
            {
                // An empty result resets the page to 1 and disables both directions.
                CurrentPage = 1;
                IsFirstPageEnabled = false;
                IsLastPageEnabled = false;
            }
            // The appoint flags are set on the same row objects before they are wrapped in the
            // bound collection.
            InitIsAllowAppointBatch(silkInventorys);
            SilkInventorys = new ObservableCollection<SilkInventoryViewModel>(silkInventorys);
        }

        /// <summary>
        /// This process has no spin plates, so the list is always empty.
        /// </summary>
        public override void InitProductSpinPlates()
        {
            ProductSpinPlates = new ObservableCollection<ProductSpinPlate>();
        }

        /// <summary>
        /// Sets IsAllowAppointBatch on each given row: a row can be appointed only when the
        /// production note has no batch with that row's item code and product batch.
        /// </summary>
        private void InitIsAllowAppointBatch(List<SilkInventoryViewModel> inventoryViewModels)
        {
            // An empty page or a zero note id returns early, so the rows keep whatever flag value
            // they already had.
            if (inventoryViewModels.Count == 0) return;
            var itemCodes = inventoryViewModels.Select(p => p.ItemCode).ToList();
            var productBatchs = inventoryViewModels.Select(p => p.ProductBatch).ToList();
            var prodNoteId = SilkWOProdNote.ProductionNoteId;
            if (itemCodes.Count == 0 || productBatchs.Count == 0 || prodNoteId == 0) return;
            // The query filters by the code list and the batch list separately, so the loop below
            // does the exact pairing.
            var productNoteBatches = AppRuntime.Service.Resolve<ProductionNoteController>()
                                    .GetProductNoteBatches(prodNoteId, itemCodes, productBatchs);
            foreach (SilkInventoryViewModel vm in inventoryViewModels)
            {
                // Match on the item code and product batch pair: an existing pair blocks
                // appointing, and no match allows it.
                var isExistBatch = productNoteBatches
                    .FirstOrDefault(p => p.ItemCode == vm.ItemCode && p.ProductBatch == vm.ProductBatch);
                vm.IsAllowAppointBatch = isExistBatch is null;
            }
        }

        /// <summary>
        /// Creates a product-note batch for the production note from the selected on-hand inventory
        /// record.
        /// </summary>
        private void ExecuteAppointBatch(double onhandId)
        {
            var onhand = RF.GetById<LotLpnOnhand>(onhandId);
            // If no on-hand record is found for the id, nothing is created and no error is raised.
            if (onhand != null)
            {
                ProductNoteBatch productNoteBatch = new ProductNoteBatch();
                productNoteBatch.ProductionNoteId = SilkWOProdNote.ProductionNoteId;
                productNoteBatch.ItemId = onhand.ItemId;
                // The required, assigned and recorded quantities all take the record's full
                // available quantity.
                productNoteBatch.RequireQty = onhand.AvailableQty;
                productNoteBatch.Lot = onhand.LotCode;
                productNoteBatch.Qty = onhand.AvailableQty;
                productNoteBatch.AssignQty = onhand.AvailableQty;
                productNoteBatch.ProductBatch = onhand.Lot.LotAtt04;
                productNoteBatch.WarehouseId = onhand.WarehouseId;
                // Submitted as a one-item list with null as the second argument.
                AppRuntime.Service.Resolve<ProductionNoteController>()
                   .SelectProductNoteBatches(new List<ProductNoteBatch>() { productNoteBatch }, null);
            }
        }
    }

}
