/*
 * Drives a serial-number inspection screen. Setting Barcode fires OnBarcodeChanged, which checks
 * the scan against the rows already in MarkSnInspectionSnViewModelList and against
 * ReportController. It then appends a row that carries its own copy of every StandardDetailInfos
 * entry. Each new row and detail row is wired back to this view model: a change to a detail's
 * InspectionResult recomputes every row's verdict, and setting a row's LinkSn checks it for
 * duplicates both in the list and through BarcodeController. Onload and Reset raise Focused and
 * empty the list.
 */
namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using CYVIVO.EventMessages;
    using CYVIVO.Items;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.MES.TaskManagement.Reports;
    using CYVIVO.ObjectModel;
    using CYVIVO.Tech.Processs;
    using CYVIVO.Commom.Entities;
    using CYVIVO.Common;
    using CYVIVO.Wpf.Common;
    using CYVIVO.Barcodes;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.PQC.FinInspBills;

    [Serializable]
    [RootEntity]
    [Label("生产检验")]
    public class MarkSnInspectionViewModel : ViewModel, IFocusTrigger
    {
        public event EventHandler Focused;

        public void FocuseBarcode()
        {
            // Reset calls this before clearing; the null-conditional invoke does nothing when
            // there is no subscriber.
            this.Focused?.Invoke(this, EventArgs.Empty);
        }

        #region 基础属性

        #region 工单属性
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<MarkSnInspectionViewModel>.RegisterRefId<double>(p => p.WorkOrderId);
        /// <summary>
        /// The entity reference is registered against the id property, so WorkOrderId and WorkOrder
        /// are two views of one link: the id and the entity go through GetRefId/SetRefId and
        /// GetRefEntity/SetRefEntity on the same pair.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<MarkSnInspectionViewModel>.RegisterRef<WorkOrder>(p => p.WorkOrder, WorkOrderIdProperty);
        public double? WorkOrderId
        {
            get
            {
                return this.GetRefId(WorkOrderIdProperty);
            }
            set
            {
                this.SetRefId(WorkOrderIdProperty, value);
            }
        }
        public WorkOrder WorkOrder
        {
            get
            {
                return this.GetRefEntity(WorkOrderProperty);
            }
            set
            {
                this.SetRefEntity(WorkOrderProperty, value);
            }
        }
        #endregion

        #region 工序属性
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<MarkSnInspectionViewModel>.RegisterRefId<double>(p => p.ProcessId);
        /// <summary>
        /// Process and Item below use the same id/entity pairing as the work order.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<MarkSnInspectionViewModel>.RegisterRef<Process>(p => p.Process, ProcessIdProperty);
        public double? ProcessId
        {
            get
            {
                return this.GetRefId(ProcessIdProperty);
            }
            set
            {
                this.SetRefId(ProcessIdProperty, value);
            }
        }
        public Process Process
        {
            get
            {
                return this.GetRefEntity(ProcessProperty);
            }
            set
            {
                this.SetRefEntity(ProcessProperty, value);
            }
        }
        #endregion

        #region 当前物料属性
        [Label("当前物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<MarkSnInspectionViewModel>.RegisterRefId<double>(p => p.ItemId);
        public static readonly RefEntityProperty<Item> ItemProperty = P<MarkSnInspectionViewModel>.RegisterRef<Item>(p => p.Item, ItemIdProperty);
        public double? ItemId
        {
            get
            {
                return this.GetRefId(ItemIdProperty);
            }
            set
            {
                this.SetRefId(ItemIdProperty, value);
            }
        }
        public Item Item
        {
            get
            {
                return this.GetRefEntity(ItemProperty);
            }
            set
            {
                this.SetRefEntity(ItemProperty, value);
            }
        }
        #endregion

        #region 序列号检验
        /// <summary>
        /// Each scanned serial becomes one entry. The list is read lazily through GetLazyList, is
        /// appended to only by ScanBarcodeHandle and is emptied by ResetInfo.
        /// </summary>
        public static readonly ListProperty<EntityList<MarkSnInspectionSnViewModel>> MarkSnInspectionSnViewModelListProperty = P<MarkSnInspectionViewModel>.RegisterList(p => p.MarkSnInspectionSnViewModelList, meta: new ListPropertyMeta { HasManyType = HasManyType.Root });

        public EntityList<MarkSnInspectionSnViewModel> MarkSnInspectionSnViewModelList
        {
            get
            {
                return this.GetLazyList(MarkSnInspectionSnViewModelListProperty);
            }
        }
        #endregion

        #region 检验项目明细
        /// <summary>
        /// Template copied into every scanned row. It must be assigned before the first scan:
        /// ScanBarcodeHandle iterates it without a null check, so a null list fails the scan, and
        /// OnBarcodeChanged then shows that failure as an error message.
        /// </summary>
        public List<StandardDetailInfo> StandardDetailInfos { get; set; }
        #endregion

        #region 扫描条码
        [Label("扫描条码")]
        public static readonly Property<string> BarcodeProperty = P<MarkSnInspectionViewModel>.Register(p => p.Barcode, meta: new PropertyMetadata<string>() { PropertyChangedCallBack = (s, e) => (s as MarkSnInspectionViewModel).OnBarcodeChanged(e) });

        public string Barcode
        {
            get { return this.GetProperty(BarcodeProperty); }
            set { this.SetProperty(BarcodeProperty, value); }
        }

        protected virtual void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            // The finally block below sets Barcode back to null, which runs this callback again;
            // this empty check makes that second pass return at once.
            if (Barcode.IsNullOrEmpty())
                return;

            // Exceptions from validation or row building, including the ValidationException texts,
            // are shown through the message service instead of propagating out of the property
            // setter.
            try
            {
                this.ScanBarcodeHandle(Barcode);
            }
            catch (Exception exp)
            {
                ClientRuntime.MessageService.ShowError(exp.Message.L10nFormat());
            }
            finally
            {
                // Clearing here readies the field for the next scan whether the scan succeeded or
                // failed.
                Barcode = null;
            }
        }

        private void ScanBarcodeHandle(string barcode)
        {
            if (ValidScanSn(barcode))
            {
                // Index is one more than the highest existing Index, so rows 1, 2 and 5 give 6,
                // and DefaultIfEmpty(0) makes the first row 1. LinkSn_PropertyChanged uses Index
                // to tell a row apart from its siblings.
                var markSnInspectionSnViewModel = new MarkSnInspectionSnViewModel()
                {
                    Index = MarkSnInspectionSnViewModelList.Select(p => p.Index).DefaultIfEmpty(0).Max() + 1,
                    Sn = barcode
                };
                // Removing before adding prevents a double subscription; on a new object the
                // removal does nothing.
                markSnInspectionSnViewModel.PropertyChanged -= LinkSn_PropertyChanged;
                markSnInspectionSnViewModel.PropertyChanged += LinkSn_PropertyChanged;
                // Each scanned row gets its own detail objects, so results entered for one serial
                // do not touch another. A null template UnitId becomes the default value.
                var markSnStandardDetailViewModelList = new EntityList<MarkSnStandardDetailViewModel>();
                //检验项目明细
                foreach (var item in StandardDetailInfos)
                {
                    markSnStandardDetailViewModelList.Add(new MarkSnStandardDetailViewModel()
                    {
                        IsSuitable = item.IsSuitable,
                        Accuracy = item.Accuracy,
                        Category = item.Category,
                        LimitLow = item.LimitLow,
                        LimitLowCompare = item.LimitLowCompare,
                        LimitLowDisplay = item.LimitLowDisplay,
                        LimitMax = item.LimitMax,
                        LimitMaxCompare = item.LimitMaxCompare,
                        LimitMaxDisplay = item.LimitMaxDisplay,
                        Name = item.Name,
                        UnitId = item.UnitId.GetValueOrDefault(),
                        CheckEquipCodes = item.CheckEquipCodes,
                        CheckEquipNames = item.CheckEquipNames,
                        InspectionBasis = item.InspectionBasis
                    });
                }

                // Every detail reports InspectionResult changes back to
                // InspectionResult_PropertyChanged so that row verdicts stay current.
                foreach (var item in markSnStandardDetailViewModelList)
                {
                    item.PropertyChanged -= InspectionResult_PropertyChanged;
                    item.PropertyChanged += InspectionResult_PropertyChanged;
                }

                markSnInspectionSnViewModel.MarkSnStandardDetailViewModelList.AddRange(markSnStandardDetailViewModelList);
                this.MarkSnInspectionSnViewModelList.Add(markSnInspectionSnViewModel);
            }
        }

        /// <summary>
        /// Never returns false. A serial already present as any row's Sn or LinkSn, or one for
        /// which HasMarkSN is true, throws a ValidationException that OnBarcodeChanged shows as an
        /// error. The local check runs first, so a duplicate in the list is rejected without a
        /// controller call.
        /// </summary>
        private bool ValidScanSn(string barcode)
        {
            if (MarkSnInspectionSnViewModelList.Any(s => s.Sn == barcode || s.LinkSn == barcode))
            {
                throw new ValidationException("序列号{0}已扫描，请勿重复扫描。".L10nFormat(barcode));
            }
            if (AppRuntime.Service.Resolve<ReportController>().HasMarkSN(barcode))
            {
                throw new ValidationException("当前序列号{0}已经绑定，无须扫描".L10nFormat(barcode));
            }
            return true;
        }

        #endregion

        #region 全局设置
        /// <summary>
        /// 【选填】检验项关联序列号是否必填
        /// </summary>
        [Label("关联序列号必填")]
        public static readonly Property<bool> ReqRelevanceSnProperty = P<MarkSnInspectionViewModel>.Register(e => e.ReqRelevanceSn);
        public bool ReqRelevanceSn
        {
            get
            {
                return this.GetProperty(ReqRelevanceSnProperty);
            }
            set
            {
                this.SetProperty(ReqRelevanceSnProperty, value);
            }
        }
        #endregion


        #endregion



        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {

        }


        public virtual void Onload()
        {
            this.Reset(true);
        }

        public virtual void OnClose()
        {
        }

        /// <summary>
        /// Raises Focused first, then delegates the clearing to ResetInfo.
        /// </summary>
        public virtual void Reset(bool isClearEmployee)
        {
            this.FocuseBarcode();
            ResetInfo(isClearEmployee);


        }

        public virtual void ResetInfo(bool isClearEmployee)
        {
            // The barcode callback fires here but returns at once on the null value, so no scan
            // runs.
            this.Barcode = null;
            MarkSnInspectionSnViewModelList.Clear();
        }


        /// <summary>
        /// Recomputes the verdict of every row, not only the sender's row, whenever any detail's
        /// InspectionResult changes. A row is set to NG if any detail is NG; an NG detail also
        /// fails the OK test, so NG wins. Otherwise the row is set to OK when all details that have
        /// a result or are IsSuitable are OK: OK, OK plus an unset non-suitable detail gives OK,
        /// and no qualifying detail at all also gives OK, because All is true on an empty set. An
        /// unset suitable detail leaves the row's previous verdict unchanged.
        /// </summary>
        private void InspectionResult_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == MarkSnStandardDetailViewModel.InspectionResultProperty.Name)
            {
                var detailViewModel = sender as MarkSnStandardDetailViewModel;
                if (detailViewModel != null)
                {
                    foreach (var item in MarkSnInspectionSnViewModelList)
                    {
                        if (item.MarkSnStandardDetailViewModelList.Any(p => p.InspectionResult == InspectionResult.NG))
                            item.InspectionResult = InspectionResult.NG;
                        if (item.MarkSnStandardDetailViewModelList.Where(p => p.InspectionResult.HasValue || p.IsSuitable).All(p => p.InspectionResult == InspectionResult.OK))
                            item.InspectionResult = InspectionResult.OK;
                    }
                }
            }

        }

        /// <summary>
        /// 判断关联序列号是否有重复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LinkSn_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == MarkSnInspectionSnViewModel.LinkSnProperty.Name)
            {
                var markSnInspectionSnViewModel = sender as MarkSnInspectionSnViewModel;
                if (markSnInspectionSnViewModel != null && markSnInspectionSnViewModel.LinkSn.IsNotEmpty())
                {
                    // Because && binds tighter than ||, this counts rows with the same LinkSn and
                    // a different Index, plus any row whose Sn equals the new LinkSn, this row
                    // included. For example, linking serial A to its own row is rejected.
                    var linkSnCount = MarkSnInspectionSnViewModelList.Where(p => p.LinkSn == markSnInspectionSnViewModel.LinkSn && p.Index != markSnInspectionSnViewModel.Index || p.Sn == markSnInspectionSnViewModel.LinkSn).Count();
                    if (linkSnCount > 0)
                    {
                        var value = markSnInspectionSnViewModel.LinkSn;
                        // Clearing before the throw keeps the rejected value off the row. The
                        // assignment re-enters this handler, where the IsNotEmpty check stops it.
                        markSnInspectionSnViewModel.LinkSn = null;
                        throw new ValidationException("当前关联序列号{0}已经绑定".L10nFormat(value));
                    }
                    // The lookup runs only after the local check passes. When a barcode is
                    // returned, LinkSn is cleared, and an exception follows if the match is on
                    // that barcode's Sn or on its LinkSn.
                    var barcode = AppRuntime.Service.Resolve<BarcodeController>().GetBarcodeByLinkSn(markSnInspectionSnViewModel.LinkSn);
                    if (barcode != null)
                    {
                        var linkSn = markSnInspectionSnViewModel.LinkSn;
                        markSnInspectionSnViewModel.LinkSn = null;
                        if (barcode.Sn == linkSn)
                            throw new ValidationException("当前关联序列号{0}在条码号中已存在".L10nFormat(linkSn));
                        if (barcode.LinkSn == linkSn)
                            throw new ValidationException("当前关联序列号{0}在关联序列号中已存在".L10nFormat(linkSn));
                    }
                }
            }
        }
    }
}
