/*
 * Receives goods against an ASN (advance shipping notice) in four ordered steps that Execute runs
 * in sequence: LoadData, ValidateDatas, OnCollect, Collected. LoadData fills the lookup
 * dictionaries, and each one is loaded only when it is still null, so a caller can preset any of
 * them before Execute. The validation step reads those dictionaries and throws a
 * ValidationException on the first broken rule. OnCollect then sets state on the ASN details and
 * lots, creates put-away tasks, posts inventory transactions and saves. Collected turns the state
 * gathered in the earlier steps into an AsnCollectedMessage, and it depends on the LPN list that
 * OnCollect stores.
 */
using CYVIVO.WMS.Labels;
namespace CYVIVO.WMS.Receipt
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Common;
    using CYVIVO.PO.PurchaseOrders;
    using CYVIVO.Core;
    using CYVIVO.Core.Enums;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages;
    using CYVIVO.Inventory.Commom;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.TransactionProcessing;
    using CYVIVO.Inventory.Transactions;
    using CYVIVO.Inventory.Piles;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Items;
    using CYVIVO.Services;
    using CYVIVO.Threading;
    using CYVIVO.Warehouses;
    using CYVIVO.WMS.Common;
    using Labels;
    using CYVIVO.WMS.Inspections;
    using CYVIVO.Packages;
    using CYVIVO.Rbac;
    using CYVIVO.WMS.Receipt.Trans;

    /// <summary>
    /// The service is registered with this same class as its fallback type. The public steps are
    /// virtual, so a subclass can replace any one of them while Execute keeps the call order.
    /// </summary>
    [Service(FallbackType = typeof(CollectHandle), ServiceLifeStyle = ServiceLifeStyle.InHouse)]
    public class CollectHandle
    {
        /// <summary>
        /// The ASN details being received, keyed by detail Id. After LoadData it holds only the
        /// requested lines that are in the Audit state.
        /// </summary>
        private Dictionary<double, AsnDetail> collectAsnDetailDic { get; set; }
        /// <summary>
        /// Serial-number records keyed by SN. Building it with ToDictionary throws if the same SN
        /// appears twice. It is left empty when no item in the batch is serial-managed.
        /// </summary>
        public Dictionary<string, AsnSn> CollectAsnSnDic { get; set; }
        public Dictionary<string, LabelSnLocationData> CollectLabelSnDic { get; set; }
        /// <summary>
        /// Packing label tree nodes keyed by label No, loaded for the collected SNs. It stays null
        /// when no SN records exist.
        /// </summary>
        public Dictionary<string, LabelCollectData> LabelTreeDic { get; set; }
        public Dictionary<double, Item> ItemDic { get; set; }
        public Dictionary<double, StorageLocationData> ReceiveLocDic { get; set; }
        public Dictionary<double, ItemStockData> ItemStockDataDic { get; set; }
        public Dictionary<string, Lot> lotDic { get; set; }
        public EntityList<PurchaseOrder> pos { get; set; }
        public Dictionary<double, PurchaseOrderDetail> collectPoDetailDic { get; set; }
        private Asn collectAsn { get; set; }
        /// <summary>
        /// Null means the flag has not been resolved yet. LoadData then takes it from the ASN order
        /// type, unless a caller set it beforehand.
        /// </summary>
        public bool? isIqc { get; set; }
        /// <summary>
        /// The destination LPNs of the posted stock transactions. OnCollect fills it and Collected
        /// reads it.
        /// </summary>
        private List<string> Lpns { get; set; }

        /// <summary>
        /// Maps a PO detail Id to every quantity that counts against it in this receipt. The map is
        /// a field that is never reset, so each call to GetPoActualAmountDic appends to the lists
        /// already in it.
        /// </summary>
        private Dictionary<double, List<decimal>> actualAmountDic = new Dictionary<double, List<decimal>>();

        private AsnService asnService = AppRuntime.Service.Resolve<AsnService>();

        private CommonCollectServcie commonService = AppRuntime.Service.Resolve<CommonCollectServcie>();

        private PackingLabelExService labelExService = AppRuntime.Service.Resolve<PackingLabelExService>();

        private PackingLabelSnService labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();

        private ItemController itemCtl = AppRuntime.Service.Resolve<ItemController>();

        private WarehouseController whCtl = AppRuntime.Service.Resolve<WarehouseController>();

        private ItemExtController itemExtCtl = AppRuntime.Service.Resolve<ItemExtController>();

        private PileController pileCtl = AppRuntime.Service.Resolve<PileController>();

        private CYVIVO.Inventory.Transactions.TransactionController tranCtl = CYVIVO.AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>();

        private CYVIVO.Inventory.Task.TaskController taskCtl = CYVIVO.AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>();

        private ReceiptTransactionController transReceiptCtl = CYVIVO.AppRuntime.Service.Resolve<CYVIVO.WMS.Receipt.Trans.ReceiptTransactionController>();

#region Basic Action

        /// <summary>
        /// Gathers every lookup the later steps need. Each dictionary is fetched only when it is
        /// null, so values set earlier by a caller or by an earlier run are reused as they are.
        /// </summary>
        public virtual void LoadData(Asn asn, List<double> asnDtlIds)
        {
            this.collectAsn = asn;
            if (collectAsnDetailDic == null)
                this.collectAsnDetailDic = collectAsn.AsnDetailList.Where(p => asnDtlIds.Contains(p.Id) && p.AsnState == AsnState.Audit).ToDictionary(p => p.Id);

            // When no line qualifies, the remaining dictionaries stay unloaded. ValidateAsnDatas
            // then rejects the empty detail map before any of those dictionaries are read.
            if (collectAsnDetailDic.Count <= 0) return;//ASN全部收完后，再收货防止系统出错
            var receiveLocIds = new List<double>();
            var itemIds = new List<double>();
            var lotCodes = new List<string>();
            collectAsnDetailDic.Values.ForEach(d =>
            {
                receiveLocIds.Add(d.ReceiveStorageLocationId);
                itemIds.Add(d.ItemId);

                lotCodes.Add(d.Lot);
            });
            itemIds = itemIds.Distinct().ToList();

            if (ItemStockDataDic == null)
            { ItemStockDataDic = itemExtCtl.GetItemStockData(itemIds).ToDictionary(p => p.ItemId); }

            // Serial data and labels are fetched only when at least one item in the batch is
            // serial-managed. Otherwise both SN maps are set to empty, so later lookups by detail
            // find nothing instead of failing on null.
            if (ItemStockDataDic.Values.Any(p => p.IsSerialNumber.GetValueOrDefault()))
            {
                if (CollectAsnSnDic == null)
                { CollectAsnSnDic = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asnDtlIds).ToDictionary(p => p.SN); }

                // Labels are looked up by the SN strings, so without SN records LabelTreeDic and
                // CollectLabelSnDic keep their earlier value, which may be null.
                if (CollectAsnSnDic.Count > 0)
                {
                    var sns = CollectAsnSnDic.Keys.ToList();

                    if (LabelTreeDic == null)
                    { LabelTreeDic = this.labelExService.GetPackingLabelDatasTree(sns).ToDictionary(p => p.No); }

                    if (CollectLabelSnDic == null)
                    { CollectLabelSnDic = labelSnService.GetLabelSnLocationDatas(sns).ToDictionary(p => p.Sn); }
                }
            }
            else
            {
                CollectAsnSnDic = new Dictionary<string, AsnSn>();
                CollectLabelSnDic = new Dictionary<string, CYVIVO.WMS.Labels.LabelSnLocationData>();
            }

            if (ItemDic == null)
            { ItemDic = this.itemCtl.GetItemList(itemIds).ToDictionary(p => p.Id); }

            if (ReceiveLocDic == null)
            { ReceiveLocDic = this.whCtl.GetStorageLocationDataDic(receiveLocIds.Distinct().ToList()); }

            if (lotDic == null)
            { lotDic = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodes.Distinct().ToList()).ToDictionary(p => p.Code); }

            // The IQC flag comes from the ASN order type, not from each line. Collected uses it to
            // decide whether inspection is created automatically.
            if (isIqc == null)
            { isIqc = tranCtl.GetIsIqcByType(collectAsn.OrderType); }

            // This runs last because it reads collectAsnDetailDic and the delivery lines of the
            // ASN.
            GetPurchaseOrders();
        }
        
        /// <summary>
        /// Runs the checks in a fixed order: the header and line rules first, then the PO quantity
        /// limits, then serial and expiry rules per line, and finally the pile check on LPNs.
        /// </summary>
        public virtual void ValidateDatas()
        {
            ValidateAsnDatas();

            // The quantity map must be built before ValidatePos runs, because ValidatePos checks
            // those quantities against the PO lines. It is built even for non-PO orders.
            GetPoActualAmountDic();
            if (collectAsn.OrderType == OrderType.PO)
                commonService.ValidatePos(collectAsn, pos, collectPoDetailDic, actualAmountDic);

            collectAsnDetailDic.Values.ForEach(detail =>
            {
                ItemStockData itemStockData;
                // TryGetValue leaves itemStockData null for items that have no stock data. Both
                // per-line checks receive that null.
                ItemStockDataDic.TryGetValue(detail.ItemId, out itemStockData);

                ValidateDetailSNQty(detail, itemStockData);

                ValidatAsnDetailLotAtt02(detail, itemStockData);
            });

            ValidCollectPileData();
        }

        /// <summary>
        /// The steps run in a fixed order: line state and task data first, then the tasks are
        /// created, then inventory is posted, and the ASN header state is refreshed from the
        /// updated lines before the ASN and the lots are saved.
        /// </summary>
        public virtual void OnCollect()
        {
            //InvTran data
            var collectDatas = new List<InvCollectData>();
            var taskDatas = new List<TaskCollectData>();

            // Fills both lists in one pass over the details and changes each detail's state along
            // the way.
            CollectAsnDetails(collectDatas, taskDatas);
            EntityList<TaskManagement> tasks = taskCtl.CreateTask(taskDatas);

            // Task allotment runs through AsyncHelper.InvokeSafe, so the inventory posting below
            // goes ahead independently of it.
            AsyncHelper.InvokeSafe(() => AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks));

            transReceiptCtl.InvTransaction(collectDatas);
            //检查明细完全被接收完并更新ASN header状态
            if (collectAsn.IsEnableDelivery)
                asnService.UpdateAsnDeliveryDetailData(
                    collectAsn.AsnDeliveryDetailList,
                    collectAsnDetailDic.Values.ToList());
            // The header state is derived from the detail states that CollectAsnDetails set, so
            // this call must come after that method.
            asnService.UpdateAsnState(collectAsn);

            RepositoryFactory.Save(collectAsn);
            // Saves the lots whose LotAtt03 was set to the collect date. Every loaded lot is
            // included, whether or not its date changed.
            RepositoryFactory.Save(this.lotDic.Values.AsEntityList());
            //InvTran
            Lpns = collectDatas.Select(p => p.stockTrans.ToLpn).ToList();
        }

        /// <summary>
        /// Builds the completion message from the state left by LoadData and OnCollect. Calling it
        /// before OnCollect leaves Lpns unset, so the message carries no LPNs.
        /// </summary>
        public virtual AsnCollectedMessage Collected()
        {
            var eventMsg = new AsnCollectedMessage
            {
                InvOrg = AppRuntime.InvOrg
            };

            if (LabelTreeDic != null && LabelTreeDic.Count > 0)
            {
                // Keeps the PackageNo of label nodes whose own No is a key in CollectLabelSnDic,
                // which means the node is itself a collected SN label. For example, two SN labels
                // under package P1 produce the single entry P1.
                var parNos =
                    LabelTreeDic.Values
                        .Where(p => CollectLabelSnDic.ContainsKey(p.No) && p.PackageNo.IsNotEmpty())
                        .Select(p => p.PackageNo)
                        .Distinct()
                        .ToList();
                eventMsg.ParNos = parNos;
            }

            if (pos != null && pos.Count > 0)
            {
                eventMsg.PoIds = pos.Select(p => p.Id).ToList();
            }

            if (Lpns != null && Lpns.Count > 0)
            {
                eventMsg.Lpns = Lpns;
            }
            //是否直接创建检验单
            if (isIqc.GetValueOrDefault())
            {
                eventMsg.IsIqc = true;
                eventMsg.AsnDetailIds = collectAsnDetailDic.Keys.ToList();
                commonService.AutoInspection(collectAsnDetailDic.Values.ToList());
            }

            //nsn数据过账
            if (CollectAsnSnDic != null && CollectAsnSnDic.Count > 0)
            {
                asnService.ProcessUpdateMesSnInfo(CollectAsnSnDic.Values.ToList(), new List<Asn> { collectAsn });
            }

            eventMsg.AsnNo = collectAsn.No;

            return eventMsg;
        }

        /// <summary>
        /// Returns null without doing anything when there is no ASN or no line Id. Otherwise it
        /// runs the four steps in order, and a validation failure stops the run before any state is
        /// changed.
        /// </summary>
        public virtual AsnCollectedMessage Execute(Asn asn, List<double> asnDtlIds)
        {
            if (asn == null || asnDtlIds.Count==0) return null;  //ASN全部收完后，再收货防止系统出错
            LoadData(asn, asnDtlIds);
            ValidateDatas();
            OnCollect();
            return Collected();
        }

