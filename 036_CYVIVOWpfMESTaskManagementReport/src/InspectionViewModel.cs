/*
 * Drives a production inspection screen where each scanned barcode adds an inspection row for the
 * chosen work order and process, and the row's result rolls up from its inspection items. In
 * serial mode the barcode is checked as a serial number of the work order. In non-serial mode it
 * is taken as a link serial and checked by process rules. Each row gets its own copy of
 * `StandardDetailInfos`, so that list must be set before scanning and before `LoadItemOrder`. A
 * serial-port listener feeds instrument frames into the current row, matching values to items by
 * position through a locally saved item order. Serial settings are also saved locally, and any
 * change to them reopens the port.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CYVIVO;
using CYVIVO.Commom.Entities;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.TaskManagement.Reports.Editors;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    [Serializable, RootEntity]
    [Label("生产检验")]
    public class InspectionViewModel : ViewModel, IFocusTrigger
    {
        /// <summary>
        /// Raised by `FocuseBarcode`, which `Reset` calls before it clears the rows.
        /// </summary>
        public event EventHandler Focused;
        public void FocuseBarcode()
        {
            if (Focused != null)
            {
                // Raised only when there is a subscriber; the null check avoids a
                // `NullReferenceException` when nothing listens.
                Focused(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stored as a double ref id. The scan handlers cast it to `double`, which throws
        /// `InvalidOperationException` when it is null, so a work order must be chosen before any
        /// scan.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<InspectionViewModel>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<InspectionViewModel>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public double? WorkOrderId
        {
            get { return GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// `ValidScanSn` casts `ProcessId` to `double` directly. `NoSnScanBarcodeHandle` checks
        /// `HasValue` only after the link-serial binding check, which receives `Process` as it is.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<InspectionViewModel>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<InspectionViewModel>.RegisterRef<CYVIVO.Tech.Processs.Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Together with `Item.ModelId` and `ProcessId`, it forms the key under which the item
        /// order is saved locally.
        /// </summary>
        [Label("当前物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<InspectionViewModel>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 当前物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<InspectionViewModel>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 当前物料
        /// </summary>
        public double? ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 当前物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 子行
        /// </summary>
        public static readonly ListProperty<EntityList<InspectionSnViewModel>> InspectionSnViewModelListProperty = P<InspectionViewModel>.RegisterList<EntityList<InspectionSnViewModel>>(e => e.InspectionSnViewModelList, new ListPropertyMeta { HasManyType = HasManyType.Composition });
        /// <summary>
        /// Holds one row per accepted scan. New rows take `Index` = current count + 1, so the first
        /// scan gets 1.
        /// </summary>
        public EntityList<InspectionSnViewModel> InspectionSnViewModelList
        {
            get { return this.GetLazyList(InspectionSnViewModelListProperty); }
        }

        /// <summary>
        /// 数据项顺序（当前物料+工序下的检验行维护，保存至本机参数文件，重启仍保留）
        /// </summary>
        public static readonly ListProperty<EntityList<InspectionItemOrderViewModel>> ItemOrderListProperty = P<InspectionViewModel>.RegisterList<EntityList<InspectionItemOrderViewModel>>(e => e.ItemOrderList, new ListPropertyMeta { HasManyType = HasManyType.Composition });
        /// <summary>
        /// Holds one row per position in the item order. `Seq` starts at 1, and instrument value i
        /// goes to the row with the i-th smallest `Seq`.
        /// </summary>
        public EntityList<InspectionItemOrderViewModel> ItemOrderList
        {
            get { return this.GetLazyList(ItemOrderListProperty); }
        }
        /// <summary>
        /// Set by `LoadItemOrder`. While it is still null, `ItemOrder_ItemKeyChanged` ignores
        /// edits, so nothing is saved under an unknown key.
        /// </summary>
        private string _itemOrderKey;

        /// <summary>
        /// 按当前检验数据项生成数据项顺序（默认表的顺序 + 参数文件里保存的顺序）
        /// </summary>
        public virtual void LoadItemOrder()
        {
            // Clears first, so a reload without standards leaves the order list empty rather than
            // stale.
            ItemOrderList.Clear();
            if (this.StandardDetailInfos == null || this.StandardDetailInfos.Count == 0) return;
            // Builds options in standard-table order. Category "A" with Name "L" displays as "A /
            // L"; an empty category shows just "L". The key comes from `BuildItemKey(Category,
            // Name)`, the same function `FillDeviceValues` uses, so order rows and detail rows
            // match.
            List<InspectionItemOption> options = this.StandardDetailInfos
                .Select(p => new InspectionItemOption
                {
                    Key = InspectionItemOrderSettings.BuildItemKey(p.Category, p.Name),
                    Display = p.Category.IsNullOrEmpty() ? p.Name : p.Category + " / " + p.Name
                })
                .ToList();
            // `CurrentOptions` is set through the type name, so the editor uses whichever option
            // list was loaded last.
            InspectionItemSelectEditor.CurrentOptions = options;
            _itemOrderKey = InspectionItemOrderSettings.BuildKey(Item?.ModelId, ItemId, ProcessId);
            // Passes the default key sequence (table order) and gets back the sequence to show,
            // using what the settings file holds for this key.
            List<string> keys = InspectionItemOrderSettings.Load().GetOrder(_itemOrderKey, options.Select(p => p.Key).ToList());
            for (int i = 0; i < keys.Count; i++)
            {
                // Every row shares the same `options` list. `ItemOrder_ItemKeyChanged` reads it
                // through `changed.Options`.
                var vm = new InspectionItemOrderViewModel { Seq = i + 1, ItemKey = keys[i], Options = options };
                // Each row is subscribed so that a user edit triggers duplicate repair and a save.
                vm.ItemKeyChanged += ItemOrder_ItemKeyChanged;
                ItemOrderList.Add(vm);
            }
        }

        /// <summary>
        /// 某一行选了别的行已选的数据项时自动换行（换成一个未被占用的选项）
        /// </summary>
        private void ItemOrder_ItemKeyChanged(object sender, EventArgs e)
        {
            // The key snapshot is taken after the edit. Example: options A, B, C and rows [A, B,
            // C]; row 1 changes to B, giving [B, B, C]. The other row is row 2, the first unused
            // key is A, and the result is [B, A, C]. If every option key is in use, `freeKey` is
            // null and the other row is left without a key, which `FillDeviceValues` then skips.
            InspectionItemOrderViewModel changed = sender as InspectionItemOrderViewModel;
            if (changed == null || _itemOrderKey == null) return;
            List<string> keys = ItemOrderList.Select(p => p.ItemKey).ToList();
            InspectionItemOrderViewModel other = ItemOrderList.FirstOrDefault(p => p != changed && p.ItemKey == changed.ItemKey);
            if (other != null)
            {
                string freeKey = changed.Options.Select(o => o.Key).FirstOrDefault(k => !keys.Contains(k));
                // Detaches the handler while assigning, so any `ItemKeyChanged` raised by this
                // assignment does not re-enter this method for the repaired row.
                other.ItemKeyChanged -= ItemOrder_ItemKeyChanged;
                other.ItemKey = freeKey;
                other.ItemKeyChanged += ItemOrder_ItemKeyChanged;
            }
            // Saves after every edit, whether or not a swap was needed.
            SaveItemOrder();
        }

        /// <summary>
        /// 数据项顺序保存至本机参数文件（仅本机生效）
        /// </summary>
        protected virtual void SaveItemOrder()
        {
            // Reloads the file before writing, so orders stored under other keys survive. Rows are
            // written in `Seq` order. A failure is only reported, and the edited order stays in
            // memory.
            try
            {
                InspectionItemOrderSettings settings = InspectionItemOrderSettings.Load();
                settings.SetOrder(_itemOrderKey, ItemOrderList.OrderBy(p => p.Seq).Select(p => p.ItemKey));
                settings.Save();
            }
            catch (Exception ex)
            {
                ClientRuntime.MessageService.ShowError(
                    "数据项顺序保存失败，下次打开仍是旧顺序。文件[{0}]：".L10nFormat(InspectionItemOrderSettings.FilePath) + ex.Message);
            }
        }
        /// <summary>
        /// Used as the option source by `LoadItemOrder` (null or empty is tolerated there). Both
        /// scan handlers loop over it with `foreach`, which throws on null.
        /// </summary>
        public List<CYVIVO.PQC.FinInspBills.StandardDetailInfo> StandardDetailInfos { get; set; }
        /// <summary>
        /// 扫描条码
        /// </summary>
        [Label("扫描条码")]
        public static readonly Property<string> BarcodeProperty = P<InspectionViewModel>.Register<string>(
            e => e.Barcode, new PropertyMetadata<string>
            {
                PropertyChangedCallBack = (s, e) =>
                    (s as InspectionViewModel).OnBarcodeChanged(e)
            });
        /// <summary>
        /// 扫描条码
        /// </summary>
        public string Barcode
        {
            get { return GetProperty(BarcodeProperty); }
            set { this.SetProperty(BarcodeProperty, value); }
        }
        /// <summary>
        /// The `finally` block sets `Barcode` to null, which fires this callback again. The empty
        /// check returns at once, so there is no loop. Any validation error is shown as a message,
        /// and the field is cleared either way, ready for the next scan.
        /// </summary>
        protected virtual void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            if (Barcode.IsNullOrEmpty()) return;
            try
            {
                // `NotCheckSn` selects the mode. False means the barcode must be a serial number
                // known for this work order; true treats it as a link serial.
                if (NotCheckSn == false)
                {
                    ScanBarcodeHandle(Barcode);
                }
                else
                {
                    NoSnScanBarcodeHandle(Barcode);
                }
            }
            catch (Exception exception)
            {
                ClientRuntime.MessageService.ShowError((exception.Message).L10nFormat());
            }
            finally
            {
                Barcode = null;
            }
        }

        private CYVIVO.Common.CollectBarcodeConverters.CollectBarcodeConverterConfigValue _barcodeFormatConfig = null;
        private CYVIVO.Common.CollectBarcodeConverters.CollectBarcodeConverterConfigValue BarcodeFormatConfig
        {
            get
            {
                // Fetched on first access and then cached for the life of this instance. If
                // `GetConfig` returns null, the `??` fetches again on every access.
                return _barcodeFormatConfig ?? (_barcodeFormatConfig = ConfigService.GetConfig(new CYVIVO.Common.CollectBarcodeConverters.CollectBarcodeConverterConfig()));
            }
        }


        /// <summary>
        /// 序列号扫描处理
        /// </summary>
        /// <param name="barcode"></param>
        /// <exception cref="ValidationException"></exception>
        private void ScanBarcodeHandle(string barcode)
        {
            //判断扫描东西是否是序列号
            Barcodes.Barcode scanBarcode = ValidScanSn(barcode);
            if (scanBarcode == null) return;
            // `Sn` is the scanned text. `LinkSn` is copied from the barcode record found by
            // `ValidScanSn`.
            InspectionSnViewModel inspectionSnViewModel = new InspectionSnViewModel()
            {
                Index = this.InspectionSnViewModelList.Count + 1,
                Sn = barcode,
                LinkSn = scanBarcode.LinkSn,
            };
            //循环添加
            EntityList<StandardDetailViewModel> standardDetails = new EntityList<StandardDetailViewModel>();
            // Copies each standard into a new detail object, so every row keeps its own values and
            // results. A null `UnitId` becomes 0.
            foreach (var detail in StandardDetailInfos)
            {
                standardDetails.Add(new StandardDetailViewModel
                {
                    IsSuitable = detail.IsSuitable,
                    Accuracy = detail.Accuracy,
                    Category = detail.Category,
                    LimitLow = detail.LimitLow,
                    LimitLowCompare = detail.LimitLowCompare,
                    LimitLowDisplay = detail.LimitLowDisplay,
                    LimitMax = detail.LimitMax,
                    LimitMaxCompare = detail.LimitMaxCompare,
                    LimitMaxDisplay = detail.LimitMaxDisplay,
                    Name = detail.Name,
                    UnitId = detail.UnitId.GetValueOrDefault(),
                    CheckEquipCodes = detail.CheckEquipCodes,
                    CheckEquipNames = detail.CheckEquipNames,
                    InspectionBasis=detail.InspectionBasis
                })
                ;
            }
            // Removing before adding guarantees exactly one subscription per detail. The handler
            // re-derives row results whenever an item result changes.
            foreach (var result in standardDetails)
            {
                result.PropertyChanged -= InspectionResult_PropertyChanged;
                result.PropertyChanged += InspectionResult_PropertyChanged;
            }
            // Details are attached before the row enters the list, so the row is complete when it
            // appears.
            inspectionSnViewModel.StandardDetailViewModelList.AddRange(standardDetails);
            this.InspectionSnViewModelList.Add(inspectionSnViewModel);

        }

        /// <summary>
        /// 非序列号扫描条码的处理   生成模拟序列号的数据
        /// 非序列号扫描处理
        /// </summary>
        /// <param name="barcode"></param>
        /// <exception cref="ValidationException"></exception>
        private void NoSnScanBarcodeHandle(string barcode)
        {
            // Duplicates are checked on `LinkSn` here, while `ValidScanSn` checks `Sn`. After that
            // comes the server check that this link serial is not already bound to a work order,
            // then the process rule check. Any failure throws before a row is built.
            if (InspectionSnViewModelList.Any(s => s.LinkSn == barcode)) throw new ValidationException("关联序列号{0}已扫描，请勿重复扫描。".L10nFormat(barcode));
            //检查关联序列号是否已绑定工单
            if (AppRuntime.Service.Resolve<WorkOrderController>().IsWorkOrderInspectionLinkSnRepeat((double)WorkOrderId, barcode, this.Process))
            {
                throw new ValidationException("当前关联序列号{0}已经绑定工单，不可以重复扫描".L10nFormat(barcode));
            }
            //工序规则校验
            if (!ProcessId.HasValue) throw new ValidationException("请选择工序");
            // The row is only added if this server-side process rule check for the work order and
            // process returns without throwing.
            AppRuntime.Service.Resolve<WorkOrderController>().ProcessValidationByWorkOrderId((double)this.WorkOrderId, (double)this.ProcessId, barcode);
            //构造一个序列号
            InspectionSnViewModel inspectionSnViewModel = new InspectionSnViewModel()
            {
                Index = this.InspectionSnViewModelList.Count + 1,
               LinkSn = barcode,
            };
            //循环添加
            EntityList<StandardDetailViewModel> standardDetails = new EntityList<StandardDetailViewModel>();
            foreach (var detail in StandardDetailInfos)
            {
                standardDetails.Add(new StandardDetailViewModel
                {
                    IsSuitable = detail.IsSuitable,
                    Accuracy = detail.Accuracy,
                    Category = detail.Category,
                    LimitLow = detail.LimitLow,
                    LimitLowCompare = detail.LimitLowCompare,
                    LimitLowDisplay = detail.LimitLowDisplay,
                    LimitMax = detail.LimitMax,
                    LimitMaxCompare = detail.LimitMaxCompare,
                    LimitMaxDisplay = detail.LimitMaxDisplay,
                    Name = detail.Name,
                    UnitId = detail.UnitId.GetValueOrDefault(),
                    CheckEquipCodes = detail.CheckEquipCodes,
                    CheckEquipNames = detail.CheckEquipNames,
                    InspectionBasis =detail.InspectionBasis
                })
                ;
            }
            foreach (var result in standardDetails)
            {
                result.PropertyChanged -= InspectionResult_PropertyChanged;
                result.PropertyChanged += InspectionResult_PropertyChanged;
            }
            inspectionSnViewModel.StandardDetailViewModelList.AddRange(standardDetails);
            this.InspectionSnViewModelList.Add(inspectionSnViewModel);
            return;
        }

        /// <summary>
        /// 扫描条码校验
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        private CYVIVO.Barcodes.Barcode ValidScanSn(string barcode)
        {
            // Runs three checks, each throwing `ValidationException`, which `OnBarcodeChanged`
            // shows: the serial is not already in the list, the serial exists and belongs to this
            // work order, and this process has not yet inspected it.
            if (InspectionSnViewModelList.Any(s => s.Sn == barcode)) throw new ValidationException("序列号{0}已扫描，请勿重复扫描。".L10nFormat(barcode));
            var scanBarcode = AppRuntime.Service.Resolve<CYVIVO.Barcodes.BarcodeController>().GetBarcode(barcode);
            //判断扫描的序列号是否是当前工单的序列号
            if (scanBarcode == null || scanBarcode.WorkOrderId != this.WorkOrderId)
            {
                throw new ValidationException("当前序列号{0}不是工单的序列号，请检查".L10nFormat(barcode));
            }
            //检查工序是否已经检验
            if (AppRuntime.Service.Resolve<WorkOrderController>().IsWoProcessLabelInspection((double)this.WorkOrderId, barcode, (double)this.ProcessId))
            {
                throw new ValidationException("当前序列号{0}已经检验，无须扫描".L10nFormat(barcode));
            }

            // The caller needs the record for its `LinkSn`.
            return scanBarcode;
        }

        /// <summary>
        /// 是否非序列号检验
        /// </summary>
        public bool NotCheckSn
        {
            get { return GetProperty(NotCheckSnProperty); }
            set { SetProperty(NotCheckSnProperty, value); }
        }
        [Label("非序列号检验")]
        public static readonly Property<bool> NotCheckSnProperty = P<InspectionViewModel>.Register<bool>(e => e.NotCheckSn);

        /// <summary>
        /// Handles two cases. Turning `NotCheckSn` on is refused once the work order's serial rows
        /// reach its planned quantity. A change to any serial setting saves the settings and
        /// reopens the port, unless `LoadSerialSettings` is applying them.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            if (e.Property == NotCheckSnProperty)
            {
                if (NotCheckSn)
                {
                    //序列号条目已达工单计划数时不能勾选非序列号检验
                    if (WorkOrderId.HasValue && AppRuntime.Service.Resolve<CYVIVO.MES.TaskManagement.Reports.ReportController>().ValidateWorkOrderInspectionSnExceedPlanQty(WorkOrderId.Value))
                    {
                        // Resetting to false re-enters this method, and the inner branch then does
                        // nothing.
                        NotCheckSn = false;
                        ClientRuntime.MessageService.ShowError("生产检验序列号条目已达到工单计划数，不能勾选非序列号检验".L10N());
                    }
                }
            }
            else if (!_applyingSerialSettings && IsSerialSettingProperty(e.Property))
            {
                OnSerialSettingsChanged();
            }
        }

        /// <summary>
        /// Lists the six port settings whose change triggers `OnSerialSettingsChanged`.
        /// </summary>
        private static bool IsSerialSettingProperty(IManagedProperty property)
        {
            return property == SerialPortNameProperty
                || property == SerialBaudRateProperty
                || property == SerialDataBitsProperty
                || property == SerialParityProperty
                || property == SerialStopBitsProperty
                || property == SerialHandshakeProperty;
        }

        #region 检测仪器接入
        /// <summary>仪器连接状态</summary>
        [Label("仪器连接")]
        public static readonly Property<DeviceLinkState> DeviceLinkStateProperty = P<InspectionViewModel>.Register<DeviceLinkState>(e => e.DeviceLinkState);

        /// <summary>串口号</summary>
        [Label("串口号")]
        public static readonly Property<string> SerialPortNameProperty = P<InspectionViewModel>.Register<string>(e => e.SerialPortName);

        /// <summary>波特率</summary>
        [Label("波特率")]
        public static readonly Property<int> SerialBaudRateProperty = P<InspectionViewModel>.Register<int>(e => e.SerialBaudRate);

        /// <summary>数据位</summary>
        [Label("数据位")]
        public static readonly Property<int> SerialDataBitsProperty = P<InspectionViewModel>.Register<int>(e => e.SerialDataBits);

        /// <summary>校验位</summary>
        [Label("校验位")]
        public static readonly Property<SerialParity> SerialParityProperty = P<InspectionViewModel>.Register<SerialParity>(e => e.SerialParity);

        /// <summary>停止位</summary>
        [Label("停止位")]
        public static readonly Property<SerialStopBits> SerialStopBitsProperty = P<InspectionViewModel>.Register<SerialStopBits>(e => e.SerialStopBits);

        /// <summary>流控</summary>
        [Label("流控")]
        public static readonly Property<SerialHandshake> SerialHandshakeProperty = P<InspectionViewModel>.Register<SerialHandshake>(e => e.SerialHandshake);

        /// <summary>
        /// Set to `Opened` only after `Start` succeeds, and to `Closed` on failure or on
        /// `StopDeviceListen`.
        /// </summary>
        public DeviceLinkState DeviceLinkState
        {
            get { return GetProperty(DeviceLinkStateProperty); }
            set { this.SetProperty(DeviceLinkStateProperty, value); }
        }

        public string SerialPortName
        {
            get { return GetProperty(SerialPortNameProperty); }
            set { this.SetProperty(SerialPortNameProperty, value); }
        }

        public int SerialBaudRate
        {
            get { return GetProperty(SerialBaudRateProperty); }
            set { this.SetProperty(SerialBaudRateProperty, value); }
        }

        public int SerialDataBits
        {
            get { return GetProperty(SerialDataBitsProperty); }
            set { this.SetProperty(SerialDataBitsProperty, value); }
        }

        public SerialParity SerialParity
        {
            get { return GetProperty(SerialParityProperty); }
            set { this.SetProperty(SerialParityProperty, value); }
        }

        public SerialStopBits SerialStopBits
        {
            get { return GetProperty(SerialStopBitsProperty); }
            set { this.SetProperty(SerialStopBitsProperty, value); }
        }

        public SerialHandshake SerialHandshake
        {
            get { return GetProperty(SerialHandshakeProperty); }
            set { this.SetProperty(SerialHandshakeProperty, value); }
        }

        /// <summary>从本机参数文件加载串口参数，不触发保存</summary>
        public virtual void LoadSerialSettings()
        {
            // Only loads the values; it does not open the port, so `StartDeviceListen` must be
            // called afterwards.
            InspectionSerialPortSettings settings = InspectionSerialPortSettings.Load();
            // The flag is cleared in `finally`, so an exception while assigning cannot leave
            // change handling switched off.
            this._applyingSerialSettings = true;
            try
            {
                SerialPortName = settings.PortName;
                SerialBaudRate = settings.BaudRate;
                SerialDataBits = settings.DataBits;
                SerialParity = settings.Parity;
                SerialStopBits = settings.StopBits;
                SerialHandshake = settings.Handshake;
            }
            finally
            {
                this._applyingSerialSettings = false;
            }
        }

        private bool _applyingSerialSettings = false;

        /// <summary>
        /// Takes a snapshot of the current properties. The same snapshot shape serves for saving
        /// and for opening the port.
        /// </summary>
        private InspectionSerialPortSettings BuildSerialSettings()
        {
            return new InspectionSerialPortSettings
            {
                PortName = SerialPortName,
                BaudRate = SerialBaudRate,
                DataBits = SerialDataBits,
                Parity = SerialParity,
                StopBits = SerialStopBits,
                Handshake = SerialHandshake
            };
        }

        /// <summary>串口参数变更：保存到参数文件（下次打开自动获取）并按新参数重新打开串口</summary>
        protected virtual void OnSerialSettingsChanged()
        {
            // Runs on every single setting change. Changing the baud rate alone, for example,
            // saves the file and reopens the port. A save failure is reported, but the port still
            // reopens with the in-memory values.
            InspectionSerialPortSettings settings = BuildSerialSettings();
            try
            {
                settings.Save();
            }
            catch (Exception ex)
            {
                ClientRuntime.MessageService.ShowError(
                    "串口参数保存失败，下次打开仍是旧参数。文件[{0}]：".L10nFormat(InspectionSerialPortSettings.FilePath) + ex.Message);
            }
            StopDeviceListen();
            StartDeviceListen();
            // The confirmation appears only if the new listener reports it is listening. A failed
            // open has already shown its own message.
            if (_deviceListener != null && _deviceListener.IsListening)
                ClientRuntime.MessageService.ShowMessage("串口[{0}]已按新参数打开。".L10nFormat(settings.PortName));
        }

        /// <summary>当前录入行</summary>
        public InspectionSnViewModel CurrentSn { get; set; }

        /// <summary>
        /// At most one listener exists. `StartDeviceListen` replaces it and `StopDeviceListen`
        /// disposes it.
        /// </summary>
        private InspectionDeviceListener _deviceListener;

        /// <summary>按本机保存的串口参数打开检测仪器串口监听（失败则界面显示未连接，检测值手工录入）</summary>
        public virtual void StartDeviceListen()
        {
            // Disposes any earlier listener first, so two listeners never deliver frames at once.
            StopDeviceListen();
            InspectionSerialPortSettings settings = BuildSerialSettings();
            _deviceListener = new InspectionDeviceListener();
            // Subscribes before `Start`, so frames arriving right after the port opens are
            // handled.
            _deviceListener.FrameReceived += DeviceListener_FrameReceived;
            try
            {
                _deviceListener.Start(settings);
                DeviceLinkState = DeviceLinkState.Opened;
            }
            catch (Exception ex)
            {
                // On failure the listener stays assigned, so a later `StopDeviceListen` still
                // disposes it. The message is informational because values can still be typed in
                // by hand.
                DeviceLinkState = DeviceLinkState.Closed;
                ClientRuntime.MessageService.ShowMessage(
                    "打开检测仪器串口[{0}]失败，检测值需手工录入：".L10nFormat(settings.PortName) + ex.Message);
            }
        }

        /// <summary>关闭检测仪器串口监听</summary>
        public virtual void StopDeviceListen()
        {
            // Marks the state `Closed` even when no listener exists.
            DeviceLinkState = DeviceLinkState.Closed;
            if (_deviceListener == null) return;
            // Detaches before disposing, so this view model stops receiving frames from the old
            // listener.
            _deviceListener.FrameReceived -= DeviceListener_FrameReceived;
            _deviceListener.Dispose();
            _deviceListener = null;
        }

        private void DeviceListener_FrameReceived(object sender, InspectionDeviceFrameEventArgs e)
        {
            // 串口读线程收到报文后投递到界面线程填入检测值
            ClientRuntime.MainThread.InvokeIfRequired(() =>
            {
                // Exceptions are caught inside the UI-thread callback and shown, so a bad frame or
                // a missing row only produces a message.
                try
                {
                    FillDeviceValues(e.Frame);
                }
                catch (Exception ex)
                {
                    ClientRuntime.MessageService.ShowError(ex.Message.L10nFormat());
                }
            });
        }

        protected virtual void FillDeviceValues(string frame)
        {
            // Fills `CurrentSn` if it is still in the list, otherwise the last scanned row. With
            // no rows at all it throws.
            InspectionSnViewModel sn = CurrentSn;
            if (sn == null || !InspectionSnViewModelList.Any(p => p == sn))
                sn = InspectionSnViewModelList.LastOrDefault();
            if (sn == null)
                throw new ValidationException("收到检测仪器数据，但尚未扫描序列号，请先扫描序列号。".L10N());

            // The parsed message holds the values in device order and a declared count.
            InspectionDeviceMessage message = InspectionDeviceMessageParser.Parse(frame);

            // 按完整显示名匹配检验项（规格名相同、类别不同的不能串）；一名对应多行时填第一行
            var stateByName = sn.StandardDetailViewModelList
                .GroupBy(p => InspectionItemOrderSettings.BuildItemKey(p.Category, p.Name))
                .ToDictionary(g => g.Key, g => g.First());

            // 按维护的「数据项顺序」依次填入（仪器报文不带项目名，按顺序对应）
            var itemOrderRows = ItemOrderList.OrderBy(p => p.Seq).ToList();
            // Duplicate category/name pairs in a row are grouped, and only the first detail of
            // each pair is filled.
            int matched = 0;
            // Example: 5 values and 4 order rows gives count = 4. The fifth value is dropped, and
            // the mismatch notice below reports 5, 4 and the number filled.
            int count = Math.Min(message.Values.Count, itemOrderRows.Count);
            for (int i = 0; i < count; i++)
            {
                StandardDetailViewModel detail;
                // Skips positions whose key is null or is no longer among this row's details, for
                // instance a saved key for a removed standard. Those values are not filled and
                // `matched` does not count them.
                if (itemOrderRows[i].ItemKey != null && stateByName.TryGetValue(itemOrderRows[i].ItemKey, out detail))
                {
                    detail.Value = message.Values[i];
                    matched++;
                }
            }

            // The count-mismatch notice takes precedence. The declared-count notice only appears
            // when values and order rows agree in number, for example declared 6, received 5, 5
            // order rows.
            if (message.Values.Count != itemOrderRows.Count)
            {
                ClientRuntime.MessageService.ShowMessage(
                    "检测仪器上报{0}个检测值，数据项顺序配置了{1}项，已填入{2}项，请核对。"
                        .L10nFormat(message.Values.Count, itemOrderRows.Count, matched));
            }
            else if (message.Values.Count != message.DeclaredCount)
            {
                ClientRuntime.MessageService.ShowMessage(
                    "检测仪器报文声明{0}个数据项，实际收到{1}个，已按实际收到的填入，请核对。"
                        .L10nFormat(message.DeclaredCount, message.Values.Count));
            }
        }
        #endregion


        /// <summary>
        /// Starts the screen from a cleared state with `isClearEmployee` true.
        /// </summary>
        public virtual void Onload()
        {
            Reset(true);
        }
        public virtual void OnClose()
        {

        }
        public virtual void Reset(bool isClearEmployee)
        {
            // Raises the focus event first, then clears the scan state.
            FocuseBarcode();
            ResetInfo(isClearEmployee);
        }
        /// <summary>
        /// Setting `Barcode` to null is harmless because the callback returns early on empty. The
        /// item order list and the serial port are left untouched.
        /// </summary>
        public virtual void ResetInfo(bool isClearEmployee)
        {
            this.Barcode = null;
            CurrentSn = null;
            InspectionSnViewModelList.Clear();
        }

        /// <summary>
        /// Any item's result change re-derives the result of every row, not only the sender's row.
        /// A row becomes NG if any item is NG. It becomes OK when every item that has a result or
        /// is marked `IsSuitable` is OK. Example: items [OK, no result with `IsSuitable` false]
        /// gives OK. Items [OK, no result with `IsSuitable` true] matches neither rule, so the
        /// previous result stays. When no items qualify, `All` is true and the row becomes OK.
        /// </summary>
        private void InspectionResult_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == StandardDetailViewModel.InspectionResultProperty.Name)
            {
                StandardDetailViewModel detail = sender as StandardDetailViewModel;
                if (detail != null)
                {
                    foreach (var inspectionSn in InspectionSnViewModelList)
                    {
                        if (inspectionSn.StandardDetailViewModelList.Any(p => p.InspectionResult == InspectionResult.NG)) inspectionSn.InspectionResult = InspectionResult.NG;
                        if (inspectionSn.StandardDetailViewModelList.Where(p => p.InspectionResult.HasValue == true || p.IsSuitable == true).All(p => p.InspectionResult == InspectionResult.OK)) inspectionSn.InspectionResult = InspectionResult.OK;
                    }
                }
            }

        }
    }
}
