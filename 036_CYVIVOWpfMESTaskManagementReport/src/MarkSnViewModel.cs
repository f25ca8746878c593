/*
 * Collects mark serial numbers: each scanned barcode becomes a numbered MarkSnDetailViewModel row,
 * after it is checked against the current rows and against ReportController.HasMarkSN. Each row's
 * LinkSn1 is checked when it is edited, against the other rows and against BarcodeController.
 * Setting Barcode triggers OnBarcodeChanged, which runs the scan, shows any exception as an error
 * message and then clears Barcode, so that the same code can be scanned again. Onload resets the
 * screen by raising Focused and clearing the import path, the barcode and the rows. The work
 * order, process, item, base item and base lot fields are held as properties, but the logic in
 * this class does not read them.
 */
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Common.CollectBarcodeConverters;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.TaskManagement;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.Common;

using System;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{      
    [ObjectModel.Label("刻标序列号采集")]
    [RootEntity]
    [Serializable()]
    public class MarkSnViewModel : ViewModel, IFocusTrigger
    {
        /// <summary>
        /// Subscribers are notified whenever FocuseBarcode is called; with no subscriber, the call
        /// does nothing.
        /// </summary>
        public event EventHandler Focused;
        /// <summary>
        /// 使barcode focus
        /// </summary>
        public void FocuseBarcode()
        {
            Focused?.Invoke(this, EventArgs.Empty);
        }

        #region ImportFilePath

        /// <summary>
        /// ResetInfo clears this value; nothing else in this class reads it.
        /// </summary>
        [ObjectModel.Label("导入文件")]
        public static readonly Property<string> ImportFilePathProperty =
            P<MarkSnViewModel>.Register(e => e.ImportFilePath);

        /// <summary>
        /// 导入文件
        /// </summary>
        public string ImportFilePath
        {
            get { return GetProperty(ImportFilePathProperty); }
            set { this.SetProperty(ImportFilePathProperty, value); }
        }

        #endregion

        #region WorkOrder

        /// <summary>
        /// 工单
        /// </summary>
        [ObjectModel.Label("工单")]
		public static readonly IRefIdProperty WorkOrderIdProperty = P<MarkSnViewModel>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// 工单
        /// </summary>
		public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<MarkSnViewModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
		public double? WorkOrderId
        {
            // The cast to double? lets a null id pass through, where a cast to plain double would
            // throw.
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            // RegisterRef pairs this reference with WorkOrderIdProperty, so the entity and its id
            // are handled through the same reference.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }


        #endregion

        #region Process

        /// <summary>
        /// 工序
        /// </summary>
        [ObjectModel.Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<MarkSnViewModel>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// 工序
        /// </summary>
		public static readonly RefEntityProperty<Process> ProcessProperty = P<MarkSnViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
		public double? ProcessId
        {
            get { return (double?)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }


        #endregion

        #region Item

        /// <summary>
        /// 当前物料
        /// </summary>
        [ObjectModel.Label("当前物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<MarkSnViewModel>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 当前物料
        /// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<MarkSnViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 当前物料
        /// </summary>
		public double? ItemId
        {
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 当前物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        #endregion

        #region BaseItem

        /// <summary>
        /// 底座产品
        /// </summary>
        [ObjectModel.Label("底座产品")]
		public static readonly IRefIdProperty BaseItemIdProperty = P<MarkSnViewModel>.RegisterRefId<double>(e => e.BaseItemId, ReferenceType.Normal);
        /// <summary>
        /// 底座产品
        /// </summary>
		public static readonly RefEntityProperty<Item> BaseItemProperty = P<MarkSnViewModel>.RegisterRef(e => e.BaseItem, BaseItemIdProperty);
        /// <summary>
        /// 底座产品
        /// </summary>
		public double? BaseItemId
        {
            get { return (double?)GetRefId(BaseItemIdProperty); }
            set { SetRefId(BaseItemIdProperty, value); }
        }
        /// <summary>
        /// 底座产品
        /// </summary>
        public Item BaseItem
        {
            // Item and BaseItem both reference the Item entity, but each goes through its own id
            // property.
            get { return GetRefEntity(BaseItemProperty); }
            set { SetRefEntity(BaseItemProperty, value); }
        }


        #endregion

        #region BaseLot

        /// <summary>
        /// 底座批号
        /// </summary>
        [ObjectModel.Label("底座批号")]
        public static readonly Property<string> BaseLotProperty =
            P<MarkSnViewModel>.Register(e => e.BaseLot);

        /// <summary>
        /// 底座批号
        /// </summary>
        public string BaseLot
        {
            get { return GetProperty(BaseLotProperty); }
            set { this.SetProperty(BaseLotProperty, value); }
        }

        #endregion

        #region MarkSnDetailViewModelList

        /// <summary>
        /// The list is registered as a LogicalParent list of detail rows and is fetched on demand
        /// through GetLazyList.
        /// </summary>
        public static readonly ListProperty<EntityList<MarkSnDetailViewModel>> MarkSnDetailViewModelListProperty =
            P<MarkSnViewModel>.RegisterList(e => e.MarkSnDetailViewModelList, new ListPropertyMeta { HasManyType = HasManyType.LogicalParent });


        public EntityList<MarkSnDetailViewModel> MarkSnDetailViewModelList
        {
            get { return GetLazyList(MarkSnDetailViewModelListProperty); }
        }

        #endregion

        #region ImportErrorMsg

        /// <summary>
        /// Nothing in this class assigns this message.
        /// </summary>
        [ObjectModel.Label("导入失败信息")]
        public static readonly Property<string> ImportErrorMsgProperty =
            P<MarkSnViewModel>.Register(e => e.ImportErrorMsg);

        /// <summary>
        /// 导入失败信息
        /// </summary>
        public string ImportErrorMsg
        {
            get { return GetProperty(ImportErrorMsgProperty); }
            set { this.SetProperty(ImportErrorMsgProperty, value); }
        }

        #endregion
        #region Barcode

        /// <summary>
        /// The change callback runs OnBarcodeChanged on every assignment, including the reset to
        /// null that it makes in its own finally block.
        /// </summary>
        [ObjectModel.Label("扫描条码")]
        public static readonly Property<string> BarcodeProperty =
            P<MarkSnViewModel>.Register(e => e.Barcode, new PropertyMetadata<string> { PropertyChangedCallBack = (s, e) => (s as MarkSnViewModel).OnBarcodeChanged(e) });

        /// <summary>
        /// 扫描条码
        /// </summary>
        public string Barcode
        {
            get { return GetProperty(BarcodeProperty); }
            set { this.SetProperty(BarcodeProperty, value); }
        }

        protected virtual void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            // A null or empty value returns immediately; this is the path taken when finally or
            // ResetInfo sets Barcode to null.
            if (Barcode.IsNullOrEmpty())
            {
                return;
            }
            try
            {

                ScanBarcodeHandle(Barcode);

            }
            catch (Exception ex)
            {
                // Every exception, whether from validation or from a controller lookup, is shown
                // as an error whose text goes through L10nFormat, and none of them propagates to
                // the code that set Barcode.
                ClientRuntime.MessageService.ShowError(ex.Message.L10nFormat());
            }
            finally
            {
                // The input is cleared after both success and failure, so the next scan starts
                // empty; this assignment re-enters OnBarcodeChanged, which stops at the empty
                // check.
                Barcode = null;
            }
        }

        #endregion

        #region 产品

        CollectBarcodeConverterConfigValue _barcodeFormatConfig;

        CollectBarcodeConverterConfigValue BarcodeFormatConfig
        {
            get
            {
                // The config is fetched from ConfigService on the first read and reused for the
                // rest of this instance's lifetime.
                if (_barcodeFormatConfig == null)
                {
                    _barcodeFormatConfig = ConfigService.GetConfig(new CollectBarcodeConverterConfig());
                }

                return _barcodeFormatConfig;
            }
        }

        #endregion

        #region 扫描条码

        /// <summary>
        /// 处理扫描的条码
        /// </summary>
        /// <param name="barcode"></param>
        private void ScanBarcodeHandle(string barcode)
        {
            // ValidScanSn either returns true or throws, so a row is added only when both of its
            // checks pass.
            if (ValidScanSn(barcode))
            {
                // Index is 1-based and taken from the current count: with 2 rows in the list, the
                // new row gets Index 3.
                var model = new MarkSnDetailViewModel() { Index =MarkSnDetailViewModelList.Count + 1 ,Sn = barcode };
                // Removing the handler before adding it keeps exactly one subscription per row, so
                // LinkSn_PropertyChanged runs once for each change.
                model.PropertyChanged -= LinkSn_PropertyChanged;
                model.PropertyChanged += LinkSn_PropertyChanged;

                MarkSnDetailViewModelList.Add(model);
            }
        }

        /// <summary>
        /// 验证扫描的序列号是否合法
        /// </summary>
        /// <param name="barcode"></param>
        private bool ValidScanSn(string barcode)
        {
            //是否存在于列表中
            if (MarkSnDetailViewModelList.Any(s => s.Sn == barcode || s.LinkSn1 ==barcode))
                throw new ValidationException("序列号{0}已扫描，请勿重复扫描。".L10nFormat(barcode));

            //数据库中是否已经被刻标
            if (AppRuntime.Service.Resolve<ReportController>().HasMarkSN(barcode))
            {
                // The in-memory check runs first, so a barcode already in the list as a Sn or
                // LinkSn1 is rejected without calling ReportController.
                throw new ValidationException("当前序列号{0}已经绑定，无须扫描".L10nFormat(barcode));
            }

            // This method never returns false; every failure is a ValidationException whose
            // message carries the barcode.
            return true;
        }


        #endregion



        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        public virtual void Onload()
        {
            // The initial load performs a full reset with isClearEmployee set to true.
            Reset(true);
        }
        /// <summary>
        /// Empty by default; the template calls it when the view closes.
        /// </summary>
        public virtual void OnClose()
        {

        }

        public virtual void Reset(bool isClearEmployee)
        {
            this.FocuseBarcode();
            ResetInfo(isClearEmployee);
        }

        public virtual void ResetInfo(bool isClearEmployee)
        {
            this.ImportFilePath = null;
            // Setting Barcode to null fires OnBarcodeChanged, which returns immediately on the
            // empty value.
            this.Barcode = null;

             // Clearing the rows restarts the numbering, so the next scan gets Index 1.
             this.MarkSnDetailViewModelList.Clear();
        }

        /// <summary>
        /// Runs for every property change on a row, but it checks only non-empty LinkSn1 values.
        /// The value is rejected when another row (one with a different Index) has the same
        /// LinkSn1, or when any row has it as its Sn. For example, with rows 1 (Sn A) and 2 (Sn B),
        /// typing A into row 2's LinkSn1 matches row 1's Sn and is rejected.
        /// </summary>
        private void LinkSn_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == MarkSnDetailViewModel.LinkSn1Property.Name)
            {
                var model = sender as MarkSnDetailViewModel;
                if (model != null && model.LinkSn1.IsNotEmpty())
                {
                    //判断列表中是否已扫描
                    if(MarkSnDetailViewModelList.Where(p => p.LinkSn1 == model.LinkSn1 && p.Index != model.Index || p.Sn == model.LinkSn1).Count() > 0)
                    {
                        var linkSn = model.LinkSn1;
                        // The value is cleared before throwing so the rejected link does not stay
                        // on the row; this assignment raises PropertyChanged again, but the empty
                        // value skips all the checks. The exception then propagates to the code
                        // that set LinkSn1.
                        model.LinkSn1 = null;
                        throw new ValidationException("当前关联序列号{0}已经绑定".L10nFormat(linkSn));
                    }
                    
                    //条码是否已有绑定此序列号
                    var barcode = AppRuntime.Service.Resolve<BarcodeController>().GetBarcodeByLinkSn(model.LinkSn1);
                    // When a barcode is found for this link serial, the link is cleared, and the
                    // message depends on whether the match is on the barcode's Sn or on its
                    // LinkSn. If neither field equals the value, the link is still cleared but no
                    // exception is thrown.
                    if (barcode != null)
                    {
                        var linkSn = model.LinkSn1;
                        model.LinkSn1 = null;
                        if (barcode.Sn == linkSn)
                            throw new ValidationException("当前关联序列号{0}在条码号中已存在".L10nFormat(linkSn));
                        else if (barcode.LinkSn == linkSn)
                            throw new ValidationException("当前关联序列号{0}在关联序列号中已存在".L10nFormat(linkSn));
                    }
                }
            }
        }
    }
}
