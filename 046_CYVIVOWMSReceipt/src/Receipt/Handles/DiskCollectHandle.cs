/*
 * Receives one pallet (disk) of one ASN detail line. Execute drops calls with a null ASN or
 * non-positive ids, then runs LoadData, ValidateDatas, OnCollect and Collected in that order.
 * LoadData fills lookup dictionaries and the private collectAsn, collectAsnDtl and collectAsnDisk
 * that every later step reads. OnCollect marks the disk received, updates the detail line, saves
 * the ASN, may create a put-away task and posts an inventory transaction. Collected updates
 * labels, PO state, inspection and MES SN data. The isHasNoReceiveDisk flag set in OnCollect
 * decides whether Collected and OnCollect run the work that is done once the last pallet of the
 * line is in.
 */
namespace CYVIVO.WMS.Receipt.Receipt.Handles
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Common;
    using CYVIVO.EventMessages;
    using CYVIVO.Inventory.Commom;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Inventory.TransactionProcessing;
    using CYVIVO.Inventory.Transactions;
    using CYVIVO.Items;
    using CYVIVO.PO.PurchaseOrders;
    using State = CYVIVO.Domain.State;
    using CYVIVO.Services;
    using CYVIVO.Threading;
    using CYVIVO.Warehouses;
    using CYVIVO.Warehouses.Stations;
    using CYVIVO.WCS.Commom.Datas;
    using CYVIVO.WMS.Common;
    using CYVIVO.WMS.Inspections;
    using CYVIVO.WMS.Labels;
    using CYVIVO.WMS.Receipt.Trans;
    using CYVIVO.Packages.Packages.Datas;
    using CYVIVO.WCS.Commom;

    /// <summary>
    /// Registered with a transient lifestyle, so the cached dictionaries and the private collect
    /// fields are held per instance rather than shared between receipts.
    /// </summary>
    [Service(FallbackType = typeof(DiskCollectHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class DiskCollectHandle
    {
        /// <summary>
        /// Keyed by PO detail id, each list holds the quantities this receipt counts against that
        /// PO line; GetPoActualAmountDic fills it and ValidatePos reads it. Entries are only
        /// appended, so the lists grow on each ValidateDatas call on the same instance.
        /// </summary>
        private Dictionary<double, List<decimal>> actualAmountDic = new Dictionary<double, List<decimal>>();

        /// <summary>
        /// These services are resolved once, when the instance is constructed.
        /// </summary>
        private AsnService asnService = AppRuntime.Service.Resolve<AsnService>();

        private CommonCollectServcie commonService = AppRuntime.Service.Resolve<CommonCollectServcie>();

        private PackingLabelExService labelExService = AppRuntime.Service.Resolve<PackingLabelExService>();

        private PackingLabelSnService labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();

        private ItemExtController itemExtCtl = AppRuntime.Service.Resolve<ItemExtController>();

        /// <summary>
        /// ASN明细行码盘SN数据。
        /// </summary>
        public Dictionary<string, AsnSn> CollectAsnSnDic
        {
            // Keyed by SN; LoadData loads it only for the requested detail line, and only when the
            // ASN has a serial-number item.
            get;
            set;
        }

        /// <summary>
        /// 采集SN标签数据；
        /// </summary>
        public Dictionary<string, LabelSnLocationData> CollectLabelSnDic
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by label No; null unless SNs were found, which is why ValidateAsnDatas and
        /// Collected test it for null before use.
        /// </summary>
        public Dictionary<string, LabelCollectData> LabelTreeDic
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by item id; DiskCollectTransaction looks up the disk's item here.
        /// </summary>
        public Dictionary<double, Item> ItemDic
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by storage location id and built from the receive locations of all ASN lines.
        /// OnCollect looks up the disk's advised location here and dereferences the result, so that
        /// location must be one of the keys.
        /// </summary>
        public Dictionary<double, StorageLocationData> ReceiveLocDic
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by ItemId; decides whether SN data is loaded and supplies expiry-warning settings
        /// to ValidateLot.
        /// </summary>
        public Dictionary<double, ItemStockData> ItemStockDataDic
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by lot Code, covering the lots of every ASN line; SetLotDatas needs the collected
        /// line's lot to be present.
        /// </summary>
        public Dictionary<string, Lot> LotDic
        {
            get;
            set;
        }

        /// <summary>
        /// POs linked to the collected line and to open delivery details; Collected updates their
        /// state after the last pallet.
        /// </summary>
        public EntityList<PurchaseOrder> pos { get; set; }

        /// <summary>
        /// Holds only the PO detail whose id equals the collected line's PurchaseOrderDetailId,
        /// even when pos also holds POs reached through delivery details.
        /// </summary>
        public Dictionary<double, PurchaseOrderDetail> collectPoDetailDic { get; set; }

        /// <summary>
        /// Nullable so a caller can preset it; LoadData otherwise derives it from the ASN order
        /// type.
        /// </summary>
        public bool? IsIqc { get; set; }

        /// <summary>
        /// Set by LoadData; read by every validation, update and transaction step.
        /// </summary>
        private Asn collectAsn
        {
            get;
            set;
        }

        /// <summary>
        /// First detail with the requested id, or null when none matches; ValidateAsnDatas rejects
        /// null.
        /// </summary>
        private AsnDetail collectAsnDtl
        {
            get;
            set;
        }

        /// <summary>
        /// First disk with the requested id; its Lpn, Qty, ReceiveQty and advised location drive
        /// the update.
        /// </summary>
        private AsnDisk collectAsnDisk
        {
            get;
            set;
        }

        /// <summary>
        /// True while any disk of the collected line is still unreceived. It is computed after the
        /// current disk is marked received, so it is false when this pallet was the last.
        /// </summary>
        private bool isHasNoReceiveDisk { get; set; }

        /// <summary>
        /// Every cache is filled only when it is null, so a caller that presets these properties
        /// skips the matching queries.
        /// </summary>
        public virtual void LoadData(Asn asn, double asnDtlId, double diskId)
        {
            collectAsn = asn;
            collectAsnDtl = collectAsn.AsnDetailList.FirstOrDefault(p => p.Id == asnDtlId);
            collectAsnDisk = collectAsn.AsnDiskList.FirstOrDefault(p => p.Id == diskId);

            #region 查询数据

            // Ids come from all ASN lines, not only the collected one, so the location and lot
            // checks see the whole ASN.
            List<double> locIds = collectAsn.AsnDetailList.Select(p => p.ReceiveStorageLocationId).Distinct().ToList();
            List<double> itemIds = collectAsn.AsnDetailList.Select(p => p.ItemId).Distinct().ToList();
            List<string> lotStrs = collectAsn.AsnDetailList.Select(p => p.Lot).Distinct().ToList();

            if (ItemDic == null)
            {
                ItemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds, null).ToDictionary(p => p.Id);
            }

            if (ReceiveLocDic == null)
            {
                ReceiveLocDic = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocationDataDic(locIds.Distinct().ToList());
            }

            if (ItemStockDataDic == null)
            {
                ItemStockDataDic = itemExtCtl.GetItemStockData(itemIds.Distinct().ToList()).ToDictionary(p => p.ItemId);
            }

            // SN and label data is loaded only when at least one item on the ASN is
            // serial-numbered.
            if (ItemStockDataDic.Values.Any(p => p.IsSerialNumber.GetValueOrDefault()))
            {
                if (CollectAsnSnDic == null)
                {
                    // ToDictionary throws on duplicate keys, so the line's SNs must be unique.
                    CollectAsnSnDic = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(asnDtlId).ToDictionary(p => p.SN);
                }

                // Labels are looked up by the SNs; with no SNs LabelTreeDic keeps whatever value
                // it had.
                if (CollectAsnSnDic.Count > 0)
                {
                    List<string> sns = CollectAsnSnDic.Keys.ToList();

                    if (LabelTreeDic == null)
                    {
                        LabelTreeDic = labelExService.GetPackingLabelDatasTree(sns).ToDictionary(p => p.No);
                    }

                    if (CollectLabelSnDic == null)
                    {
                        CollectLabelSnDic = labelSnService.GetLabelSnLocationDatas(sns).ToDictionary(p => p.Sn);
                    }
                }
                else if (CollectLabelSnDic == null)
                {
                    CollectLabelSnDic = new Dictionary<string, LabelSnLocationData>();
                }
            }
            else
            {
                // Unlike the other caches, both maps are replaced here even when a caller preset
                // them.
                CollectAsnSnDic = new Dictionary<string, AsnSn>();
                CollectLabelSnDic = new Dictionary<string, LabelSnLocationData>();
            }
            if (LotDic == null)
            {
                LotDic = AppRuntime.Service.Resolve<LotController>().GetLot(lotStrs.Distinct().ToList()).ToDictionary(p => p.Code);
            }

            if (!IsIqc.HasValue)
            {
                IsIqc = AppRuntime.Service.Resolve<TransactionController>().GetIsIqcByType(collectAsn.OrderType);
            }

            // Runs last because it reads collectAsnDtl, which is set above.
            GetPurchaseOrders();
            #endregion
        }

        /// <summary>
        /// ValidateAsnDatas goes first because the later steps dereference collectAsnDtl. ActualQty
        /// here is still the pre-collection value, since OnCollect has not yet added this pallet.
        /// </summary>
        public virtual void ValidateDatas()
        {
            ValidateAsnDatas();

            ValidateDetailSNQty();

            ValidateLot();

            // Must precede ValidatePos, which reads the quantities gathered here.
            GetPoActualAmountDic();

            commonService.ValidatePos(collectAsn, pos, collectPoDetailDic, actualAmountDic);
        }

        public virtual void OnCollect(decimal qty)
        {



            #region 准备数据
            // A missing lot leaves null here, and SetLotDatas then dereferences it.
            Lot lot;
            LotDic.TryGetValue(collectAsnDtl.Lot, out lot);

            StorageLocationData receiveLoc;
            // AdviseStorageLocationId was checked for null in ValidateAsnDatas, so Value is safe.
            ReceiveLocDic.TryGetValue(collectAsnDisk.AdviseStorageLocationId.Value, out receiveLoc);

            ItemStockData item;
            ItemStockDataDic.TryGetValue(collectAsnDtl.ItemId, out item);

            #endregion

            #region 修改ASN行数据为已收货
            // SNs of the collected line, then only those on this pallet's LPN.
            List<AsnSn> asnSns = CollectAsnSnDic.Values.Where(sn => sn.AsnDetailId == collectAsnDtl.Id).ToList();

            List<string> lpnSns = asnSns.Where(p => p.Lpn == collectAsnDisk.Lpn).Select(sn => sn.SN).ToList();

            // All disks of the line, the current one included, for the state and quantity rollup.
            List<AsnDisk> collectAsnDtlDisks = collectAsn.AsnDiskList.Where(p => p.AsnDetailId == collectAsnDtl.Id).ToList();

            SetLotDatas(collectAsnDtl, lot);

            // Must run before isHasNoReceiveDisk is computed so the current disk already counts as
            // received.
            SetAsnDiskValue(receiveLoc);

            commonService.SetAsnDetailBySn(collectAsn, collectAsnDtl, collectAsnDisk, lpnSns, LabelTreeDic, CollectLabelSnDic, item, collectAsnDtl.IsNeedIqc);

            isHasNoReceiveDisk = collectAsnDtlDisks.Any(p => p.IsReceive == false);
            // NG receipts book the pallet as unqualified; normal receipts follow the IQC rules in
            // SetAsnDetailValue.
            if (collectAsn.IsReceiveNg)
            {
                SetNgAsnDetailValue(collectAsnDtlDisks, isHasNoReceiveDisk);
            }
            else
            {
                SetAsnDetailValue(collectAsnDtlDisks, isHasNoReceiveDisk);
            }



            // Last pallet of the line: serial count check, inspection result, delivery and state
            // updates, then the ASN and lots are saved. Otherwise only the ASN is saved.
            if (!isHasNoReceiveDisk)
            {
                if (itemExtCtl.CheckIsSerialNumber(item))
                {
                    EntityList<AsnSn> lsAsnSn = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(collectAsnDtl.Id);
                    // Re-queried after the update. Example: SN quantities summing to 98 against an
                    // ActualQty of 100 throw; a sum of 100 passes.
                    decimal totalQty = lsAsnSn.Sum(p => p.Qty);
                    if (!collectAsnDtl.ActualQty.Equals((totalQty)))
                    {
                        throw new ValidationException("导入的序列号数量{0}与明细行号{1}实到数量{2}不一致!请到PC端检查序列号数量".L10nFormat(totalQty, collectAsnDtl.LineNo, collectAsnDtl.ActualQty));
                    }
                }

                // Runs after the detail values are set, since it reads InspectionResult and
                // IsNeedIqc.
                UpdateAsnInspectionResult();

                //更新送货单明细、PO明细行
                if (collectAsn.IsEnableDelivery)
                {
                    asnService.UpdateAsnDeliveryDetailData(collectAsn.AsnDeliveryDetailList, new List<AsnDetail>() { collectAsnDtl });
                }

                asnService.UpdateAsnState(collectAsn);

                RepositoryFactory.Save<Asn>(collectAsn);

                // Saves every lot in LotDic, not only the one changed by SetLotDatas.
                RepositoryFactory.Save(LotDic.Values.AsEntityList());

            }
            else
            {
                RepositoryFactory.Save<Asn>(collectAsn);

            }

            // Runs for every pallet, whether or not the line is complete.
            var asnKitExtService = AppRuntime.Service.Resolve<AsnKitExtService>();
            //存在的锡膏包装标签关联AsnSn,ItemPackageRule相应租户的包装放大规则制作锡膏标签
            asnKitExtService.SetSolderPastePackingLabelByCollect(collectAsnDtl, CollectAsnSnDic.Values.ToList(), CollectLabelSnDic.Values.ToList(), item);


            #endregion

            #region 按货位存储规则生成上架任务
            // 采集完成后按货位存储规则生成上架任务
            if (!collectAsnDtl.IsNeedIqc && receiveLoc.IsTemporary) CreateGroundingTask(lot);
            #endregion

            #region 事务处理

            // 采集生成事务
            OnhandState onhandState;
            // Example: an NG receipt gives NgWaitPutAway; otherwise IsNeedIqc true gives
            // WaitQcDeliver and false gives DeliverWaitPutAway.
            if (collectAsn.IsReceiveNg)
            {
                onhandState = OnhandState.NgWaitPutAway;
            }
            else
            {
                onhandState = collectAsnDtl.IsNeedIqc ? OnhandState.WaitQcDeliver : OnhandState.DeliverWaitPutAway;
            }
            // Posted for every pallet, independent of whether the line is complete.
            DiskCollectTransaction(lot, receiveLoc, onhandState);
            #endregion
        }

        /// <summary>
        /// Needs OnCollect to have run first, because it reads isHasNoReceiveDisk.
        /// </summary>
        public virtual void Collected()
        {
            #region 更新父子标签
            if (LabelTreeDic != null && LabelTreeDic.Count > 0)
            {
                // Distinct non-empty parent package numbers of the collected labels, so each mixed
                // package is updated once.
                List<string> packageLabelNos = LabelTreeDic.Values.Where(p => p.PackageNo != string.Empty).Select(p => p.PackageNo).Distinct().ToList();
                AppRuntime.Service.Resolve<UpdateMixLabelService>().UpdatePackMix(packageLabelNos, null, null, null);
            }
            #endregion


            // The PO, inspection and urgent-order steps run only once the line's last pallet is
            // received.
            if (!isHasNoReceiveDisk)
            {
                #region 更新ASN单PO行和PO单已交数量
                if (pos != null && pos.Count > 0)
                {
                    asnService.UpdatePurchaseOrderState(pos);
                }
                #endregion

                #region 按条件触发自动质检
                if (collectAsnDtl.IsNeedIqc)
                {
                    commonService.AutoInspection(new List<AsnDetail>() { collectAsnDtl });
                }
                #endregion

                AppRuntime.Service.Resolve<AsnKitExtService>().UpdateApsUrgentOrder(new List<double>() { collectAsnDtl.Id }, false);
            }

            // Runs for every pallet with all SNs of the line.
            asnService.ProcessUpdateMesSnInfo(CollectAsnSnDic.Values.ToList(), new List<Asn> { collectAsn });
        }

        /// <summary>
        /// 执行码盘采集方法。
        /// </summary>
        public virtual void Execute(Asn asn, double asnDtlId, double diskId, decimal qty)
        {
            // Invalid input returns silently without throwing.
            if (asn == null || (asnDtlId <= 0) || diskId <= 0)
            {
                return;
            }
            #region 加载业务数据
            LoadData(asn, asnDtlId, diskId);
            #endregion

            #region 数据校验
            ValidateDatas();
            #endregion

            OnCollect(qty);


            Collected();
        }

        /// <summary>
        /// 查询关联的PO和PO明细
        /// </summary>
        private void GetPurchaseOrders()
        {
            // Nothing to load without a detail; ValidateAsnDatas reports that case later.
            if (collectAsnDtl == null) return;

            List<double> poDtlIds = new List<double>();

            if (collectAsnDtl.PurchaseOrderDetailId.HasValue && collectAsnDtl.PurchaseOrderDetailId.Value > 0)
            {
                poDtlIds.Add(collectAsnDtl.PurchaseOrderDetailId.Value);
            }

            //收货模式为送货通知时
            if (collectAsn.IsEnableDelivery)
            {
                // Only delivery details with quantity left. Example: Expect 10, Receive 6, Cancel
                // 1 leaves 3, so it is included. A null PurchaseOrderDetailId fails the > 0 test,
                // so Value below is safe.
                collectAsn.AsnDeliveryDetailList.Where(q => q.ExpectQty - q.ReceiveQty - q.CancelQty > 0 && q.PurchaseOrderDetailId > 0)
                              .ForEach(q =>
                              {
                                  poDtlIds.Add(q.PurchaseOrderDetailId.Value);
                              });
            }

            if (poDtlIds.Count > 0)
            {
                if (pos == null)
                {
                    // The id list can hold repeats when the line and a delivery detail share a PO
                    // detail.
                    pos = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrderByDetailId(poDtlIds, null);
                }
                if (collectPoDetailDic == null)
                {
                    // When the line has no PO detail id, no PO detail matches, so the map ends up
                    // empty.
                    collectPoDetailDic = pos.SelectMany(p => p.PurchaseOrderDetailList).Where(p => p.Id == collectAsnDtl.PurchaseOrderDetailId).ToDictionary(p => p.Id);
                }
            }
        }

        /// <summary>
        /// 获取PO收货数量
        /// </summary>
        private void GetPoActualAmountDic()
        {
            // ActualQty.Value throws when ActualQty is null, so a PO-linked line needs a value
            // here.
            if (collectAsnDtl.PurchaseOrderDetailId.HasValue && collectAsnDtl.PurchaseOrderDetailId.Value > 0)
            {
                if (actualAmountDic.ContainsKey(collectAsnDtl.PurchaseOrderDetailId.Value))
                {
                    // Example: line on PO detail 501 with ActualQty 20 gives {501: [20]}; an open
                    // delivery detail on 501 with 3 remaining makes it {501: [20, 3]}.
                    actualAmountDic[collectAsnDtl.PurchaseOrderDetailId.Value].Add(collectAsnDtl.ActualQty.Value);
                }
                else
                {
                    actualAmountDic.Add(collectAsnDtl.PurchaseOrderDetailId.Value, new List<decimal>() { collectAsnDtl.ActualQty.Value });
                }
            }

            //收货模式为送货通知时
            if (collectAsn.IsEnableDelivery)
            {
                collectAsn.AsnDeliveryDetailList.Where(q => q.ExpectQty - q.ReceiveQty - q.CancelQty > 0 && q.PurchaseOrderDetailId > 0)
                              .ForEach(q =>
                              {
                                  // The remaining deliverable quantity is what is counted against
                                  // the PO line.
                                  decimal actualQty = q.ExpectQty - q.ReceiveQty - q.CancelQty;
                                  if (actualAmountDic.ContainsKey(q.PurchaseOrderDetailId.Value))
                                  {
                                      actualAmountDic[q.PurchaseOrderDetailId.Value].Add(actualQty);
                                  }
                                  else
                                  {
                                      actualAmountDic.Add(q.PurchaseOrderDetailId.Value, new List<decimal>() { actualQty });
                                  }
                              });
            }
        }

        /// <summary>
        /// 执行采集前基本数据必须有效性校验。
        /// </summary>
        private void ValidateAsnDatas()
        {

            if (collectAsn == null)
            {
                throw new ValidationException("收货的ASN单不存在于系统！".L10N());
            }

            if (collectAsnDtl == null)
            {
                throw new ValidationException("收货的ASN单明细不存在于系统！".L10N());
            }

            //ASN行不可收货
            if (collectAsnDtl.IsFrozen)
            {
                throw new ValidationException("ASN[{0}]中存在已冻结行[{1}]，不能收货！".L10nFormat(collectAsn.No, collectAsnDtl.LineNo));
            }

            //存在非启用的库位
            if (ReceiveLocDic.Values.Any(p => p.State == State.Disabled))
            {
                throw new ValidationException("ASN[{0}]存在已经禁用的收货库位[{1}]，不能收货！".L10nFormat(collectAsn.No, collectAsnDtl.LineNo));
            }

            //送货明细须剩余可收货数量
            if (collectAsn.IsDelivery && collectAsn.AsnDeliveryDetailList.All(c => ((c.ExpectQty - c.ReceiveQty - c.CancelQty) == 0)))
            {
                throw new ValidationException("ASN[{0}]送货明细可收数量为0，不能收货".L10nFormat(collectAsn.No));
            }

            //混包收货明细存在不一致的收货库位
            if (LabelTreeDic != null && LabelTreeDic.Count > 0)
            {
                // Mixed-packing labels need a single receive location across the ASN; more than
                // one location key rejects the receipt.
                bool isMixPack = LabelTreeDic.Values.Any(p => p.IsMixPacking == true);
                bool isMixLoc = ReceiveLocDic.Count > 1;
                if (isMixPack && isMixLoc)
                {
                    throw new ValidationException("ASN[{0}]混包收货明细存在不一致的收货库位".L10nFormat(collectAsn.No));
                }
            }

            // Rejecting a received disk stops the same pallet from being added to ActualQty twice.
            if (collectAsnDisk.IsReceive) throw new ValidationException("ASN[{0}]码盘[{1}]已收货,不能再进行收货".L10nFormat(collectAsn.No, collectAsnDisk.Lpn));
            // OnCollect, SetAsnDiskValue and CreateGroundingTask all read
            // AdviseStorageLocationId.Value, so it must be set.
            if (collectAsnDisk.AdviseStorageLocationId == null) throw new ValidationException("ASN[{0}]码盘[{1}]收货库位为空,不能再进行收货".L10nFormat(collectAsn.No, collectAsnDisk.Lpn));
        }

        private void ValidateDetailSNQty()
        {
        }

        /// <summary>
        /// 批次校验
        /// </summary>
        public virtual void ValidateLot()
        {
            // item may stay null; the expiry checks are skipped then, but CheckLotData still gets
            // the null.
            ItemStockData item;
            ItemStockDataDic.TryGetValue(collectAsnDtl.ItemId, out item);

            // Per the message, LotAtt01 is the production date and LotAtt02 the expiry date; both
            // must be set for the order check.
            if (collectAsnDtl.LotAtt01 != null && collectAsnDtl.LotAtt02 != null && (collectAsnDtl.LotAtt01 > collectAsnDtl.LotAtt02))
            {
                throw new ValidationException("请检查批次信息，生产日期不能大于失效日期".L10N());
            }

            if (item != null)
            {
                #region 判断是否失效预警
                if (item.IsFailureEarlyWarn == true && collectAsnDtl.LotAtt02 != null)
                {
                    // Example: a period of 30 rejects an expiry date less than 30 days from now; a
                    // null period acts as 0, so only an already passed expiry is rejected.
                    decimal earlyWarnPeriod = item.EarlyWarnPeriod ?? 0;
                    DateTime wanTime = DateTime.Now.AddDays((double)earlyWarnPeriod);
                    if (collectAsnDtl.LotAtt02.Value < wanTime) throw new ValidationException("ASN明细行[{0}]已到失效预警期,禁止收货!".L10nFormat(collectAsnDtl.LineNo));
                }

                //判断是否已失效
                if (item.IsOverdue == true && collectAsnDtl.LotAtt02 != null && collectAsnDtl.LotAtt02.Value < DateTime.Now)
                {
                    throw new ValidationException("ASN明细行[{0}]已过失效期,禁止收货!".L10nFormat(collectAsnDtl.LineNo));
                }
                #endregion
            }

            AppRuntime.Service.Resolve<AsnService>().CheckLotData(item, collectAsnDtl);
        }

        /// <summary>
        /// 采集批次设置。
        /// </summary>
        public virtual void SetLotDatas(AsnDetail asnDtl, Lot lot)
        {
            // Copies the line's lot attributes onto the lot entity; the lot is saved only when the
            // line's last pallet is collected.
            lot.LotAtt01 = asnDtl.LotAtt01;
            lot.LotAtt02 = asnDtl.LotAtt02;
            lot.LotAtt03 = asnDtl.CollectDate;//更改批次属性3为收货日期
            lot.LotAtt04 = asnDtl.LotAtt04;
            lot.LotAtt05 = asnDtl.LotAtt05;
            lot.LotAtt06 = asnDtl.LotAtt06;
            lot.LotAtt07 = asnDtl.LotAtt07;
            lot.LotAtt08 = asnDtl.LotAtt08;
            lot.LotAtt09 = asnDtl.LotAtt09;
            lot.LotAtt10 = asnDtl.LotAtt10;
            lot.LotAtt11 = asnDtl.LotAtt11;
            lot.LotAtt12 = asnDtl.LotAtt12;
        }

        /// <summary>
        /// 采集修改ASN码盘数据。
        /// </summary>
        /// <param name="receiveLoc"></param>
        private void SetAsnDiskValue(StorageLocationData receiveLoc)
        {
            // Marks the pallet received; this is the flag the already-received check and the
            // unreceived-disk count read.
            collectAsnDisk.IsReceive = true;

            //判断收货库区类型
            if (!receiveLoc.IsTemporary)
            {
                // A non-temporary receive location counts as already put away, so the disk records
                // that location and its own LPN as the put-away target.
                collectAsnDisk.IsGrounding = true;
                collectAsnDisk.GroundingStorageLocationId = receiveLoc.Id;
                collectAsnDisk.GroudingLpn = collectAsnDisk.Lpn;
            }
        }

        /// <summary>
        /// 异常收货修改ASN行数据。
        /// </summary>
        /// <param name="collectAsnDtlDisks"></param>
        /// <param name="isHasNoReceiveDisk"></param>
        private void SetNgAsnDetailValue(List<AsnDisk> collectAsnDtlDisks, bool isHasNoReceiveDisk)
        {
            // The line state depends on whether other pallets remain unreceived.
            if (isHasNoReceiveDisk)
            {
                collectAsnDtl.AsnState = AsnState.PartCollect;
            }
            else
            {
                collectAsnDtl.AsnState = AsnState.Grounding;
            }
            collectAsnDtl.CollectById = AppRuntime.IdentityId;
            collectAsnDtl.ReceiveStorageLocationId = collectAsnDisk.AdviseStorageLocationId.Value;
            
            //异常收货单据无需质检
            collectAsnDtl.IsNeedIqc = false;
            // NG receipts add ReceiveQty to both actual and unqualified quantities, while normal
            // receipts add Qty to ActualQty.
            collectAsnDtl.ActualQty += collectAsnDisk.ReceiveQty ?? 0;
            collectAsnDtl.UnQualifiedQty += (collectAsnDisk.ReceiveQty ?? 0);
            collectAsnDtl.QuaInspectionProcess = ProcessMode.None;
            collectAsnDtl.QuaInspectionState = QuaInspectionState.PassAudit;
            collectAsnDtl.InspectionResult = InspectionResult.NG;
            // Runs for every NG pallet, unlike the normal path, which calls it only on the last
            // pallet of a line without IQC.
            asnService.UpdateAsnDetailState(collectAsnDtl, collectAsnDtlDisks);
        }

        /// <summary>
        /// 采集修改ASN行数据。
        /// </summary>
        /// <param name="collectAsnDtlDisks"></param>
        /// <param name="isHasNoReceiveDisk"></param>
        private void SetAsnDetailValue(List<AsnDisk> collectAsnDtlDisks, bool isHasNoReceiveDisk)
        {
            collectAsnDtl.CollectById = AppRuntime.IdentityId;
            collectAsnDtl.ReceiveStorageLocationId = collectAsnDisk.AdviseStorageLocationId.Value;

            // A null or zero ActualQty is replaced by the pallet Qty rather than added to.
            // Example: null then Qty 50 gives 50; 50 then Qty 30 gives 80.
            if (collectAsnDtl.ActualQty > 0)
            {
                collectAsnDtl.ActualQty += collectAsnDisk.Qty;
            }
            else
            {
                collectAsnDtl.ActualQty = collectAsnDisk.Qty;
            }
            // Partial receipt: without IQC, quantities are accumulated per pallet and the ASN
            // header becomes PartCollect.
            if (isHasNoReceiveDisk)
            {
                collectAsnDtl.AsnState = AsnState.PartCollect;
                if (!collectAsnDtl.IsNeedIqc)
                {
                    collectAsnDtl.QuaInspectionState = QuaInspectionState.PassAudit;
                    collectAsnDtl.InspectionResult = InspectionResult.OK;
                    // Adds this pallet's ReceiveQty to what earlier pallets qualified.
                    collectAsnDtl.QualifiedQty = collectAsnDtl.QualifiedQty + (collectAsnDisk.ReceiveQty ?? 0);
                    collectAsnDtl.UnQualifiedQty = 0;
                    if (collectAsnDisk.IsGrounding)
                    {
                        collectAsnDtl.GroundingQty += collectAsnDisk.ReceiveQty ?? 0;
                        // Example: QualifiedQty 30 and GroundingQty 20 leave UnGroundingQty 10.
                        collectAsnDtl.UnGroundingQty = (collectAsnDtl.QualifiedQty ?? 0) - collectAsnDtl.GroundingQty;
                    }
                    else
                    {
                        // Pallets on a temporary location add nothing to GroundingQty;
                        // UnGroundingQty is still recomputed.
                        collectAsnDtl.GroundingQty += 0;
                        collectAsnDtl.UnGroundingQty = (collectAsnDtl.QualifiedQty ?? 0) - collectAsnDtl.GroundingQty;
                    }
                }
                collectAsn.AsnState = AsnState.PartCollect;
            }
            else
            {
                // Last pallet: lines needing IQC stop at Collect; the others are recomputed from
                // all their disks instead of per pallet.
                if (collectAsnDtl.IsNeedIqc)
                {
                    collectAsnDtl.AsnState = AsnState.Collect;
                }
                else
                {
                    collectAsnDtl.QuaInspectionState = QuaInspectionState.PassAudit;
                    collectAsnDtl.InspectionResult = InspectionResult.OK;
                    collectAsnDtl.QualifiedQty = collectAsnDtl.ActualQty;
                    collectAsnDtl.UnQualifiedQty = 0;
                    // Only disks already put away, i.e. received on a non-temporary location,
                    // count toward GroundingQty.
                    collectAsnDtl.GroundingQty = collectAsnDtlDisks.Where(p => p.IsGrounding).Sum(p => p.ReceiveQty ?? 0);
                    collectAsnDtl.UnGroundingQty = (collectAsnDtl.QualifiedQty ?? 0) - collectAsnDtl.GroundingQty;
                    asnService.UpdateAsnDetailState(collectAsnDtl, collectAsnDtlDisks);
                }
            }
        }

        /// <summary>
        /// 更新Asn 检验结果
        /// </summary>
        public virtual void UpdateAsnInspectionResult()
        {
            // Stays None when IQC is needed or the detail result is neither OK nor NG.
            AsnSnInspectionResult result = AsnSnInspectionResult.None;
            if (!collectAsnDtl.IsNeedIqc)
            {
                if (collectAsnDtl.InspectionResult == InspectionResult.OK) result = AsnSnInspectionResult.Pass;
                if (collectAsnDtl.InspectionResult == InspectionResult.NG) result = AsnSnInspectionResult.Fail;
            }
            AppRuntime.Service.Resolve<AsnService>().UpdateAsnInspectionResult(collectAsnDtl.Id, result);
        }

        private void CreateGroundingTask(Lot lot)
        {
            // This local AsnService shadows the field of the same name.
            AsnService asnService = AppRuntime.Service.Resolve<AsnService>();

            // Keyed by disk id; holds only the current disk's move.
            Dictionary<double, StockTrans> stockTrans = new Dictionary<double, StockTrans>();
            #region 填充上架任务实体
            TaskCollectData collectData = asnService.CreateTaskCollectData(collectAsn, collectAsnDtl);

            //获取货位或工位
            DataEntity dataEntity = asnService.GetLocation(collectAsn, collectAsnDtl, collectAsnDisk, null, null, true);

            // The move starts at the advised receive location and keeps the same LPN on both
            // sides.
            StockTrans transData = new StockTrans() { FromLocationId = collectAsnDisk.AdviseStorageLocationId.Value, FromLpn = collectAsnDisk.Lpn, ToLpn = collectAsnDisk.Lpn, Qty = collectAsnDisk.Qty };
            #region 存在推荐货位时赋值转入库位id,推荐工位直接赋值工位Code

            // The recommendation's type decides the target: a storage location sets the plan
            // location and move destination, while a station or station group sets only the
            // suggested station.
            if (dataEntity is StorageLocation)//推荐货位
            {
                // Every disk sharing this LPN gets the same planned location.
                collectAsn.AsnDiskList.Where(p => p.Lpn == collectAsnDisk.Lpn).ForEach(p => { p.PlanStorageLocationId = dataEntity.Id; });
                transData.ToLocationId = dataEntity.Id;
                collectAsnDisk.TargetAddress = dataEntity.GetProperty(StorageLocation.CodeProperty);
            }
            else if (dataEntity is Station)//推荐工位
            {
                collectData.SuggestToStation = dataEntity.GetProperty<string>(Station.CodeProperty);
                collectAsnDisk.TargetAddress = dataEntity.GetProperty(Station.CodeProperty);
            }
            else if (dataEntity is StationGroup)//推荐工位
            {
                collectData.SuggestToStation = dataEntity.GetProperty(StationGroup.CodeProperty);
                collectAsnDisk.TargetAddress = dataEntity.GetProperty(StationGroup.CodeProperty);
            }
            stockTrans.Add(collectAsnDisk.Id, transData);
            #endregion

            collectData.ItemExtProp = collectAsnDtl.ItemExtProp;
            collectData.ItemExtPropName = collectAsnDtl.ItemExtPropName;
            collectData.operationType = OperationType.CollectGroundTask;
            collectData.StockTransList = stockTrans;
            collectData.SecondLineNo = collectAsnDisk.Lpn;
            collectData.Lot = lot;
            #endregion
            // Tasks are created before allotment runs, and allotment receives exactly these tasks.
            EntityList<TaskManagement> tasks = AppRuntime.Service.Resolve<TaskController>().CreateTask(collectData);
            //Tasks同步执行任务指派逻辑
            AsyncHelper.InvokeSafe(() =>
            {
                // Runs the allotment rule for the tasks created above, through
                // AsyncHelper.InvokeSafe.
                AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks);
            }, null);
        }

        private void DiskCollectTransaction(Lot lot, StorageLocationData receiveLoc, OnhandState onhandState)
        {
            List<InvCollectData> invDatas = new List<InvCollectData>();
            InvTransactionData baseTransactionData = AppRuntime.Service.Resolve<ReceiptTransactionController>().CreateTransactionData(collectAsn, collectAsnDtl, null, null);
            // Generic is the default; the branch below switches to ReceiveGrounding for
            // non-temporary locations.
            baseTransactionData.TransactionType = TransactionType.Generic;

            #region 计算TransactionType

            if (!receiveLoc.IsTemporary)
            {
                baseTransactionData.TransactionType = TransactionType.ReceiveGrounding;
            }
            else
            {
                baseTransactionData.TransactionType = TransactionType.Generic;
            }

            #endregion

            // Books the pallet's Qty onto its LPN at the receive location, in the onhand state
            // chosen by OnCollect.
            StockTrans stockTrans = new StockTrans
            {
                ToLocationId = receiveLoc.Id,
                ToLpn = collectAsnDisk.Lpn,
                ToOnhandState = onhandState,
                Qty = collectAsnDisk.Qty
            };

            Item item;
            // Looked up by the disk's item id; an item missing from ItemDic leaves null here.
            ItemDic.TryGetValue(collectAsnDisk.ItemId, out item);
            InvCollectData invData = new InvCollectData
            {
                item = item,
                lot = lot,
                stockTrans = stockTrans,
                baseTransactionData = baseTransactionData,
                isReceive = true,
                BusinessType = BusinessType.Normal,
                ItemExtProp = collectAsnDtl.ItemExtProp,
                ItemExtPropName = collectAsnDtl.ItemExtPropName
            };
            invDatas.Add(invData);
            // One pallet gives one inventory entry, posted as a single-element list.
            AppRuntime.Service.Resolve<ReceiptTransactionController>().InvTransaction(invDatas);
        }
    }
}