#endregion

        #region Private Methods

        /// <summary>
        /// Collects the PO detail Ids referenced by the ASN lines, and also those referenced by
        /// delivery lines that still have quantity open. It then loads the orders and the PO
        /// details that the ASN lines point to.
        /// </summary>
        private void GetPurchaseOrders()
        {
            if (collectAsnDetailDic == null || collectAsnDetailDic.Count == 0) return;

            var poDtlIds = new List<double>();

            collectAsnDetailDic.Values.ForEach(q =>
            {
                // Lines without a PO link, or with an Id of zero or less, are skipped. If none is
                // linked, pos and collectPoDetailDic stay null.
                if (q.PurchaseOrderDetailId.HasValue && q.PurchaseOrderDetailId.Value > 0)
                {
                    poDtlIds.Add(q.PurchaseOrderDetailId.Value);
                }
            });

            if (collectAsn.IsEnableDelivery)
            {
                // A delivery line counts only while ExpectQty − ReceiveQty − CancelQty is greater
                // than zero. For example, 10 expected, 4 received and 1 cancelled leaves 5, so the
                // line is included.
                collectAsn.AsnDeliveryDetailList
                    .Where(q => q.ExpectQty - q.ReceiveQty - q.CancelQty > 0 && q.PurchaseOrderDetailId > 0)
                    .ForEach(q =>
                    {
                        poDtlIds.Add(q.PurchaseOrderDetailId.Value);
                    });
            }

            if (poDtlIds.Count > 0)
            {
                if (pos == null)
                { pos = AppRuntime.Service.Resolve<CYVIVO.PO.PurchaseOrders.PurchaseOrderController>().GetPurchaseOrderByDetailId(poDtlIds); }

                if (collectPoDetailDic == null)
                {
                    // collectPoDetailDic is limited to PO details that ASN lines point to
                    // directly. Those reached only through delivery lines are loaded into pos but
                    // left out of this map.
                    Dictionary<double?, double?> asnDtlPoDtlIdDic = collectAsnDetailDic.Values.Where(p => p.PurchaseOrderDetailId.HasValue).Select(p => p.PurchaseOrderDetailId).Distinct().ToDictionary(p => p, p => p);

                    collectPoDetailDic =
                    pos.SelectMany(p => p.PurchaseOrderDetailList).Where(p => asnDtlPoDtlIdDic.ContainsKey(p.Id)).ToDictionary(p => p.Id);
                }
            }
        }

        /// <summary>
        /// Lists, for each PO detail, every quantity in this receipt that counts against it. For
        /// example, two ASN lines on PO detail 7 with ActualQty 5 and 3, plus a delivery line on 7
        /// with 5 still open, give actualAmountDic[7] = [5, 3, 5].
        /// </summary>
        private void GetPoActualAmountDic()
        {
            collectAsnDetailDic.Values.ForEach(q =>
            {
                if (q.PurchaseOrderDetailId.HasValue && q.PurchaseOrderDetailId.Value > 0)
                {
                    if (actualAmountDic.ContainsKey(q.PurchaseOrderDetailId.Value))
                    {
                        // ActualQty.Value throws if the quantity is null. This runs before the
                        // null-quantity check in ValidateAsnDatas, so a linked line without a
                        // quantity fails here first.
                        actualAmountDic[q.PurchaseOrderDetailId.Value].Add(q.ActualQty.Value);
                    }
                    else
                    {
                        actualAmountDic.Add(q.PurchaseOrderDetailId.Value, new List<decimal> { q.ActualQty.Value });
                    }
                }
            });

            if (collectAsn.IsEnableDelivery)
            {
                collectAsn.AsnDeliveryDetailList
                    .Where(q => q.ExpectQty - q.ReceiveQty - q.CancelQty > 0 && q.PurchaseOrderDetailId > 0)
                    .ForEach(q =>
                    {
                        // The open quantity is ExpectQty minus ReceiveQty minus CancelQty, the
                        // same expression used by the filter above.
                        var acutalQty = q.ExpectQty - q.ReceiveQty - q.CancelQty;
                        if (actualAmountDic.ContainsKey(q.PurchaseOrderDetailId.Value))
                        {
                            actualAmountDic[q.PurchaseOrderDetailId.Value].Add(acutalQty);
                        }
                        else
                        {
                            actualAmountDic.Add(q.PurchaseOrderDetailId.Value, new List<decimal> { acutalQty });
                        }
                    });
            }
        }

        /// <summary>
        /// Rejects the whole receipt at the first broken rule. Where a message lists line numbers,
        /// it names every offending line, not only the first.
        /// </summary>
        private void ValidateAsnDatas()
        {
            if (collectAsn == null) throw new ValidationException("收货的ASN单不存在于系统！".L10N());
            if (collectAsnDetailDic == null || collectAsnDetailDic.Count == 0) throw new ValidationException("收货的ASN单明细不存在于系统！".L10N());

            if (collectAsnDetailDic.Values.Any(p => p.IsFrozen))
            {
                var frozenLineNos = collectAsnDetailDic.Values.Where(p => p.IsFrozen).Select(p => p.LineNo).ToList();
                throw new ValidationException(
                    "ASN[{0}]中存在已冻结行[{1}]，不能收货！".L10nFormat(collectAsn.No, string.Join(",", frozenLineNos)));
            }

            if (collectAsnDetailDic.Values.Any(p => p.ActualQty == null))
            {
                var lineNo = collectAsnDetailDic.Values.Where(p => p.ActualQty == null).Select(p => p.LineNo).ToList();

                throw new ValidationException("ASN[{0}]行号[{1}]没有实收数量，不能收货".L10nFormat(collectAsn.No, string.Join(",", lineNo)));
            }
            // Disabled locations are checked across every receive location used in the batch, not
            // line by line.
            if (ReceiveLocDic.Values.Any(p => p.State == Domain.State.Disabled))
            {
                var disLoc = ReceiveLocDic.Values.Where(p => p.State == Domain.State.Disabled).Select(p => p.Code).ToList();
                throw new ValidationException(
                    "ASN[{0}]存在已经禁用的收货库位[{1}]，不能收货！".L10nFormat(collectAsn.No, string.Join(",", disLoc)));
            }

            // Any line whose inspection state is not None has already been submitted for
            // inspection, so it cannot be received again here.
            if (collectAsnDetailDic.Values.Any(p => p.QuaInspectionState != WMS.Inspections.QuaInspectionState.None))
            {
                var disLoc = collectAsnDetailDic.Values.Where(p => p.QuaInspectionState != WMS.Inspections.QuaInspectionState.None).Select(p => p.LineNo).ToList();
                throw new ValidationException("ASN[{0}]存在已报检的行[{1}]，不能收货！".L10nFormat(collectAsn.No, string.Join(",", disLoc)));
            }
            
            // Lines flagged IsEncodingDisk are rejected here, so the normal path never receives
            // them.
            if (collectAsnDetailDic.Values.Any(p => p.IsEncodingDisk))
            {
                var isEncodingDiskLineNo = collectAsnDetailDic.Values.Where(p => p.IsEncodingDisk).Select(p => p.LineNo).ToList();
                throw new ValidationException("ASN[{0}]存在已码盘的行，不能收货，请使用指定功能进行收货！".L10nFormat(string.Join(",", isEncodingDiskLineNo)));
            }
            // Rejects the receipt when every delivery line has exactly zero open quantity. A
            // single open line is enough to pass.
            if (collectAsn.IsDelivery && collectAsn.AsnDeliveryDetailList.All(c => c.ExpectQty - c.ReceiveQty - c.CancelQty == 0m))
            {
                throw new ValidationException("ASN[{0}]送货明细可收数量为0，不能收货".L10nFormat(collectAsn.No));
            }
            if (LabelTreeDic != null && LabelTreeDic.Count != 0)
            {
                bool isMixTred = LabelTreeDic.Values.Any(p => p.IsMixPacking);

                // Mixed packages are allowed only when the whole batch goes to one receive
                // location. For example, a mixed label with lines going to two locations gives a
                // count of 2, and the receipt is rejected.
                bool IsExceedValue = ReceiveLocDic.Count > 1;

                if (isMixTred & IsExceedValue)
                {
                    throw new ValidationException("ASN[{0}]混包收货明细存在不一致的收货库位".L10nFormat(collectAsn.No));
                }
            }
        }

        /// <summary>
        /// For serial-managed items, the line must carry matching SN records. For other items, it
        /// must carry none at all.
        /// </summary>
        private void ValidateDetailSNQty(AsnDetail detail, ItemStockData itemStockData)
        {
            var detailSns = CollectAsnSnDic.Values.Where(p => p.AsnDetailId == detail.Id).ToList();

            if (itemExtCtl.CheckIsSerialNumber(itemStockData))
            {
                ValidateAsnDtlSnQty(detail, detailSns);
            }
            else
            {
                if (detailSns.Count > 0)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("收货明细行[{0}]不是序列号管理物料不需要导入序列号数据".L10nFormat(detail.LineNo));
                }
            }
        }

        /// <summary>
        /// Checks that the SN quantities add up to the expected quantity. It then checks that each
        /// SN has a label with a matching lot, and for disk lines that each LPN total matches its
        /// disk record.
        /// </summary>
        private void ValidateAsnDtlSnQty(AsnDetail detail, List<AsnSn> detailSns)
        {
            decimal snSumQty = default(decimal);

            //如果是码盘的需要匹配码盘上带有一样 sn 的怎求序列号数量
            if (detail.IsEncodingDisk)
            {
                //获取码盘中的Lpn 然后做对比
                var lpns = collectAsn.AsnDiskList.Where(p => p.AsnDetailId == detail.Id && !p.IsReceive).Select(p => p.Lpn).ToDictionary(p => p);

                snSumQty = detailSns.Where(p => lpns.ContainsKey(p.Lpn)).Sum(sn => sn.Qty);

                var diskSumQty = collectAsn.AsnDiskList.Where(p => p.AsnDetailId == detail.Id && !p.IsReceive).Sum(s => s.Qty);

                if (diskSumQty != snSumQty)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("ASN码盘数据维护的序列总数不正确。SN总数{0}≠码盘汇总数量{1}".L10nFormat(snSumQty, diskSumQty));
                }
            }
            else
            {
                // Without a disk, the SN quantities must add up exactly to ActualQty. For example,
                // ActualQty 10 with SN quantities 4 and 5 gives 9, and the line is rejected.
                snSumQty = detailSns.Sum(sn => sn.Qty);
                if (detail.ActualQty != snSumQty)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("ASN单【{0}】没有生成序列号标签，不允许入库".L10nFormat(detail.AsnNo));
                }
            }

            // This passes when at least one SN record carries the line's item. It does not require
            // every SN to carry it.
            if (!detailSns.Any(p => p.ItemId == detail.ItemId)) throw new CYVIVO.Domain.Validation.ValidationException("ASN明细行号[{0}]与维护的序列号物料编码不一致".L10nFormat(detail.LineNo));

            var detailSnNoDic = detailSns.Select(p => p.SN).ToDictionary(p => p);

            var pslds = LabelTreeDic.Values.Where(p => detailSnNoDic.ContainsKey(p.No)).ToList();

            // Every SN must have a label node with the same No. A single SN without a label gives
            // a count below the SN count and fails.
            if (pslds.Count != detailSnNoDic.Count)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("ASN明细行号[{0}]维护的序列号与标签不一致".L10nFormat(detail.LineNo));
            }

            // Labels without a lot pass. Only a label that has a lot different from the line's lot
            // fails.
            if (pslds.Any(p => p.Lot.IsNotEmpty() && p.Lot != detail.Lot))
            {
                throw new CYVIVO.Domain.Validation.ValidationException("ASN明细行号[{0}]维护的序列号标签批次不一致".L10nFormat(detail.LineNo));
            }

            if (detail.IsEncodingDisk)
            {
                // This compares every open disk record in the whole batch, not only the records of
                // this line, and uses SN quantities from all lines grouped by LPN.
                var diskList = collectAsn.AsnDiskList.Where(p => collectAsnDetailDic.ContainsKey(p.AsnDetailId) && !p.IsReceive).ToList();

                diskList.ForEach(d =>
                {
                    var lpnQty = CollectAsnSnDic.Values.Where(p => p.Lpn == d.Lpn).Sum(s => s.Qty);
                    if (lpnQty != d.Qty)
                    {
                        throw new CYVIVO.Domain.Validation.ValidationException(("LPN[{0}]的码盘收货数量[{1}]与序列号汇总数量[{2}]不一致!").L10nFormat(d.Lpn, d.Qty, lpnQty));
                    }
                });
            }
        }

        private void ValidatAsnDetailLotAtt02(AsnDetail detail, ItemStockData itemStockData)
        {
            var idList = collectAsnDetailDic.Values.Select(p => p.Id).ToList();
            // This runs for every line, before the null check below, so it also runs for items
            // without stock data.
            AppRuntime.Service.Resolve<AsnKitExtService>().GetIsRedCard(new EntityList<Asn> { collectAsn }, 2, CollectAsnSnDic.Keys.ToList(), idList);

            if (itemStockData == null)
            {
                return;
            }
            // LotAtt02 is compared with the current time plus EarlyWarnPeriod days. For example,
            // with a period of 30, a LotAtt02 falling 20 days from now is earlier than now + 30,
            // so the line is rejected.
            if (itemStockData.IsFailureEarlyWarn.HasValue && itemStockData.IsFailureEarlyWarn.Value && detail.LotAtt02.HasValue)
            {
                var day = itemStockData.EarlyWarnPeriod.GetValueOrDefault();
                var thisDay = DateTime.Now.AddDays((double)day);
                if (detail.LotAtt02.Value < thisDay)
                    throw new ValidationException("ASN明细行[{0}]已到失效预警期,禁止收货!".L10nFormat(detail.LineNo));
            }
            // With overdue checking on, a LotAtt02 earlier than the current time is rejected.
            // Lines with no LotAtt02 pass both checks.
            if (itemStockData.IsOverdue.HasValue && itemStockData.IsOverdue.Value && detail.LotAtt02.HasValue && detail.LotAtt02.Value < DateTime.Now)
            {
                throw new ValidationException("ASN明细行[{0}]已过失效期,禁止收货!".L10nFormat(detail.LineNo));
            }
        }

        private void ValidCollectPileData()
        {
            // Empty LPNs and the "*" value are left out. Duplicates are removed, so each LPN is
            // validated once.
            var lpns =
                 collectAsnDetailDic.Values.Where(q => q.Lpn.IsNotEmpty() && q.Lpn != "*")
                     .Select(q => q.Lpn).Distinct().ToList();

            pileCtl.ValidateBatchPileData(lpns);
        }

        /// <summary>
        /// In one pass over the lines, it sets each line's state, adds an inventory record for each
        /// line with quantity, and adds a put-away task for lines that skip IQC and land in a
        /// temporary location.
        /// </summary>
        private void CollectAsnDetails(List<InvCollectData> collectDatas, List<TaskCollectData> taskDatas)
        {
            foreach (var detail in collectAsnDetailDic.Values)
            {
                ItemStockData itemStockData;
                ItemStockDataDic.TryGetValue(detail.ItemId, out itemStockData);

                // A zero-quantity line is closed at once with no inventory transaction and no
                // task. All later steps of the loop are skipped for it.
                if (detail.ActualQty == 0)
                {
                    NoDiskZeroQty(detail);
                    continue;
                }
                AsnSnInspectionResult snResult = AsnSnInspectionResult.None;
                Lot lot;
                lotDic.TryGetValue(detail.Lot, out lot);
                CYVIVO.Items.Item item;
                ItemDic.TryGetValue(detail.ItemId, out item);
                StorageLocationData receiveLoc;
                // receiveLoc is dereferenced below without a null check, so every line's receive
                // location must be present in ReceiveLocDic.
                ReceiveLocDic.TryGetValue(detail.ReceiveStorageLocationId, out receiveLoc);
                OnhandState onhandState;
                // A receipt flagged IsReceiveNg is stocked as PendingDestroy and marked
                // unqualified. Otherwise the line goes to the IQC state or straight to available
                // stock, depending on IsNeedIqc.
                if (collectAsn.IsReceiveNg)
                {
                    onhandState = OnhandState.PendingDestroy;
                    SetNgDetailValues(detail, lot);
                }
                else
                {
                    // This reads IsNeedIqc before any setter runs. In the NG branch,
                    // SetNgDetailValues clears the flag, so the task and serial logic below then
                    // treats the line as not needing IQC.
                    onhandState = detail.IsNeedIqc ? OnhandState.IQC : OnhandState.AvailableForSales;
                    SetDetailValues(detail, lot, receiveLoc.IsTemporary);
                }
                var detailSns = CollectAsnSnDic.Values.Where(p => p.AsnDetailId == detail.Id).ToList();
                var sns = detailSns.Select(p => p.SN).ToList();
                commonService.SetAsnDetailBySn(collectAsn, detail, null, sns, this.LabelTreeDic, this.CollectLabelSnDic,
                    itemStockData, detail.IsNeedIqc);

                // The inventory record is built after the detail values are set, so the detail's
                // state at this point is what goes into it.
                collectDatas.Add(SetInvCollectDatas(detail, lot, item, receiveLoc.IsTemporary, onhandState));

                AppRuntime.Service.Resolve<AsnKitExtService>().SetSolderPastePackingLabelByCollect(detail, detailSns, CollectLabelSnDic.Values.ToList(), itemStockData);
                //不用报检的
                if (detail.IsNeedIqc == false)
                {
                    {
                        snResult = collectAsn.IsReceiveNg ? AsnSnInspectionResult.Nonconforming : AsnSnInspectionResult.Pass;
                    }

                    // A put-away task is needed only when stock lands in a temporary location. NG
                    // receipts never get one.
                    if (receiveLoc.IsTemporary && !collectAsn.IsReceiveNg)
                    {
                        var task = asnService.CreateAsnDetailTask(collectAsn, detail, lot);
                        taskDatas.Add(task);
                    }
                }

                if (itemExtCtl.CheckIsSerialNumber(itemStockData))
                {
                    AppRuntime.Service.Resolve<AsnService>().UpdateAsnInspectionResult(detail.Id, snResult);

                    //如果收货库位不是暂存或者不用检验的，就在这里更新确认上架库位
                    if (receiveLoc.IsTemporary == false && detail.IsNeedIqc == false) AppRuntime.Service.Resolve<AsnService>().UpdateGroudingConfirmLoc(detail.Id, receiveLoc.Id);
                }
            }
        }

        /// <summary>
        /// 无码盘
        /// </summary>
        /// <param name="q"></param>
        private void NoDiskZeroQty(AsnDetail q)
        {
            // Moves the line directly to Grounding with all quantities at zero and inspection
            // marked complete and qualified, so it is treated as fully processed.
            q.AsnState = AsnState.Grounding;
            q.CollectDate = DateTime.Now;
            q.CollectById = AppRuntime.IdentityId;
            q.QualifiedQty = 0m;
            q.UnQualifiedQty = 0m;
            q.GroundingQty = 0;
            q.UnGroundingQty = 0;
            q.QuaInspectionState = QuaInspectionState.Complete;
            q.InspectionResult = InspectionResult.Qualified;

            asnService.UpdateAsnInspectionResult(q.Id, AsnSnInspectionResult.Pass);
        }

        /// <summary>
        /// The state depends on IQC and on the location type. IQC lines go to Collect. Lines
        /// without IQC in a temporary location go to QuaInspection with all quantity still to put
        /// away. Lines without IQC in a normal location go to Grounding.
        /// </summary>
        private void SetDetailValues(AsnDetail detail, Lot lot, bool isTemporary)
        {
            detail.CollectDate = DateTime.Now;
            detail.CollectById = AppRuntime.IdentityId;

            if (detail.IsNeedIqc)
            {
                detail.AsnState = AsnState.Collect;
            }
            else
            {
                detail.AsnState = AsnState.QuaInspection;
                detail.QuaInspectionState = QuaInspectionState.Complete;
                detail.InspectionResult = InspectionResult.Qualified;
                detail.UnQualifiedQty = 0m;
                detail.QualifiedQty = detail.ActualQty;
            }

            // Must run after CollectDate is set above, because the lot takes its date from that
            // field.
            SetLotCollectDate(detail, lot);

            // When a non-temporary location is used, stock is treated as already put away. For
            // example, ActualQty 12 gives GroundingQty 12 and UnGroundingQty 0, and the put-away
            // location equals the receive location.
            if (isTemporary == false)
            {
                if (detail.IsNeedIqc == false)
                {
                    detail.GroundingQty = detail.ActualQty.Value;
                    detail.UnGroundingQty = 0;
                    detail.GroudingStorageLocationId = detail.ReceiveStorageLocationId;
                    detail.ToErpWarehouseId = detail.ReceiveStorageLocation.ErpWarehouseId;
                    detail.AsnState = AsnState.Grounding;
                }
            }
            else
            {
                // When a temporary location is used, the put-away location comes from asnService,
                // and the whole quantity stays open. For example, ActualQty 12 gives GroundingQty
                // 0 and UnGroundingQty 12.
                if (detail.IsNeedIqc == false)
                {
                    detail.GroudingStorageLocationId = asnService.GetGroudingStorageLocation(
                        detail,
                        detail.ReceiveStorageLocationId);

                    detail.GroundingQty = 0;

                    detail.UnGroundingQty = detail.ActualQty.Value;
                }
            }
        }

        /// <summary>
        /// Closes an NG line as scrapped: the whole ActualQty is unqualified and inspection is
        /// complete. Clearing IsNeedIqc keeps the line out of inspection.
        /// </summary>
        private void SetNgDetailValues(AsnDetail detail, Lot lot)
        {
            detail.CollectDate = DateTime.Now;
            detail.CollectById = AppRuntime.IdentityId;
            detail.AsnState = AsnState.Grounding;
            detail.QuaInspectionState = QuaInspectionState.Complete;
            detail.InspectionResult = InspectionResult.UnQualified;
            detail.QuaInspectionProcess = ProcessMode.Scrap;
            detail.UnQualifiedQty = detail.ActualQty.Value;
            detail.QualifiedQty = 0m;
            detail.IsNeedIqc = false;

            SetLotCollectDate(detail, lot);
        }


        /// <summary>
        /// Stamps the lot's LotAtt03 with the collect date, except on lines that keep their source
        /// lot and on the lot coded "LotDefault". A missing lot is skipped.
        /// </summary>
        private void SetLotCollectDate(AsnDetail asnDetail, Lot lot)
        {
            if (asnDetail.IsReturnSourceLot.GetValueOrDefault()) return;

            if (lot != null && lot.Code != "LotDefault")
            {
                lot.LotAtt03 = asnDetail.CollectDate;
            }
        }


        /// <summary>
        /// The transaction type follows the location, not IsNeedIqc: a temporary location gives
        /// ASNCollectToIQC, and any other location gives ASNCollectNoIQC.
        /// </summary>
        public virtual InvCollectData SetInvCollectDatas(AsnDetail detail, Lot lot, Item item, bool isTemporary, OnhandState onhandState)
        {
            InvTransactionData transData = AppRuntime.Service.Resolve<CYVIVO.WMS.Receipt.Trans.ReceiptTransactionController>().CreateTransactionData(detail.Asn, detail);
            transData.TransactionType = TransactionType.ASNCollectToIQC;
            if (!isTemporary)
            {
                transData.TransactionType = TransactionType.ASNCollectNoIQC;
            }

            // The stock lands at the receive location under the line's LPN, with the onhand state
            // chosen by the caller. OnCollect later reads ToLpn to build the message LPN list.
            StockTrans stockTrans = new StockTrans
            {
                ToLocationId = detail.ReceiveStorageLocationId,
                ToLpn = detail.Lpn,
                Qty = detail.ActualQty.Value,
                ToOnhandState = onhandState,
            };

            InvCollectData data = new InvCollectData()
            {
                item = item,
                lot = lot,
                stockTrans = stockTrans,
                baseTransactionData = transData,
                isReceive = true,//TransReceipt要区分是直接入库还是提交
                BusinessType = BusinessType.Receipt,
                ItemExtProp = detail.ItemExtProp,
                ItemExtPropName = detail.ItemExtPropName
            };
            return data;
        }


        /// <summary>
        /// Builds a record for a delivery line from its ExpectQty, with no location, LPN or lot set
        /// on the stock transaction.
        /// </summary>
        public virtual InvCollectData SetInvCollectDatas(AsnDeliveryDetail detail, Asn collectAsn)
        {
            InvTransactionData transData = AppRuntime.Service.Resolve<CYVIVO.WMS.Receipt.Trans.ReceiptTransactionController>().CreateTransactionData(collectAsn, detail);
            transData.TransactionType = TransactionType.ASNCollectToIQC;
            transData.TransactionType = TransactionType.ASNDeliveryCancel;
            StockTrans stockTrans = new StockTrans
            {
                Qty = detail.ExpectQty,
            };

            InvCollectData data = new InvCollectData()
            {
                item = detail.Item,
                baseTransactionData = transData,
                isReceive = true,
                BusinessType = BusinessType.Receipt,
                ItemExtProp = detail.ItemExtProp,
                ItemExtPropName = detail.ItemExtPropName,
                stockTrans = stockTrans
            };
            return data;
        }

        #endregion


    }
}
