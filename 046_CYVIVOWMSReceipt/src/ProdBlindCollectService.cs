/*
 * Records a blind receipt submitted from a production handheld terminal: it turns scanned labels
 * into a receiving notice, its detail lines and serial-number rows, then runs post-receipt
 * handling. BlindCollectAsn validates warehouse, location, items, lots, pallet and labels up
 * front, then, inside one WMS transaction, either creates a new notice or reuses an existing
 * finished or half-finished goods notice through CreateAsn. For each submitted line,
 * CreateAsnDetail builds the detail line, and CreateAsnSns builds serial rows and any new
 * label-serial records. After commit, the collected message is published and the result string
 * from AsnCross is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Interfaces;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// PDA生产终端 盲收
    /// </summary>
    public class ProdBlindCollectService : DomainService
    {
        private readonly AsnService _asnService;
        private readonly CommonCollectServcie _commonCollectServcie;
        /// <summary>
        /// The label services supply the scanned label trees and the serial records that already
        /// exist, so serials already on record are not inserted again.
        /// </summary>
        private readonly PackingLabelExService _labelExService;
        private readonly PackingLabelSnService _labelSnService;
        /// <param name="asnService">The asn service.</param>
        /// <param name="commonCollectServcie">The common collect servcie.</param>
        /// <param name="labelExService">The label ex service.</param>
        /// <param name="labelSnService">The label sn service.</param>
        public ProdBlindCollectService(AsnService asnService, CommonCollectServcie commonCollectServcie
            , PackingLabelExService labelExService, PackingLabelSnService labelSnService)
        {
            _asnService = asnService;
            _commonCollectServcie = commonCollectServcie;
            _labelExService = labelExService;
            _labelSnService = labelSnService;
        }

        /// <summary>
        /// 盲收ASN
        /// </summary>
        /// <param name="submitData">The submit data.</param>
        /// <returns>System.String.</returns>
        public virtual string BlindCollectAsn(BlindSubmitData submitData)
        {
            var pileController = AppRuntime.Service.Resolve<PileController>();
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var packageController = AppRuntime.Service.Resolve<PackageController>();
            string resultData = string.Empty;
            var warehouse = RF.GetById<Warehouse>(submitData.WarehouseId);
            if (warehouse == null)
                throw new ValidationException("仓库不存在于系统".L10N());
            // Only a location the warehouse controller reports as effective is accepted; its Id
            // becomes the receive location of every detail line, so a whole submit lands in one
            // location.
            var location = warehouseController.GetEffectiveStorageLocationData(submitData.WarehouseId, submitData.LocCode);
            if (location == null)
                throw new ValidationException("库位[{0}]不存在或不可用".L10nFormat(submitData.LocCode));

            // Item ids are made distinct before the lookup so the count check below compares like
            // with like: lines for items A, A and B give two ids, and if only A is found the
            // counts are 1 and 2 and the submit is rejected.
            List<double> itemIds = submitData.DetailDatas.Select(f => f.ItemId).Distinct().ToList();
            Dictionary<double, Item> itemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id);
            if (itemDic.Count != itemIds.Count)
            {
                throw new ValidationException("物料不存在".L10N());
            }
            //主单位规则
            var masterRuleDtls = packageController.GetMasterUnitItemPackageRuleDetails(submitData.DetailDatas.Select(f => f.ItemPackageRuleId).ToList());

            //物料序列号管理
            var itemStockDic = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            // Holds the lots named by the lines; CreateAsnDetail adds lots it generates, so later
            // lines in the same submit can refer to them by code.
            var lotDic = AppRuntime.Service.Resolve<LotController>().GetLot(submitData.DetailDatas.Select(f => f.LotCode).ToList()).ToDictionary(p => p.Code);

            //校验托盘   
            pileController.ValidatePileData(submitData.Lpn);           

            // Child serials of every scanned label across all lines; they drive the lookup of
            // existing label-serial records used when serial rows are built.
            List<string> lowSnList = submitData.DetailDatas.SelectMany(f => f.SnDatas.SelectMany(a => a.LowSns)).Distinct().ToList();
            List<string> scanSns = submitData.DetailDatas.SelectMany(f => f.SnDatas).Select(p => p.ScanSn).Distinct().ToList();
            // Keyed by label number, so each line can pick out its own child labels below by
            // matching its low serials against these keys.
            Dictionary<string, LabelCollectData> labelTreeDic = _labelExService.GetPackingLabelDatasTree(scanSns).ToDictionary(p => p.No);

            // Serials found here already have a label-serial record; CreateAsnSns creates records
            // only for serials missing from this map.
            Dictionary<string, LabelSnLocationData> collectLabelSnDic = _labelSnService.GetLabelSnLocationDatas(lowSnList, null).ToDictionary(p => p.Sn);
            EntityList<AsnSn> asnSns = new EntityList<AsnSn>();
            List<double> asnDetailIds = new List<double>();
            AsnCollectedMessage message = null;
            Asn asn;
            // Everything up to the commit runs in one transaction: the lock on an existing notice,
            // the header, the detail lines, the serial rows and the post-receipt handling are
            // saved together or not at all.
            using (var txScope = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                if (submitData.AsnNo.IsNotEmpty())
                {
                    DB.Update<Asn>().Where(l => l.No == submitData.AsnNo).Execute();
                }

                // Runs after the update above, so a reused notice is loaded only once its row has
                // been touched inside this transaction.
                asn = CreateAsn(submitData);
                // Whether incoming quality inspection is needed depends only on the notice's order
                // type and is applied to every line of the submit.
                var isIqc = AppRuntime.Service.Resolve<TransactionController>().GetIsIqcByType(asn.OrderType);

                //创建新的收货明细
                //写序列号表
                submitData.DetailDatas.ForEach(p =>
                {
                    // itemStockData stays null when the item has no stock settings; both
                    // CreateAsnDetail and CreateAsnSns then treat the item as neither batch- nor
                    // serial-managed.
                    itemStockDic.TryGetValue(p.ItemId, out ItemStockData itemStockData);

                    // ToDictionary throws if the same child serial is listed twice within one
                    // line, so a duplicated scan fails the whole submit.
                    var curLowSnDic = p.SnDatas.SelectMany(f => f.LowSns).ToDictionary(f => f);
                    var curLowLabels = labelTreeDic.Values.Where(f => curLowSnDic.ContainsKey(f.No)).ToList();
                    decimal labelQty = curLowLabels.Sum(f => f.Qty);
                    // The quantities on the line's child labels must add up to the received
                    // quantity exactly: labels of 10 and 15 give 25, so a line with RecvQty 25
                    // passes and one with 24 is rejected.
                    if (labelQty != p.RecvQty)
                    {
                        throw new ValidationException("收货标签数量[{0}]与提交的数量[{1}]不一致".L10nFormat(labelQty, p.RecvQty));
                    }
                    //获取料品
                    itemDic.TryGetValue(p.ItemId, out Item item);
                    // The item is always found here because the count check above already rejected
                    // any missing item.
                    AsnDetail newAsnDetail = CreateAsnDetail(asn, p, item, submitData.Lpn, location.Id, isIqc, masterRuleDtls, itemStockData, lotDic);
                    // The labels are stamped with the new line's id, line number and notice number
                    // before CreateAsnSns receives them.
                    curLowLabels.ForEach(a =>
                    {
                        a.SourceId = newAsnDetail.Id;
                        a.SourceData = newAsnDetail.LineNo;
                        a.AsnNo = asn.No;
                    });
                    // Serial rows from all lines are gathered so they can be written in one batch
                    // insert after the notice is saved.
                    asnSns.AddRange(CreateAsnSns(asn, newAsnDetail, curLowLabels, itemStockData, collectLabelSnDic));
                    asnDetailIds.Add(newAsnDetail.Id);
                });

                // The header is saved with the detail lines CreateAsnDetail added to
                // AsnDetailList; the serial rows are inserted after this save.
                RepositoryFactory.Save(asn);
                //批量插入ASN序列号
                AppRuntime.Service.Resolve<CommonController>().BatchInsertSave<AsnSn>(asnSns, true);
                //收货后处理
                CollectHandle collectHandle = new CollectHandle();
                collectHandle.isIqc = isIqc;
                collectHandle.ItemDic = itemDic;
                collectHandle.ReceiveLocDic = new Dictionary<double, StorageLocationData>();
                collectHandle.ReceiveLocDic.Add(location.Id, location);
                collectHandle.lotDic = lotDic;
                // The serial map is set only when serial rows exist; ToDictionary throws if one
                // serial appears on two lines.
                if (asnSns.Count > 0)
                {
                    collectHandle.CollectAsnSnDic = asnSns.ToDictionary(p => p.SN);
                }
                collectHandle.LabelTreeDic = labelTreeDic;
                collectHandle.CollectLabelSnDic = collectLabelSnDic;
                // Post-receipt handling receives the ids of the lines created in this submit only,
                // not every line of a reused notice.
                message = collectHandle.Execute(asn, asnDetailIds);

                // Without Complete, leaving the using block rolls back the notice, lines, serial
                // rows and post-receipt work together.
                txScope.Complete();
            }
            // Publishing and AsnCross run after the commit, so a failure in either leaves the
            // saved receipt in place.
            AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(message);
            resultData = AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(new EntityList<Asn>() { asn }, asnDetailIds);
            return resultData;
        }
        /// <summary>
        /// 创建ASN
        /// </summary>
        /// <param name="submitData">The submit data.</param>
        /// <returns>Asn.</returns>
        private Asn CreateAsn(BlindSubmitData submitData)
        {
            var customerController = AppRuntime.Service.Resolve<CustomerController>();
            Asn asn;
            // An empty AsnNo means a new notice is built from the submit; otherwise an existing
            // notice is loaded and only its priority fields change.
            if (submitData.AsnNo.IsNullOrEmpty())
            {
                asn = new Asn();
                asn.WarehouseId = submitData.WarehouseId;
                asn.GenerateId();
                var transaction = RF.GetById<Transaction>(submitData.TransactionId);
                if (transaction == null)
                {
                    throw new ValidationException("单据小类不存在于系统".L10N());
                }
                asn.TransactionId = transaction.Id;
                if (!string.IsNullOrEmpty(submitData.EnterpriseCode))
                {
                    //部门信息
                    var enterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(submitData.EnterpriseCode);
                    if (enterprise == null)
                        throw new ValidationException("部门{0}不存在于系统".L10nFormat(submitData.EnterpriseCode));
                    asn.EnterpriseId = enterprise.Id;
                }
                // An empty owner code and "*" both mean no specific owner, and the notice then
                // stores "*" for both code and name.
                if (submitData.StoerCode.IsNotEmpty() && submitData.StoerCode != "*")
                {
                    //货主信息
                    var customer = customerController.GetCustomer(submitData.StoerCode);
                    // A customer record of the Department type is not accepted as the owner and is
                    // reported as not found.
                    if (customer == null || customer.CustomerType == CustomerType.Department)
                    {
                        throw new ValidationException("货主【{0}】不存在于系统".L10nFormat(submitData.StoerCode));
                    }
                    asn.ShipperCode = customer.Code;
                    asn.ShipperName = customer.Name;
                }
                else
                {
                    asn.ShipperCode = "*";
                    asn.ShipperName = "*";
                }

                asn.OrderType = (OrderType)submitData.AsnTypeValue;
                // The notice number is issued by order type, so the cast above must yield a valid
                // OrderType before this call.
                asn.No = AppRuntime.Service.Resolve<AsnService>().GetAsnNo(asn.OrderType);
                asn.DeliveryDate = DateTime.Now;
                // A new blind notice is created already released and audited, with its release
                // time and releaser set to now and the current identity.
                asn.IsRelease = true;
                asn.ReleaseDate = DateTime.Now;
                asn.ReleaserId = AppRuntime.IdentityId;
                asn.IsBlind = true;
                asn.AsnSource = AsnSource.MesWay;
                // Sales order numbers make the notice special priority and are stored
                // comma-joined, for example SO1 and SO2 become "SO1,SO2".
                if (submitData.SoNos != null && submitData.SoNos.Count > 0)
                {
                    asn.PriorityType = PriorityType.Special;
                    asn.ShippingOrderNos = string.Join(",", submitData.SoNos);
                }
                else
                    asn.PriorityType = PriorityType.General;
                asn.AsnState = AsnState.Audit;
                asn.PrepareState = GoodsPrepareState.Delivered;
                asn.ProjectNo = submitData.ProjectNo.IsNotEmpty() ? submitData.ProjectNo : "*";
                asn.TaskNo = submitData.TaskNo.IsNotEmpty() ? submitData.TaskNo : "*";
            }
            else
            {
                //获取原始ASN
                asn = AppRuntime.Service.Resolve<AsnService>().GetAsn(submitData.AsnNo);
                if (asn == null)
                    throw new ValidationException("ASN单[{0}]不存在".L10nFormat(submitData.AsnNo));
                // Only finished and half-finished goods inbound notices can be reused; other order
                // types are rejected.
                if (asn.OrderType != OrderType.ProductIn && asn.OrderType != OrderType.HalfProductIn)
                    throw new ValidationException("ASN单类型不是成品入库或半成品入库".L10N());
                // When no sales order numbers are sent for a reused notice, priority drops to
                // general while its stored ShippingOrderNos stay unchanged.
                if (submitData.SoNos != null && submitData.SoNos.Count > 0)
                {
                    asn.PriorityType = PriorityType.Special;
                    asn.ShippingOrderNos = string.Join(",", submitData.SoNos);
                }
                else
                    asn.PriorityType = PriorityType.General;
            }
            return asn;
        }

        /// <summary>
        /// 创建收货单明细
        /// </summary>
        /// <param name="asn">The asn.</param>
        /// <param name="p">The p.</param>
        /// <param name="item">The item.</param>
        /// <param name="lpn">The LPN.</param>
        /// <param name="receiveLocId">The receive loc identifier.</param>
        /// <param name="isIqc">if set to <c>true</c> [is iqc].</param>
        /// <param name="masterRuleDtls">The master rule DTLS.</param>
        /// <param name="itemStockData">The item stock data.</param>
        /// <param name="lotDic">The lot dic.</param>
        /// <returns>AsnDetail.</returns>
        private AsnDetail CreateAsnDetail(Asn asn, SubmitDetailData p, Item item, string lpn, double receiveLocId, bool isIqc, EntityList<ItemPackageRuleDetail> masterRuleDtls
            , ItemStockData itemStockData, Dictionary<string, Lot> lotDic)
        {
            AsnDetail asnDetail = new AsnDetail();
            asnDetail.GenerateId();
            // The line number is one more than the highest existing line number. Each new detail
            // is added to AsnDetailList before the next one is built, so lines in a single submit
            // count up, for example 3 then 4 then 5. Line numbers are compared as numbers, and
            // Convert.ToInt32 throws on a non-numeric LineNo.
            asnDetail.LineNo = ((asn.AsnDetailList.Max(f => (int?)Convert.ToInt32(f.LineNo)) ?? 0) + 1).ToString();
            asnDetail.AsnId = asn.Id;
            asnDetail.ExpectQty = p.RecvQty;
            asnDetail.ActualQty = p.RecvQty;
            // LotAtt03 holds the actual production time; when it is absent the receipt time is
            // used.
            asnDetail.CollectDate = p.LotAtt03.HasValue ? p.LotAtt03.Value : DateTime.Now;// 实际生产时间
            asnDetail.CollectById = AppRuntime.IdentityId;
            asnDetail.GroundingQty = 0;
            // Nothing is put away yet, so the whole received quantity is pending put-away.
            asnDetail.UnGroundingQty = p.RecvQty; // --待上架数量
            // Volume and weight scale the item's unit values, with a missing value counted as 0:
            // 25 units at volume 0.2 give 5.
            asnDetail.Volume = p.RecvQty * item.Volume.GetValueOrDefault();
            asnDetail.Weight = p.RecvQty * item.Weight.GetValueOrDefault();
            asnDetail.IsFrozen = false;
            asnDetail.IsEncodingDisk = false;
            asnDetail.OrderNo = p.OrderNo;
            asnDetail.Lpn = lpn.IsNotEmpty() ? lpn : "*";
            asnDetail.AsnState = AsnState.Audit;
            asnDetail.ReceiveStorageLocationId = receiveLocId;
            asnDetail.ItemPackageRuleId = p.ItemPackageRuleId;
            // Each line needs a master-unit rule detail whose ItemPackageRuleId matches the line's
            // package rule; its Id and Qty are copied onto the line.
            asnDetail.ItemPackageRuleDetailId = masterRuleDtls.FirstOrDefault(f => f.ItemPackageRuleId == p.ItemPackageRuleId).Id;
            asnDetail.ItemPackQty = masterRuleDtls.FirstOrDefault(f => f.ItemPackageRuleId == p.ItemPackageRuleId).Qty;
            asnDetail.ItemId = item.Id;
            asnDetail.IsNeedIqc = isIqc;
            asnDetail.ItemExtProp = p.ItemExtProp;
            asnDetail.ItemExtPropName = p.ItemExtPropName;
            asnDetail.LotAtt01 = p.LotAtt01;
            asnDetail.LotAtt02 = p.LotAtt02;
            asnDetail.LotAtt04 = p.LotAtt04;
            asnDetail.LotAtt05 = p.LotAtt05;
            asnDetail.LotAtt06 = p.LotAtt06;
            asnDetail.LotAtt07 = p.LotAtt07;
            asnDetail.LotAtt08 = p.LotAtt08;
            asnDetail.LotAtt09 = p.LotAtt09;
            asnDetail.LotAtt10 = p.LotAtt10;
            asnDetail.LotAtt11 = p.LotAtt11;
            asnDetail.LotAtt12 = p.LotAtt12;
            asnDetail.Asn = asn;
            //获取批次
            if (p.LotCode.IsNullOrEmpty())//只有批次管理传批次
            {
                if (itemStockData != null && itemStockData.IsBatch == true)
                {
                    //检查是否已经保存
                    if (asn.PersistenceStatus == PersistenceStatus.Persisted)
                        asnDetail.Lot = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetBatchProgramCode(asnDetail.ItemId, string.Empty, asnDetail.Item.Code, p.LotAtt04, itemStockData);
                    else
                        asnDetail.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(asnDetail, string.Empty, asn.Id, itemStockData);
                    var index = AppRuntime.Service.Resolve<AsnService>().InsertLot(asnDetail, false);//保存
                    // The inserted lot is added to lotDic so later lines can refer to its code;
                    // Dictionary.Add throws if that code is already present.
                    lotDic.Add(index.Code, index);
                }
                else
                    asnDetail.Lot = ("LotDefault");
            }
            else
            {
                // A supplied lot code must already be in lotDic, either loaded at the start or
                // generated by an earlier line of the same submit.
                lotDic.TryGetValue(p.LotCode, out Lot lotResult);
                if (lotResult == null)
                    throw new ValidationException("批次不存在[{0}]".L10nFormat(p.LotCode));
                asnDetail.Lot = p.LotCode;

            }
            //批次属性校验
            LotData newlot = new LotData()
            {
                LotAtt01 = p.LotAtt01,
                LotAtt02 = p.LotAtt02,
                LotAtt03 = p.LotAtt03,
                LotAtt04 = p.LotAtt04,
                LotAtt05 = p.LotAtt05,
                LotAtt06 = p.LotAtt06,
                LotAtt07 = p.LotAtt07,
                LotAtt08 = p.LotAtt08,
                LotAtt09 = p.LotAtt09,
                LotAtt10 = p.LotAtt10,
                LotAtt11 = p.LotAtt11,
                LotAtt12 = p.LotAtt12,
            };
            // The lot attributes are checked against the item's rules after any new lot has been
            // inserted, so a failure here rolls back with the transaction.
            _commonCollectServcie.ValidateLotData(newlot, p.ItemId);
            // Adding the line here is what makes the next line's LineNo one higher.
            asn.AsnDetailList.Add(asnDetail);
            return asnDetail;
        }
        /// <summary>
        /// 创建AsnSn
        /// </summary>
        /// <param name="asnDetail">收货明细</param> 
        /// <param name="curLowLabels">所有子标签</param>
        /// <param name="itemStockData">料品序列号管理</param>
        /// <param name="collectLabelSnDic">存在标签序列号</param>
        /// <returns></returns>
        private EntityList<AsnSn> CreateAsnSns(Asn asn,AsnDetail asnDetail, List<LabelCollectData> curLowLabels, 
            ItemStockData itemStockData, Dictionary<string, LabelSnLocationData> collectLabelSnDic)
        {
            EntityList<AsnSn> asnSns = new EntityList<AsnSn>();
            EntityList<PackingLabelSn> newLabelSns = new EntityList<PackingLabelSn>();
            curLowLabels.ForEach(p =>
            {
                // Serial rows are created only for serial-managed items; for other items the
                // returned list is empty.
                if (itemStockData?.IsSerialNumber == true)
                {
                    AsnSn asnSn = new AsnSn
                    {
                        AsnDetailId = asnDetail.Id,
                        AsnId = asn.Id,
                        ItemId = p.ItemId.Value,
                        LineNo = asnDetail.LineNo,
                        PackageNo = p.PackageNo,
                        SN = p.No,
                        Qty = p.Qty,
                        SourceType = SourceType.Task
                    };
                    asnSns.Add(asnSn);
                    //扫描的是直接子标签
                    if (!collectLabelSnDic.ContainsKey(p.No))
                    {
                        var labelSn = _commonCollectServcie.CreatePackLabelSn(p.No, p.Id, asn, asnDetail, null, itemStockData, collectLabelSnDic, false, SNState.Usable);
                        newLabelSns.Add(labelSn);
                        p.IsSequence = true;
                    }
                }
            });
            //子序列号生成
            if (newLabelSns.Any())
                AppRuntime.Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(newLabelSns);
            return asnSns;
        }

    }
}
