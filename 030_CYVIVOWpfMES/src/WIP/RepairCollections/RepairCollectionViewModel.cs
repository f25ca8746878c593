/*
 * Drives a repair-station screen with two modes chosen by RepairCollectionOperate, and every
 * scanned barcode is routed by OnBarcodeChanged according to that mode. In Unbound mode a scanned
 * SN loads its work order's key-item load logs into WipKeyItems, and Submit checks the rows marked
 * IsUnbound and opens a return dialog. In Binding mode the first scan is an SN whose unbind logs
 * fill UnBindLogs, and later scans are item labels bound against those logs until the screen is
 * reset. The return dialog, the optional location picker and SelectionReset share returnData,
 * infos and _openSelectionLoc across their Closing and Closed handlers.
 */
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.ProductStorage;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.LES.Interfaces.Datas;
using CYVIVO.LES.RetreatItemManage;
using CYVIVO.MES.Configs;
using CYVIVO.MES.LoadItems;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.MES.UnBindLogs;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WIP.RepairCollections;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.View;
using CYVIVO.View.Workbench;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Wpf.MES.WIP.RepairCollections
{
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(DevicePortConfig))]
    [EntityWithConfig(typeof(SerialPortsConfig))]
    [Label("返修采集")]
    public class RepairCollectionViewModel : DataCollectionViewModel<RepairCollectionController>
    {
        /// <summary>
        /// In Binding mode, true makes the next barcode an SN and false makes it an item label;
        /// RepairCollectionReset sets it back to true and BindingScanSn clears it.
        /// </summary>
        [Label("是否扫描标签")]
        public static readonly Property<bool> IsScanSnProperty = P<RepairCollectionViewModel>.Register(e => e.IsScanSn);

        [Label("SN")]
        public static readonly Property<string> SNProperty = P<RepairCollectionViewModel>.Register(e => e.SN);

        /// <summary>
        /// The change callback refocuses the barcode box, runs a full Reset and refreshes the tip;
        /// OnPropertyChanged also clears the scan state for this same property.
        /// </summary>
        [Label("返修操作类型")]
        public static readonly Property<RepairCollectionOperate> RepairCollectionOperateProperty = P<RepairCollectionViewModel>.Register(
            e => e.RepairCollectionOperate,
            new PropertyMetadata<RepairCollectionOperate> { PropertyChangedCallBack = (o, e) => (o as RepairCollectionViewModel).OnRepairCollectionOperateChange(e) });

        /// <summary>
        /// Filled only by GetUnboundKeyItem; rows the user marks IsUnbound are the ones
        /// SubmitUnboundKeyItem checks.
        /// </summary>
        [Label("关键件")]
        public static readonly ListProperty<EntityList<LoadItemLog>> WipKeyItemsProperty = P<RepairCollectionViewModel>.RegisterList(
            e => e.WipKeyItems, new ListPropertyMeta { HasManyType = HasManyType.Composition, 
                DataProvider = new ListLoaderProvider(e => new EntityList<LoadItemLog>()) });
      

        /// <summary>
        /// Filled by BindingScanSn and updated in place by BindingScanItemLabel; GetReturnLabelInfo
        /// also reads it to build the return label list.
        /// </summary>
        [Label("关键件解绑记录")]
        public static readonly ListProperty<EntityList<UnBindLogViewModel>> UnBindLogsProperty = P<RepairCollectionViewModel>.RegisterList(
            e => e.UnBindLogs, new ListPropertyMeta
            {
                HasManyType = HasManyType.Composition,
                DataProvider = new ListLoaderProvider(e => new EntityList<UnBindLogViewModel>())
            });

        /// <summary>
        /// Starts in Unbound mode with an empty key-item list and SN scanning enabled.
        /// </summary>
        public RepairCollectionViewModel()
        {
            this.RepairCollectionOperate = RepairCollectionOperate.Unbound;
            this.WipKeyItems.Clear();
            this.IsScanSn = true;
        }

        public bool IsScanSn
        {
            get { return this.GetProperty(IsScanSnProperty); }
            set { this.SetProperty(IsScanSnProperty, value); }
        }

        public string SN
        {
            get { return this.GetProperty(SNProperty); }
            set { this.SetProperty(SNProperty, value); }
        }

        /// <summary>
        /// Set by the return dialog's Closing handler when more than one return location exists,
        /// read by the Closed handler that OpenSelectLoc registers, and cleared with returnData and
        /// infos by SelectionReset.
        /// </summary>
        private bool _openSelectionLoc = false;

        /// <summary> 退料信息模型 </summary>
        private ReturnData returnData = null;

        /// <summary> 关键件标签列表 </summary>
        private List<ReturnSnData> infos = null;

        /// <summary>
        /// Errors thrown by Reset or the tip lookup are shown to the user instead of escaping the
        /// property setter.
        /// </summary>
        private void OnRepairCollectionOperateChange(ManagedPropertyChangedEventArgs e)
        {
            FocuseBarcode();
            try
            {
                this.Reset();
                var richOpt = (RepairCollectionOperate)e.NewValue;
                this.SetRepairCollectionTips(richOpt);
            }
            catch (Exception ex)
            {
                this.ShowError(ex);
            }
        }

        /// <summary> 返修操作类型 </summary>
        public RepairCollectionOperate RepairCollectionOperate
        {
            get { return this.GetProperty(RepairCollectionOperateProperty); }
            set { this.SetProperty(RepairCollectionOperateProperty, value); }
        }

        /// <summary> 关键件 </summary>
        public EntityList<LoadItemLog> WipKeyItems
        {
            get { return this.GetLazyList(WipKeyItemsProperty); }
        }

        public EntityList<UnBindLogViewModel> UnBindLogs
        {
            get { return this.GetLazyList(UnBindLogsProperty); }
        }

        public override void Onload()
        {
            Reset();
        }

        /// <summary>
        /// The base reset runs first, then this screen's own fields are cleared and the tip for the
        /// current mode is shown again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            RepairCollectionReset();
            SetRepairCollectionTips(this.RepairCollectionOperate);
        }

        /// <summary>
        /// Clears only the scan state; returnData, infos and the location flag belong to the return
        /// flow and are cleared by SelectionReset.
        /// </summary>
        private void RepairCollectionReset()
        {
            this.SN = null;
            this.WorkOrder = null;
            this.WorkOrderId = null;
            this.WipKeyItems.Clear();
            this.UnBindLogs.Clear();
            IsScanSn = true;
        }

        /// <summary>
        /// Both modes show the same tip; any other operate value leaves the current tip as it is.
        /// </summary>
        private void SetRepairCollectionTips(RepairCollectionOperate curRwkOpt)
        {
            if (curRwkOpt == RepairCollectionOperate.Unbound)
            {
                this.ShowTips("请扫描工单条码".L10N());
            }
            else if (curRwkOpt == RepairCollectionOperate.Binding)
            {
                this.ShowTips("请扫描工单条码".L10N());
            }
        }

        /// <summary>
        /// Runs in addition to the metadata callback, so a mode change clears SN, work order and
        /// both lists even if the callback fails partway.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == RepairCollectionOperateProperty)
            {
                RepairCollectionReset();
            }
        }

        /// <summary>
        /// Routes each scan by mode: Unbound always restarts with a new SN, and Binding restarts
        /// only while IsScanSn is true.
        /// </summary>
        protected override void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            // Also stops the handler from running again when the finally block sets Barcode to
            // null.
            if (!this.Barcode.IsNotEmpty()) return;

            try
            {
                this.ClearInfos();
                if (RepairCollectionOperate == RepairCollectionOperate.Unbound)
                {
                    RepairCollectionReset();
                    GetUnboundKeyItem(Barcode);
                }
                else if (RepairCollectionOperate == RepairCollectionOperate.Binding)
                {
                    if(IsScanSn)
                    {
                        RepairCollectionReset();
                        BindingScanSn(Barcode);
                    }
                    else
                    {
                        // No reset here, so UnBindLogs and their BindingQty totals carry over from
                        // one label scan to the next.
                        BindingScanItemLabel(Barcode);
                    }
                }
            }
            catch (Exception ex)
            {
                this.ShowError(ex);
            }
            finally
            {
                // The barcode box is cleared after every scan, whether it succeeded or failed, so
                // the same code can be scanned again.
                this.Barcode = null;
            }
        }

        /// <summary>
        /// Does nothing in Binding mode, because binds are saved as each label is scanned.
        /// </summary>
        public virtual void Submit()
        {
            try
            {
                if (RepairCollectionOperate == RepairCollectionOperate.Unbound)
                {
                    SubmitUnboundKeyItem();
                }
            }
            catch (Exception ex)
            {
                this.ShowError(ex);
            }
        }

        /// <summary> 获取解绑关键件 </summary>
        /// <param name="sn"></param>
        private void GetUnboundKeyItem(string sn)
        {
            // SN is set before any check, so a failing scan still shows the scanned code.
            this.WipKeyItems.Clear();
            this.SN = sn;
            var st = AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(sn) ??
                 throw new ValidationException("条码[{0}]不存在".L10nFormat(sn));
            this.WorkOrder = RF.GetById<WorkOrder>(st.WorkOrderId);
            // Passing true to the stored-barcode check makes a barcode that is already in storage
            // fail here, before any key items are loaded.
            if (AppRuntime.Service.Resolve<IProductStorage>().ValidateBarcodeIsStored(sn, true)) throw new ValidationException("条码[{0}]已入库，不允许进行解绑".L10nFormat(sn));
            // The distinct item ids and label numbers from the SN's existing unbind logs limit the
            // work-order query and the filter below.
            var logs = AppRuntime.Service.Resolve<LoadItemController>().GetUnBindLogBySn(sn, false);
            var unBindItemIds = logs.Select(p => p.ItemId).Distinct().ToList();
            var unBindLabels = logs.Select(p => p.LabelNo).Distinct().ToList();
            //根据工单查询工单下所有关键件清单
            EntityList<LoadItemLog> datas = AppRuntime.Service.Resolve<LoadItemController>().GetLoadItemLogByWorkOrderId(this.WorkOrder.Id, unBindLabels);
            // Removes rows that have no SN and whose item already appears in this SN's unbind
            // logs. For example, if item 7 was unbound before, a loose row for item 7 is dropped,
            // while a row for item 7 recorded against this SN stays.
            List<Double> excludeIds = datas.Where(p => (p.SN == null || p.SN == "") && unBindItemIds.Contains(p.ItemId)).Select(p => p.Id).ToList();
            datas = datas.Where(p => !excludeIds.Contains(p.Id)).AsEntityList();

            // Thrown when the filtered list is empty, so the screen never shows an empty grid for
            // a valid SN.
            if (datas.Count <= 0) throw new ValidationException("条码[{0}]不存在关键件，不允许解绑".L10nFormat(sn));
            //设置页面关键件清单可解绑数量
            datas.ForEach(log => log.ShowQty = log.Qty - log.UnbindQty);

            // Rows for this SN are listed first, then rows with no SN; rows recorded against any
            // other SN are not added.
            List<LoadItemLog> logDatas = datas.Where(p => p.SN == sn).ToList();
            List<LoadItemLog> itemDatas = datas.Where(p => p.SN == null || p.SN == "").ToList();

            WipKeyItems.AddRange(logDatas);
            WipKeyItems.AddRange(itemDatas);
            this.ShowTips("条码扫描[{0}]成功".L10nFormat(sn));
        }

        /// <summary> 提交解绑关键件 </summary>
        private void SubmitUnboundKeyItem()
        {
            // Only rows the user ticked are submitted; an empty selection is rejected before the
            // dialog opens.
            EntityList<LoadItemLog> Items = WipKeyItems.Where(p => p.IsUnbound).AsEntityList();

            if (Items.Count() <= 0) throw new ValidationException("请选择解绑关键件再进行提交".L10N());

            // Counts ticked rows per ItemId; two ticked rows for the same item give a count of 2
            // and reject the submit.
            Dictionary<Double, Int32> ddd = Items.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Count());
            if (ddd.Any(p => p.Value > 1)) throw new ValidationException("相同的物料，只能提交一个标签".L10N());

            this.CreateRepairRetViewModelView(this.SN);

            // Clears the screen once CreateRepairRetViewModelView returns.
            RepairCollectionReset();
        }

        /// <summary>
        /// Opens the return dialog for the SN; the return itself is submitted from the dialog's
        /// Closing handler, or from the location picker when several locations match.
        /// </summary>
        public virtual void CreateRepairRetViewModelView(string sn)
        {
            RepairRetViewModel model = new RepairRetViewModel(sn);
            ControlResult ret = new DetailsUITemplate(model.GetType(), "DetailsView", typeof(RepairRetViewModel).FullName).CreateUI();
            ret.MainView.Data = model;

            var ride = ClientRuntime.Workbench.ShowDialog(ret, w =>
            {
                w.Height = 240;
                w.Width = 300;
                w.Title = "生产退料";
                w.Closing += (s, k) =>
                {
                    var viewData = ret.MainView.Data as RepairRetViewModel;
                    // Any result other than 0 closes the dialog without validating or submitting.
                    if (!(w.Result == 0)) return; //若用户点了x  不执行相关操作 
                    try
                    {
                        //入库类型是(作业不良退料),那么判断是否有选补料原因
                        if (viewData.Transaction.Name == "作业不良退料")
                        {
                            // Defect returns need a reason, a responsible department and a
                            // responsible person before anything is built.
                            if (viewData.RepItemCode == null) throw new ValidationException("请选择补料原因".L10N());
                            if (viewData.RepDepartId == null) throw new ValidationException("请选择责任部门".L10N());
                            if (viewData.RepEmployeeId == null) throw new ValidationException("请选择责任人".L10N());
                        }
                        //入库类型是(良品退料), 而且未选仓库 , 则不执行
                        if (viewData.Transaction.Name == "良品退料" && (viewData.WarehouseId == null || viewData.WarehouseId == 0)) throw new ValidationException("请选择退料仓库".L10N());
                        // LocCode starts null and is filled from the location lookup or by the
                        // picker; returnData and infos stay in fields so the picker's handler can
                        // reuse them.
                        returnData = new ReturnData
                        {
                            WarehouseId = viewData.WarehouseId,
                            LocCode = null,
                            Reason = "",
                            RepItemCode = viewData.RepItemCode?.Code,
                            Remark = viewData.Remark,
                            TransactionId = viewData.TransactionId
                        };

                        //退料标签list
                        infos = GetReturnLabelInfo();

                        // Good returns go straight to submission with the chosen warehouse and no
                        // location lookup.
                        if (viewData.Transaction.Name == "良品退料")
                        {
                            AppRuntime.Service.Resolve<RetreatItemManageController>().SubmitWithdrawalableItemLabelInfos(infos, returnData);
                        }
                        else
                        {
                            // The department filter is passed only for defect returns; other
                            // non-good types query with null.
                            var repDepartId = viewData.Transaction.Name == "作业不良退料" ? viewData.RepDepartId : null;
                            var list = AppRuntime.Service.Resolve<RetreatItemManageController>().GetReturnLocList(this.WorkOrder.Id, viewData.TransactionId, repDepartId);
                            // With more than one location the handler returns without cancelling,
                            // so the dialog closes and the Closed handler from OpenSelectLoc opens
                            // the picker.
                            if (list.Count > 1)
                            {
                                //打开下一个窗口
                                returnData.RepDepartId = viewData.RepDepartId;
                                returnData.RepPersonId = viewData.RepEmployeeId;
                                _openSelectionLoc = true;
                                return;
                            }
                            // An empty location list makes this index throw, and the catch below
                            // shows the error and keeps the dialog open.
                            returnData.LocCode = list[0].Code;
                            returnData.ToErpWarehouseId = list[0].ToErpWarehouseId;
                            // Department and person are carried here and by the picker; good returns
                            // submit without them.
                            returnData.RepDepartId = viewData.RepDepartId;
                            returnData.RepPersonId = viewData.RepEmployeeId;

                            AppRuntime.Service.Resolve<RetreatItemManageController>().SubmitWithdrawalableItemLabelInfos(infos, returnData);
                        }

                    }
                    catch (Exception ex)
                    {
                        ClientRuntime.MessageService.ShowError(ex.Message);
                        // Cancelling the close keeps the dialog open so the user can correct the
                        // input and confirm again.
                        k.Cancel = true;
                        return;
                    }

                    ClientRuntime.MessageService.ShowMessage("退料成功");
                };

#region 选择库位
               // Registered on the same dialog so its Closed handler runs after the Closing
               // handler above has set or left the flag.
               OpenSelectLoc(w);
#endregion
            });
        }


        /// <summary>
        /// Adds a Closed handler that, only when the flag is set, shows a location picker for the
        /// same work order and transaction and submits the stored returnData and infos when the
        /// picker is confirmed.
        /// </summary>
        private void OpenSelectLoc(IDialogContent w)
        {
            w.Closed += (s, k) =>
            {
                if (_openSelectionLoc)
                {
                    SelectionLocViewModel locModel = new SelectionLocViewModel
                    {
                        WorkOrderId = this.WorkOrder.Id,
                        TransactionId = returnData.TransactionId.Value
                    };
                    ControlResult selectionResult = new DetailsUITemplate(locModel.GetType(), "DetailsView", typeof(SelectionLocViewModel).FullName).CreateUI();
                    selectionResult.MainView.Data = locModel;

                    ClientRuntime.Workbench.ShowDialog(selectionResult, x =>
                    {
                        x.Height = 240;
                        x.Width = 300;
                        x.Title = "选择库位";
                        x.Closing += (z, o) =>
                        {
                            // Only a result of 0 submits; any other close just falls through to
                            // the Closed handler's cleanup.
                            if (x.Result == 0)
                            {
                                var viewDataLoc = selectionResult.MainView.Data as SelectionLocViewModel;
                                // A missing location keeps the picker open with an error instead
                                // of submitting without LocCode.
                                if (viewDataLoc.LocationViewModel?.Code == null)
                                {
                                    ClientRuntime.MessageService.ShowError("请选择库位");
                                    o.Cancel = true;
                                    return;
                                }

                                returnData.LocCode = viewDataLoc.LocationViewModel.Code;
                                try
                                {
                                    // Looks the chosen code up again to copy its ERP warehouse id;
                                    // if no entry matches, that id stays unset and the submit
                                    // still runs.
                                    var loc = AppRuntime.Service.Resolve<RetreatItemManageController>().GetReturnLocList(this.WorkOrder.Id, returnData.TransactionId.Value).FirstOrDefault(l => l.Code == returnData.LocCode);
                                    if (loc != null) returnData.ToErpWarehouseId = loc.ToErpWarehouseId;
                                    AppRuntime.Service.Resolve<RetreatItemManageController>().SubmitWithdrawalableItemLabelInfos(infos, returnData);
                                }
                                catch (Exception ex)
                                {
                                    ClientRuntime.MessageService.ShowError(ex.Message);
                                    o.Cancel = true;
                                    return;
                                }
                                ClientRuntime.MessageService.ShowMessage("退料成功");
                            }
                        };
                        // Clears the return state however the picker closes, confirmed or not.
                        x.Closed += (z, o) =>
                        {
                            SelectionReset();
                        };
                    });
                }
            };
        }

        /// <summary> 生产退料的相关信息清空 </summary>
        private void SelectionReset()
        {
            _openSelectionLoc = false;
            returnData = null;
            infos = null;
        }

        /// <summary> 获取退料标签信息 </summary>
        /// <returns></returns>
        private List<ReturnSnData> GetReturnLabelInfo()
        {
            // Each SplitLabelNos value is split on commas and each part is looked up separately,
            // so a log holding "A,B" adds two entries in that order.
            var list = new List<ReturnSnData>();
            foreach (var unBind in UnBindLogs)
            {
                //退料老系统设计是由多个解绑标签号组成 例如: "5010002002,2000009997,2000009998,2000009999"
                var logSplitLabelNos = unBind.SplitLabelNos.Split(',').ToList();
                //遍历解绑标签号 拆分退料   由老系统设计改为循环调用退料
                foreach (var splitLabelNo in logSplitLabelNos)
                {
                    list.Add(AppRuntime.Service.Resolve<RetreatItemManageController>().GetScanItemLabelInfo(splitLabelNo));
                }
            }
            return list;
        }

        //绑定扫描sn
        private void BindingScanSn(string sn)
        {
            // Passing true here, unlike the unbound lookup, selects the unbind logs this SN can be
            // re-bound against; none means binding is refused.
            EntityList<UnBindLog> logs = AppRuntime.Service.Resolve<LoadItemController>().GetUnBindLogBySn(sn, true);
            if (!(logs.Count > 0)) throw new ValidationException("条码[{0}]不存在解绑记录，不允许绑定".L10nFormat(sn));
            EntityList<UnBindLogViewModel> viewModels = ReverseUnBindLogToViewModel(logs);
            UnBindLogs.AddRange(viewModels);

            ShowTips("请扫描物料标签");
            // From now on scans are treated as item labels until the screen is reset or the mode
            // changes.
            IsScanSn = false;
        }

        //绑定物料标签
        private void BindingScanItemLabel(string labelNo)
        {
            // Checks run in order: the label must exist, have stock, match an item in UnBindLogs,
            // have open quantity on that log, and the log must not already be bound.
            ItemLabel label = AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabel(labelNo);
            if(label == null) throw new ValidationException("物料标签[{0}]不存在".L10nFormat(labelNo));
            if (label.RemainQty <= 0) throw new ValidationException("物料标签[{0}]剩余数量为0，不允许绑定".L10nFormat(labelNo));
            // Only the first unbind log for the label's item is used, even if several logs share
            // that item.
            UnBindLogViewModel unBindLog = UnBindLogs.FirstOrDefault(p => p.ItemId == label.ItemId);
            if (unBindLog == null) throw new ValidationException("物料标签物料[{0}]与[SN（底座）]所需物料不一致，不允许进行绑定".L10nFormat(label.ItemCode));
            // Open quantity is UnbindQty minus BindingQty already bound: 5 unbound with 2 bound
            // leaves 3.
            decimal qty = unBindLog.UnbindQty - unBindLog.BindingQty;
            if (qty <= 0) throw new ValidationException("物料标签[{0}]可绑定数量为0".L10nFormat(labelNo));
            if (unBindLog.UnbindState == UnbindState.Binding) throw new ValidationException("物料标签[{0}]已绑定，不允许绑定".L10nFormat(labelNo));

            LabelStatus status = LabelStatus.Used;
            decimal oldBindingQty = 0;
            decimal newBindingQty = 0;
            bool isBinding = false;
            // With qty 3, a label holding 2 binds 2 after the user confirms, keeps status Used and
            // leaves the log open for another label.
            if (label.RemainQty < qty)
            {
                if (!ClientRuntime.MessageService.AskQuestion("物料标签数量<可绑定数量，请确认是否绑定？".L10N())) return;
                newBindingQty = label.RemainQty;
            }
            else if (label.RemainQty == qty)
            {
                // A label holding exactly 3 binds all 3, is marked Used, and the log becomes
                // bound.
                newBindingQty = label.RemainQty;
                isBinding = true;
            }
            else
            {
                // A label holding 10 binds 3, stays Normal, and passes 7 as oldBindingQty to
                // BindingKeyItem.
                status = LabelStatus.Normal;
                oldBindingQty = label.RemainQty - qty;
                newBindingQty = qty;
                isBinding = true;
            }
            //保存到数据库
            AppRuntime.Service.Resolve<LoadItemController>().BindingKeyItem(label, unBindLog, status, oldBindingQty, newBindingQty, isBinding);
            //更新绑定数量
            unBindLog.BindingQty += newBindingQty;
            // The local view model is updated only after BindingKeyItem returns, so a failed save
            // leaves the quantities unchanged.
            if (isBinding) { unBindLog.UnbindState = UnbindState.Binding; }
            ShowTips("绑定成功，请扫描物料标签");
        }

        /// <summary>
        /// Copies each unbind log into a view model row field by field, keeping the input order;
        /// UnBindLogId keeps the link to the source record.
        /// </summary>
        public virtual EntityList<UnBindLogViewModel> ReverseUnBindLogToViewModel(EntityList<UnBindLog> logs)
        {
            EntityList<UnBindLogViewModel> viewModels = new EntityList<UnBindLogViewModel>();
            foreach (var log in logs)
            {
                viewModels.Add(new UnBindLogViewModel
                {
                    UnBindLogId = log.Id,
                    SN = log.SN,
                    ItemId = log.ItemId,
                    Item = log.Item,
                    WorkOrder = log.WorkOrder,
                    WorkOrderId = log.WorkOrderId,
                    LabelNo = log.LabelNo,
                    UnbindQty = log.UnbindQty,
                    BindingQty = log.BindingQty,
                    UnBindDate = log.UnBindDate,
                    UnbindState = log.UnbindState,
                    OperatorBy = log.OperatorBy,
                    OperatorById = log.OperatorById,
                    LoadItemLog = log.LoadItemLog,
                    LoadItemLogId = log.LoadItemLogId,
                    SplitLabelNos = log.SplitLabelNos
                });
            }
            return viewModels;
        }
    }
}
