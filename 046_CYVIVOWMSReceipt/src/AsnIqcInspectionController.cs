/*
 * Handles incoming quality inspection (IQC) orders raised against ASN receipt lines, from creating
 * and submitting them, through auditing and recording inspection results, to moving stock and
 * raising follow-up tasks. CheckAsnIqcInspection and InspectionAsnDetail validate the lines and
 * call CheckIqcInspection, which saves the order, sets the line and ASN states, may publish a QMS
 * event and audits inspection-free items at once. AuditAsnIqcInspection and UpdateAsnIqc, which
 * applies returned QMS results, both go through QuaInspection. QuaInspection records qualified and
 * unqualified counts on the line, posts inventory transactions, creates putaway tasks and device
 * instructions, and then runs adjustment and cross steps after its transaction. The remaining
 * public methods are queries, number generation and small state updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System.Linq.Expressions;
using CYVIVO.Warehouses;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Common;
using CYVIVO.Common;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.Interfaces;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Inspections;
using CYVIVO.Common.NumberRules;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Receipt.Trans;
using CYVIVO.QMS.InspectionFreeLists;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Threading;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// Every write path that changes quantities or states opens its own "WMS" transaction scope;
    /// QuaInspection can run inside another scope when reached through CheckIqcInspection's
    /// inspection-free audit.
    /// </summary>
    public class AsnIqcInspectionController : DomainController
    {
        /// <summary>
        /// Looks up an order by its numeric key with view properties eager-loaded; returns null
        /// when no row matches.
        /// </summary>
        public virtual AsnIqcInspection GetIqcInspection(double id)
        {
            return Query<AsnIqcInspection>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// Same lookup as the id overload, but matched on the order number.
        /// </summary>
        public virtual AsnIqcInspection GetIqcInspection(string billNo)
        {
            return Query<AsnIqcInspection>().Where(p => p.No == billNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// Submits existing orders and reports the outcome as a message string. An empty string
        /// means every order passed. The line state checks return a message instead of throwing.
        /// The QMS category check before the scope does throw.
        /// </summary>
        public virtual string CheckAsnIqcInspection(List<double> asnIqclist)
        {
            string rst = string.Empty;

            // The ASN detail navigation is eager-loaded with the orders so it can be read later.
            var hq =  new EagerLoadOptions();
            hq.LoadWith(AsnIqcInspection.AsnDetailProperty);
            var entitys = GetAsnIqcData(asnIqclist, hq);
            // Distinct item ids for the category check, so an item shared by several orders is
            // looked up once.
            var itemIds = entitys.Select(p => p.ItemId).Distinct().ToList();
            var cfg= ConfigService.GetConfig<AsnIqcQmsConfigValue>(new AsnIqcQmsConfig());
            // With QMS submission enabled, each item must have a quality category. One item
            // without a category blocks the whole batch before any write.
            if(cfg !=null&& cfg.AsnIqcQmsRule)
            {
                var qmsRst = ResolverService.Resolve<ItemController>().GetItemCategoryRelations(itemIds);
                if (qmsRst.Any(p => !p.ItemCategoryId.HasValue))
                    throw new ValidationException("物料没有维护质量类别编码，无法报检".L10N());
            }

            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                try
                {
                    List<double> asnDtlIds = entitys.Select(a => a.AsnDetailId).Distinct().ToList();
                    // This update sets no column; it only touches the selected detail rows inside
                    // the scope before they are read back and checked.
                    DB.Update<AsnDetail>().Where(p => asnDtlIds.Contains(p.Id)).Execute();
                    //查询ASN明细
                    EntityList<AsnDetail> asnDtls = ResolverService.Resolve<AsnService>().GetAsnDetailList(asnDtlIds, null);
                    foreach (var asnIqc in entitys)
                    {
                        // The matching detail comes from the reloaded list, not from the order's
                        // navigation, so the checks see the state read after the update above.
                        AsnDetail asnDtl = asnDtls.FirstOrDefault(a => a.Id == asnIqc.AsnDetailId);
                        //如果明细冻结，不能报检
                        if (asnDtl.IsFrozen)
                        {
                            rst = string.Format("ASN明细状态已冻结，不能进行下一步操作".L10N());
                            return rst;
                        }
                        // Orders whose line is already submitted or already inspected are refused,
                        // so a line cannot be submitted twice.
                        if (asnDtl.QuaInspectionState == QuaInspectionState.BeSubmmited)
                        {
                            rst = string.Format("ASN单:{0}明细行状态为已报检，IQC报检单不能再报检".L10nFormat(asnDtl.Asn.No));
                            return rst;
                        }
                        if (asnDtl.QuaInspectionState == QuaInspectionState.QuaInspection)
                        {
                            rst = string.Format("ASN单:{0}明细行状态为已质检，IQC报检单不能再报检".L10nFormat(asnDtl.Asn.No));
                            return rst;
                        }
                        if(asnDtl.AsnState == AsnState.Cancel)
                        {
                            rst = string.Format("ASN明细行状态为已取消，不能进行报检".L10N());
                            return rst;
                        }
                        // isaddIqc is false here, so CheckIqcInspection updates this existing
                        // order instead of creating a new one, and moves it to the submitted
                        // state.
                        CheckIqcInspection(asnDtl, asnIqc, QuaInspectionState.BeSubmmited, false);
                    }
                }
                catch (Exception ex)
                {
                    // When connected directly to data the exception's own message is returned.
                    // Otherwise the inner exception's message is used, or its own when it has none.
                    rst = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                    return rst;
                }
                // Complete is reached only after the loop ends. An exception or an early
                // return from a validation check leaves the scope without Complete, so its writes
                // are not committed.
                ts.Complete();
            }

            // Reached only on success, when rst is still empty.
            return rst;

        }



        /// <summary>
        /// Stamps the current user and time as auditor, then hands the order to QuaInspection.
        /// QuaInspection keeps these values because it only fills AuditDate and AuditById when they
        /// are null.
        /// </summary>
        public virtual void AuditAsnIqcInspection(AsnIqcInspection asnIqc)
        {
            //审核报检单
            asnIqc.AuditById = AppRuntime.IdentityId;
            asnIqc.AuditDate = DateTime.Now;
            // Item stock settings decide whether the item is serial-tracked. IsSerialNumber counts
            // as false when null.
            var tem =ResolverService.Resolve<ItemExtController>().GetItemStockData(asnIqc.ItemId,null);
            // A serial-tracked item inspected in Pick mode needs at least one scanned reel. A null
            // list and an empty list are both refused.
            if (tem.IsSerialNumber.GetValueOrDefault() && asnIqc.QuaInspectionProcess == ProcessMode.Pick && (asnIqc.ReelIdList == null || asnIqc.ReelIdList.Count == 0))
            {
                throw new ValidationException("挑选模式必须扫描不合格的条码".L10N());
            }
            QuaInspection(asnIqc);
        }

        /// <summary>
        /// Deletes orders only when every one is still in the NoBeSubmmit state. One order in any
        /// other state blocks the whole batch and nothing is deleted.
        /// </summary>
        public virtual void DeleteAsnIqcList(List<double> asnIqcIdList)
        {
            var hq =new EagerLoadOptions();
            // Empty eager-load options; GetAsnIqcData adds the view properties itself.
            EntityList<AsnIqcInspection> asnIqcs = GetAsnIqcData(asnIqcIdList, hq);
            if (asnIqcs.Any(p => p.QuaInspectionState != QuaInspectionState.NoBeSubmmit))
                throw new ValidationException("IQC检验单状态不是未报检状态不能删除!".L10N());

            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Marking each entity Deleted and then saving the list makes the repository issue
                // the deletes together inside the scope.
                asnIqcs.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);

                RepositoryFactory.Save(asnIqcs);
                ts.Complete();
            }
        }

        /// <summary>
        /// Creates a new submitted order for each ASN detail id. All lines must be in the Collect
        /// state. Unlike CheckAsnIqcInspection, every failed check throws, so the scope is left
        /// without Complete.
        /// </summary>
        public virtual void InspectionAsnDetail(List<double> asnDtllist)
        {
            // This first read, outside the scope, serves only the category and Collect-state
            // checks. The details are read again inside the scope.
            EntityList<AsnDetail> asnDtls = ResolverService.Resolve<AsnService>().GetAsnDetailList(asnDtllist, null);

            var itemIds = asnDtls.Select(p => p.ItemId).Distinct().ToList();
            var cfg = ConfigService.GetConfig<AsnIqcQmsConfigValue>(new AsnIqcQmsConfig());
            if (cfg != null && cfg.AsnIqcQmsRule)
            {
                var qmsRst = ResolverService.Resolve<ItemController>().GetItemCategoryRelations(itemIds);
                if (qmsRst.Any(p => !p.ItemCategoryId.HasValue))
                    throw new ValidationException("物料没有维护质量类别编码，无法报检".L10N());
            }

            // A single line not in Collect blocks the whole batch before the transaction starts.
            if (asnDtls.Any(p => p.AsnState != AsnState.Collect))
                throw new ValidationException("ASN明细状态不是收货状态".L10N());
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Updates the detail rows inside the transaction scope, then reads them back ahead
                // of the per-line checks.
                DB.Update<AsnDetail>().Where(p => asnDtllist.Contains(p.Id)).Execute();
                asnDtls = ResolverService.Resolve<AsnService>().GetAsnDetailList(asnDtllist, null);
                foreach (var asnDtl in asnDtls)
                {
                    //如果明细冻结，不能报检
                    if (asnDtl.IsFrozen)
                    {
                        throw new ValidationException("ASN明细状态已冻结，不能进行下一步操作".L10N());
                    }
                    if (asnDtl.QuaInspectionState == QuaInspectionState.BeSubmmited)
                    {
                        throw new ValidationException("ASN单:{0}明细行状态为已报检，IQC报检单不能再报检".L10nFormat(asnDtl.Asn.No));
                    }
                    if (asnDtl.QuaInspectionState == QuaInspectionState.QuaInspection)
                    {
                        throw new ValidationException("ASN单:{0}明细行状态为已质检，IQC报检单不能再报检".L10nFormat(asnDtl.Asn.No));
                    }
                    // Placeholder argument only. With isaddIqc true, CheckIqcInspection builds and
                    // saves its own order and leaves this one untouched.
                    AsnIqcInspection asnIqc = new AsnIqcInspection(); ;
                    CheckIqcInspection(asnDtl, asnIqc, QuaInspectionState.BeSubmmited, true);
                }
                ts.Complete();
            }
        }

        /// <summary>
        /// Creates an order (isaddIqc true) or updates the given one (false). It then sets the
        /// line's inspection state to state, recalculates the ASN state, and audits at once when
        /// the supplier and item are on the inspection-free list. In update mode the order's own
        /// AsnDetail replaces the passed line.
        /// </summary>
        public virtual void CheckIqcInspection(AsnDetail asnDtl, AsnIqcInspection asnIqc, QuaInspectionState state, bool isaddIqc)
        {
            AsnService service = ResolverService.Resolve<AsnService>();
            // Used only in create mode. In update mode it stays unsaved and is ignored.
            AsnIqcInspection asnIqcInsp = new AsnIqcInspection();


            //检查明细是否归属于ASN对象
            Asn asn = RF.GetById<Asn>(asnDtl.AsnId, null);
            // The delivery detail with the line's delivery line number supplies FSrcEntryId. It
            // may be null, which leaves FSrcEntryId null.
            var asnDeliveryDetail = ResolverService.Resolve<AsnService>().GetDeliveryDetailByLineNo(asn.Id, asnDtl.DeliveryLineNo);
            bool isInspFree = false;
            // Any positive count of free-list entries for this supplier and item marks the line as
            // inspection-free.
            var infCount = ResolverService.Resolve<InspectionFreeListController>().CountInspectionFreeItems(asnDtl.Asn.SupplierId, asnDtl.ItemId);
            if (infCount > 0) isInspFree = true;
            if (isaddIqc)
            {
                asnIqcInsp.GenerateId();
                // Takes the next number from the configured rule. It throws when no rule is
                // configured, which rolls back the caller's scope.
                asnIqcInsp.No = GetAsnIqcInspectionNo();
                asnIqcInsp.IsAudit = false;
                asnIqcInsp.IsUrgent = false;
                asnIqcInsp.IsToQms = false;
                // Results and counts start null. QuaInspection and UpdateAsnIqc treat null as "not
                // yet recorded".
                asnIqcInsp.InspectionResult = null;
                asnIqcInsp.QualifiedQty = null;
                asnIqcInsp.UnQualifiedQty = null;
                // The inspection quantity is the line's actual received quantity at the time of
                // submission.
                asnIqcInsp.InspectionQty = asnDtl.ActualQty;
                asnIqcInsp.AsnDetailId = asnDtl.Id;
                asnIqcInsp.AsnId = asnDtl.AsnId;
                asnIqcInsp.ItemId = asnDtl.ItemId;
                asnIqcInsp.SupplierId = asn.SupplierId;
                asnIqcInsp.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                asnIqcInsp.ItemPackageRuleDetailId = asnDtl.ItemPackageRuleDetailId;
                asnIqcInsp.QuaInspectionState = QuaInspectionState.BeSubmmited;
                asnIqcInsp.InspectionType = InspectionType.ASN;
                asnIqcInsp.ItemExtPropName = asnDtl.ItemExtPropName;
                asnIqcInsp.FSrcEntryId = asnDeliveryDetail?.SourceKey;

                if (isInspFree)
                    asnIqcInsp.QuaInspectionProcess = ProcessMode.InspectionFree;

                RepositoryFactory.Save(asnIqcInsp);
            }
            else
            {
                // Reassigned so that the state changes below act on the line loaded with the
                // order, not on the caller's instance.
                asnDtl = asnIqc.AsnDetail;
                asnIqc.QuaInspectionState = state;
                asnIqc.InspectionType = InspectionType.ASN;
                if (isInspFree)
                    asnIqc.QuaInspectionProcess = ProcessMode.InspectionFree;
                RepositoryFactory.Save(asnIqc);
            }
            //修改明细状态
            if (asnDtl != null)
            {
                // A line already in Grounding keeps that state. Every other state becomes
                // Inspection.
                if (asnDtl.AsnState == AsnState.Grounding)
                {
                }
                else
                {
                    asnDtl.AsnState = AsnState.Inspection;
                }
                asnDtl.QuaInspectionState = state;

                RepositoryFactory.Save(asnDtl);
            }

            if (asn != null)
            {
                // The ASN state is recalculated from its lines after the line was saved above.
                service.UpdateAsnState(new List<Asn>() { asn });
                RepositoryFactory.Save(asn);
                if (isaddIqc)
                {
                    // The QMS event is published only for orders created here. Orders resubmitted
                    // through CheckAsnIqcInspection publish none from this method.
                    AutoSentMessage(asnIqcInsp, asnDtl);
                }
            }
            //免检自动审核
            if (isInspFree)
            {
                var auditIqc = new AsnIqcInspection();
                if (isaddIqc)
                    auditIqc = asnIqcInsp;
                else
                    auditIqc = asnIqc;
                auditIqc.QualifiedQty = auditIqc.InspectionQty;
                auditIqc.InspectionResult = InspectionResult.Pass;
                AuditAsnIqcInspection(auditIqc);
            }
        }

        /// <summary>
        /// Runs only when the QMS rule is on. It publishes a ReceiveGoodsEvent built from the order
        /// and its line, then sets IsToQms on the stored order through a direct update.
        /// </summary>
        private void AutoSentMessage(AsnIqcInspection asnIqc, AsnDetail asnDtl)
        {
            var cfg = ConfigService.GetConfig<AsnIqcQmsConfigValue>(new AsnIqcQmsConfig());
            if (cfg != null && cfg.AsnIqcQmsRule)
            {
                ReceiveGoodsEvent receiveEvent = new ReceiveGoodsEvent();
                receiveEvent.InspectionId = asnIqc.Id;
                receiveEvent.AsnId = asnIqc.AsnId;
                receiveEvent.AsnDtlId = asnDtl.Id;
                receiveEvent.AsnNo = asnIqc.Asn.No;
                receiveEvent.BatchNo = asnDtl.LotAtt04;
                receiveEvent.IsUrgent = asnIqc.IsUrgent;
                receiveEvent.ItemId =(double)asnIqc.ItemId;
                receiveEvent.Lot = asnDtl.Lot;
                receiveEvent.PoNo = asnDtl.OrderNo;
                // ActualQty.Value throws if the line's actual quantity is null.
                receiveEvent.Qty = asnDtl.ActualQty.Value;
                // A missing supplier is sent as 0.
                receiveEvent.SupplierId = asnIqc.SupplierId ?? 0;
                receiveEvent.WarehouseId = asnDtl.Asn.WarehouseId;
                // Return-in ASNs are flagged as returned material; every other order type counts
                // as a normal receipt.
                if (asnIqc.Asn.OrderType == OrderType.ReturnIn)
                    receiveEvent.ReceiveGoodType = ReceiveGoodType.ReturnMaterial;
                else
                    receiveEvent.ReceiveGoodType = ReceiveGoodType.NormalReceive;
                AppRuntime.EventBus.Publish(receiveEvent);
                UpdateAsnIqcToQms( asnIqc.Id,true);
            }
        }
        /// <summary>
        /// Writes only the IsToQms column of one row and skips the entity's save path, so the
        /// in-memory order keeps its old value.
        /// </summary>
        public virtual void UpdateAsnIqcToQms(double id,bool value)
        {
            DB.Update<AsnIqcInspection>().Set(p => p.IsToQms, value).Where(p => p.Id == id).Execute();
        }
        /// <summary>
        /// 查询是否启用质检Qms
        /// </summary>
        public virtual bool GetQmsConfig()
        {
            // Defaults to false when no QMS configuration is stored.
            bool rst=false;
            AsnIqcQmsConfigValue iqcQmsConfig = ConfigService.GetConfig<AsnIqcQmsConfigValue>(new AsnIqcQmsConfig());
            if (iqcQmsConfig != null)
            {
                rst= iqcQmsConfig.AsnIqcQmsRule;
            }
            return rst;
        }
        /// <summary>
        /// Sets the on-hand state of the line's serial labels. Labels whose SN is in failRids
        /// become IsIncomingIQCReject and the others get onhandState. With an empty failRids, which
        /// happens outside Pick mode, every label receives onhandState.
        /// </summary>
        private void UpdateSnOnhandState(AsnDetail asnDtl, OnhandState onhandState, List<string> failRids)
        {
            EntityList<AsnSn> snDatas = ResolverService.Resolve<AsnService>().GetAsnSn(asnDtl.Id);
            List<string> snLists = snDatas.Select(s => s.SN).ToList();
            var packingLabelSnBaseDatas = ResolverService.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(snLists, null);
            //合格
            List<double> labelSnIdList = packingLabelSnBaseDatas.Where(f => !failRids.Contains(f.Sn)).Select(f => f.Id).ToList();
            // The update call is skipped for an empty id list, so a line without serial numbers
            // makes no calls.
            if (labelSnIdList.Count > 0)
            {
                ResolverService.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(labelSnIdList, null, onhandState);
            }
            //不合格
            List<double> failLabelSnIdList = packingLabelSnBaseDatas.Where(f => failRids.Contains(f.Sn)).Select(f => f.Id).ToList();
            if (failLabelSnIdList.Count > 0)
            {
                ResolverService.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(failLabelSnIdList, null, OnhandState.IsIncomingIQCReject);
            }
        }

        /// <summary>
        /// Builds inventory transactions that move the line's stock out of IsToBeProcessed. The
        /// target state and transaction type come from the result and the process mode. In Pick
        /// mode a separate reject movement is added for the failed quantity. All movements are then
        /// posted in one InvTransaction call.
        /// </summary>
        private void UpdateOnhandState(AsnDetail asnDtl, Lot lot, AsnIqcInspection asnIqc, decimal curPassQty, decimal curFailQty)
        {

            var receiptTransactionController = ResolverService.Resolve<ReceiptTransactionController>();
            // One transaction header is shared by every pass movement built below. Pick-mode
            // rejects get their own header in HandleFailQty.
            var transDatas = receiptTransactionController.CreateTransactionData(asnDtl.Asn, asnDtl, null,null);
    
            //合格物料操作
            decimal passTranQty = curPassQty;
            OnhandState onhandState = OnhandState.AvailableForUse;
            bool isPick = false;
            // Pass moves stock to available. UnPass with CompletePass or Pick also moves the
            // passed quantity to available. UnPass with any other process moves UnQualifiedQty to
            // reject. UnPass with no process moves curPassQty to reject. Any other result leaves
            // the state at IsToBeProcessed and keeps the type set by CreateTransactionData.
            switch (asnIqc.InspectionResult)
            {
                case InspectionResult.Pass:
                    onhandState = OnhandState.AvailableForUse;
                    transDatas.TransactionType = CYVIVO.Inventory.Transactions.TransactionType.IQCPass;
                    break;
                case InspectionResult.UnPass:
                    if (asnIqc.QuaInspectionProcess != null)
                    {
                        switch (asnIqc.QuaInspectionProcess)
                        {
                            case ProcessMode.CompletePass:
                                onhandState = OnhandState.AvailableForUse;
                                transDatas.TransactionType = CYVIVO.Inventory.Transactions.TransactionType.IQCPass;
                                break;
                            case ProcessMode.Pick:
                                onhandState = OnhandState.AvailableForUse;
                                transDatas.TransactionType = CYVIVO.Inventory.Transactions.TransactionType.IQCPass;
                                isPick = true;
                                break;
                            default:
                                onhandState = OnhandState.IsIncomingIQCReject;
                                transDatas.TransactionType = CYVIVO.Inventory.Transactions.TransactionType.IQCReject;
                                // The quantity moved switches to the unqualified count; for
                                // example, 100 inspected with 30 unqualified and a rework process
                                // moves 30 into reject state.
                                passTranQty = (decimal)asnIqc.UnQualifiedQty;
                                break;
                        }
                    }
                    else
                    {
                        onhandState = OnhandState.IsIncomingIQCReject;
                        transDatas.TransactionType = CYVIVO.Inventory.Transactions.TransactionType.IQCReject;
                    }
                    
                    break;
                default:
                    onhandState = OnhandState.IsToBeProcessed;
                    break;
            }
            List<InvCollectData> collectDatas = new List<InvCollectData>();
            // Disk-packed lines move each pallet at its own location and LPN. Pick mode is refused
            // here because the separate reject movement in HandleFailQty only uses the line's
            // receive location and LPN.
            if (asnDtl.IsEncodingDisk)
            {
                if (isPick)
                    throw new ValidationException("该收货明细已码盘，不能进行挑选".L10N());
                //码盘的数据从ASN码盘表获取
                EntityList<AsnDisk> asnDicks = ResolverService.Resolve<AsnService>().GetAsnDiskListData(asnDtl.Id, true, null, null);
                Dictionary<double, AsnDetail> asnDtlItemExtPropDict = new Dictionary<double, AsnDetail>();
                // Only pallets that actually received a quantity move. Each moves its full
                // ReceiveQty, not the pass quantity, and stays on its grounding location when
                // grounded, otherwise on its advised location.
                asnDicks.Where(p => p.ReceiveQty.GetValueOrDefault() > 0).ForEach(b =>
                {
                    StockTrans s = new StockTrans
                    {
                        FromLocationId = b.IsGrounding ? b.GroundingStorageLocationId.Value : b.AdviseStorageLocationId.Value,
                        FromLpn = b.Lpn,
                        FromOnhandState = OnhandState.IsToBeProcessed,
                        ToLocationId = b.IsGrounding ? b.GroundingStorageLocationId.Value : b.AdviseStorageLocationId.Value,
                        ToLpn = b.Lpn,
                        Qty = b.ReceiveQty.Value,
                        ToOnhandState = onhandState
                    };
                    var collect = new InvCollectData
                    {
                        item = asnDtl.Item,
                        lot = lot,
                        stockTrans = s,
                        baseTransactionData = transDatas,
                        isReceive = true,
                        ItemExtProp = asnDtl.ItemExtProp,
                        ItemExtPropName = asnDtl.ItemExtPropName
                    };
                    if (!asnDtlItemExtPropDict.ContainsKey(asnDtl.Id))
                    {
                        asnDtlItemExtPropDict.Add(asnDtl.Id, asnDtl);
                    }
                    collectDatas.Add(collect);
                });

            }
            else
            {
                // Non-disk lines move one quantity at the receive location. Nothing is added when
                // that quantity is zero or less.
                NoDiskSetTranData(asnDtl, onhandState, lot, passTranQty, transDatas, collectDatas);
            }
            //不合格物料操作
            var failRids = HandleFailQty(collectDatas, asnIqc, asnDtl, isPick, curFailQty, lot);
            // Serial labels are updated before the inventory transaction is posted, all within the
            // caller's transaction.
            UpdateSnOnhandState(asnDtl, onhandState, failRids);
            //库存事务处理
            receiptTransactionController.InvTransaction(collectDatas);
        }

        /// <summary>
        /// Adds at most one movement for the line's receive location and LPN. A zero or negative
        /// tranQty adds nothing; for example, when a re-audit brings no new passed quantity, no
        /// pass movement is posted.
        /// </summary>
        private void NoDiskSetTranData(AsnDetail asnDtl, OnhandState onhandState, Lot lot, decimal tranQty, InvTransactionData transDatas, List<InvCollectData> collectDatas)
        {
            if (tranQty > 0)
            {
                var s = new StockTrans
                {
                    FromLocationId = asnDtl.ReceiveStorageLocationId,
                    FromLpn = asnDtl.Lpn,
                    FromOnhandState = OnhandState.IsToBeProcessed,
                    ToLocationId = asnDtl.ReceiveStorageLocationId,
                    ToLpn = asnDtl.Lpn,
                    ToOnhandState = onhandState,
                    Qty = tranQty
                };
                var collect = new InvCollectData
                {
                    item = asnDtl.Item,
                    lot = lot,
                    stockTrans = s,
                    baseTransactionData = transDatas,
                    isReceive = true,
                    ItemExtProp = asnDtl.ItemExtProp,
                    ItemExtPropName = asnDtl.ItemExtPropName
                };
                collectDatas.Add(collect);
            }
        }

        /// <summary>
        /// In Pick mode with a positive failed quantity, this adds an IQCReject movement of
        /// curFailQty to reject state and returns the scanned reel SNs. Otherwise it returns an
        /// empty list and adds nothing.
        /// </summary>
        private List<string> HandleFailQty(List<InvCollectData> collectDatas, AsnIqcInspection asnIqc, AsnDetail asnDtl, bool isPick, decimal curFailQty, Lot lot)
        {
            List<string> failRids = new List<string>();
            if (isPick && curFailQty > 0)
            {
                // ReelIdList must not be null here; AuditAsnIqcInspection and InspectionCheckQty
                // check it on the audit path.
                failRids = asnIqc.ReelIdList.Select(f => f.Sn).ToList();
                var receiptTransactionController = ResolverService.Resolve<ReceiptTransactionController>();
                var transDatas = receiptTransactionController.CreateTransactionData(asnDtl.Asn, asnDtl, null,null);
                transDatas.TransactionType = CYVIVO.Inventory.Transactions.TransactionType.IQCReject;
                var failS = new StockTrans
                {
                    FromLocationId = asnDtl.ReceiveStorageLocationId,
                    FromLpn = asnDtl.Lpn,
                    FromOnhandState = OnhandState.IsToBeProcessed,
                    ToLocationId = asnDtl.ReceiveStorageLocationId,
                    ToLpn = asnDtl.Lpn,
                    ToOnhandState = OnhandState.IsIncomingIQCReject,
                    Qty = curFailQty
                };
                var failCollect = new InvCollectData
                {
                    item = asnDtl.Item,
                    lot = lot,
                    stockTrans = failS,
                    baseTransactionData = transDatas,
                    isReceive = true,
                    ItemExtProp = asnDtl.ItemExtProp,
                    ItemExtPropName = asnDtl.ItemExtPropName
                };
                collectDatas.Add(failCollect);
            }

            return failRids;
        }

        /// <summary>
        /// Turns putaway tasks into device instructions for automated storage, one per source LPN.
        /// Tasks with an empty LPN or "*" are ignored. The first task of each LPN supplies the
        /// locations and station, and the ids of all tasks on that LPN are passed along.
        /// </summary>
        private void CreateInstruct(EntityList<TaskManagement> tasks)
        {
            var warehouseController = ResolverService.Resolve<WarehouseController>();
            var instructService = ResolverService.Resolve<IInstruct>();


            var handleTasks = tasks.Where(p => p.SuggestFromLpn.IsNotEmpty() && p.SuggestFromLpn != "*").ToList();
            if (!handleTasks.Any())
                return;


            var taskLpns = handleTasks.Select(p => p.SuggestFromLpn).Distinct();
            // Source and target locations are loaded in one query with their area so the loop can
            // look them up by id.
            var fromIds = handleTasks.Where(p => p.SuggestFromLocId != null && p.SuggestFromLocId > 0).Select(p => p.SuggestFromLocId.Value).ToList();
            var toIds = handleTasks.Where(p => p.SuggestToLocId != null && p.SuggestToLocId > 0).Select(p => p.SuggestToLocId.Value).ToList();
            var locIds = fromIds.Union(toIds).Distinct().ToList();
            var eo = new EagerLoadOptions();
            eo.LoadWith(StorageLocation.AreaProperty);
            var locDic = warehouseController.GetStorageLocations(locIds, eo).ToDictionary(p => p.Id);

            foreach (var lpn in taskLpns)
            {
                var task = handleTasks.FirstOrDefault(p => p.SuggestFromLpn == lpn);
                if (task.SuggestFromLocId == null)
                    continue;
                StorageLocation fromLoc = null;
                locDic.TryGetValue(task.SuggestFromLocId.Value, out fromLoc);
                // Only pallets starting in automated storage get an instruction. A source location
                // missing from the lookup is skipped too.
                if (fromLoc == null || !fromLoc.IsAutomatedStorage)
                    continue;
                StorageLocation toLoc = null;
                if (task.SuggestToLocId != null)
                {
                    locDic.TryGetValue(task.SuggestToLocId.Value, out toLoc);
                    // A movement instruction is created only when the target differs from the
                    // source and is automated as well. With a target location set, the station is
                    // never considered.
                    if (task.SuggestFromLocId != task.SuggestToLocId && toLoc.IsAutomatedStorage)
                    {
                        //根据Lpn查询任务
                        var ids = handleTasks.Where(p => p.SuggestFromLpn == lpn).Select(p => p.Id).ToList();
                        instructService.CreateInstruct(task.SuggestFromLpn, fromLoc.Code, toLoc, InstructType.Movement, ids);
                    }
                }
                else if (task.SuggestToStation.IsNotEmpty())
                {
                    //根据Lpn查询任务
                    var ids = handleTasks.Where(p => p.SuggestFromLpn == lpn).Select(p => p.Id).ToList();
                    instructService.CreateInstruct(task.FromWarehouseId.Value, task.SuggestFromLpn, fromLoc.Code, task.SuggestToStation, InstructType.Outbound, ids);
                }
            }
        }

        /// <summary>
        /// Adds carry-task data for every pallet sharing this pallet's LPN, but only when the whole
        /// LPN can move. That is the case when the LPN holds this line alone, or when every other
        /// line on it passed outright or passed as UnPass with CompletePass.
        /// </summary>
        private void GetDiskTaskData(Asn asn, AsnDetail asnDtl, AsnDisk asnDick, Lot lot, List<TaskCollectData> taskDatas)
        {
            AsnService service = ResolverService.Resolve<AsnService>();
            var lotController = ResolverService.Resolve<LotController>();
            var lotDic = new Dictionary<string, Lot>();
            bool isGeneCarryTask = false;
            var sameLpnDtlIds = asn.AsnDiskList.Where(p => p.Lpn == asnDick.Lpn).Select(p => p.AsnDetailId).Distinct().ToList();
            // With one line on the LPN, only the current lot is needed for lookups.
            if (sameLpnDtlIds.Count == 1)
            {
                isGeneCarryTask = true;
                lotDic.Add(lot.Code, lot);
            }
            else
            {
                var detailList = asn.AsnDetailList.Where(p => sameLpnDtlIds.Contains(p.Id)).ToList();
                var otherIsPass = detailList.Where(p => p.Id != asnDtl.Id).All(p => p.InspectionResult == InspectionResult.Pass || (p.InspectionResult == InspectionResult.UnPass && p.QuaInspectionProcess == ProcessMode.CompletePass));
                if (otherIsPass)
                {
                    // Mixed pallets need the lot of each line, so all lots of the ASN are loaded
                    // and keyed by code.
                    var lots = asn.AsnDetailList.Select(p => p.Lot).Distinct().ToList();
                    lotDic = lotController.GetLots(lots).ToDictionary(p => p.Code);
                    isGeneCarryTask = true;
                }
            }
            if (isGeneCarryTask)
            {
                // One target is resolved for the whole LPN and used for every pallet on it. It may
                // be a storage location, a station or a station group.
                var result = service.GetLocation(asn,asnDtl,asnDick,null, null,true);
                var disk = asn.AsnDiskList.Where(p => p.Lpn == asnDick.Lpn).ToList();
                disk.ForEach(p =>
                {
                    var stockTransList = new Dictionary<double, StockTrans>();
                    var actualAsnDtl = asn.AsnDetailList.FirstOrDefault(d => d.Id == p.AsnDetailId);
                    var taskCollectData = service.CreateTaskCollectData(asn, actualAsnDtl);//这里的actualAsnDtl应该是根据当前派工码盘那一条码别获取asn本身信息
                    taskCollectData.ItemExtProp = actualAsnDtl.ItemExtProp;
                    taskCollectData.ItemExtPropName = actualAsnDtl.ItemExtPropName;
                    StockTrans stockTrans = new StockTrans()
                    {
                        FromLocationId = p.AdviseStorageLocationId.Value,
                        FromLpn = p.Lpn,
                        ToLpn = p.Lpn,
                        Qty = p.Qty
                    };
                    // A storage location becomes the movement target. A station or station group
                    // is only recorded as the suggested station code, and ToLocationId stays
                    // unset.
                    if (result is StorageLocation)
                    {
                        stockTrans.ToLocationId = result.Id;
                    }
                    else if (result is Station)
                    {
                        taskCollectData.SuggestToStation = result.GetProperty(Station.CodeProperty);
                    }
                    else if (result is StationGroup)
                    {
                        taskCollectData.SuggestToStation = result.GetProperty(StationGroup.CodeProperty);
                    }

                    stockTransList.Add(p.Id, stockTrans);
                    taskCollectData.operationType = OperationType.Pickway;
                    taskCollectData.StockTransList = stockTransList;
                    Lot actualLot;
                    // A lot missing from the lookup leaves the task's lot at whatever
                    // CreateTaskCollectData set.
                    if (lotDic.TryGetValue(actualAsnDtl.Lot, out actualLot))
                    {
                        taskCollectData.Lot = actualLot;
                    }
                    // The LPN serves as the secondary line number, so tasks built from one pallet
                    // can be told apart.
                    taskCollectData.SecondLineNo = p.Lpn;
                    taskDatas.Add(taskCollectData);

                });
            }
        }

        /// <summary>
        /// Creates putaway tasks only from temporary staging locations. Disk mode gives one set per
        /// pallet whose advised location is temporary; non-disk mode gives one task for the passed
        /// quantity when the receive location is temporary. It returns an empty list when nothing
        /// qualifies.
        /// </summary>
        private EntityList<TaskManagement> CreateTask(Asn asn, AsnDetail asnDtl, List<AsnDisk> collectAsnDicks, Lot lot, decimal? passQty=null)
        {
            AsnService service = ResolverService.Resolve<AsnService>();
            TaskController taskController = ResolverService.Resolve<TaskController>();
            var taskDatas = new List<TaskCollectData>();
            var warehouseController = ResolverService.Resolve<WarehouseController>();
            EntityList<TaskManagement> tasks = new EntityList<TaskManagement>();
            // The receive location and all advised pallet locations are fetched in a single query.
            List<double> ids = new List<double>() { asnDtl.ReceiveStorageLocationId };
            //码盘推荐路径都创建上架任务
            if (collectAsnDicks != null && collectAsnDicks.Any())
            {
                var asnDicksIds = collectAsnDicks.Where(p => p.AdviseStorageLocationId.HasValue).Select(p => p.AdviseStorageLocationId.Value).Distinct().ToList();
                ids.AddRange(asnDicksIds);
            }
            Dictionary<double, StorageLocation> locDic = warehouseController.GetStorageLocations(ids.Distinct().ToList(), null).ToDictionary(p => p.Id);
            if (asnDtl.IsEncodingDisk)
            {
                foreach (var p in collectAsnDicks)
                {
                    StorageLocation suggestLocation;
                    // A pallet whose advised location is not in the lookup is skipped.
                    // AdviseStorageLocationId.Value throws when that id is null.
                    if (!locDic.TryGetValue(p.AdviseStorageLocationId.Value, out suggestLocation))
                        continue;
                    //暂存位才推路径
                    if (!suggestLocation.IsTemporary)
                        continue;
                    GetDiskTaskData(asn, asnDtl, p,lot,taskDatas);
                }
            }
            else
            {
                StorageLocation n;
                if (!locDic.TryGetValue(asnDtl.ReceiveStorageLocationId, out n))
                    return tasks;
                //暂存位才推路径
                if (n == null || !n.IsTemporary)
                    return tasks;

                //非码盘模式任务
                var taskCollectData = service.CreateAsnDetailTask(asn, asnDtl, lot, passQty);
                taskDatas.Add(taskCollectData);
            }

            if (taskDatas.Count > 0)
            {
                // Tasks are created first, and the allot rule is passed to AsyncHelper.InvokeSafe
                // as a delegate instead of being called inline.
                tasks = taskController.CreateTask(taskDatas);
                AsyncHelper.InvokeSafe(()=> {
                    ResolverService.Resolve<TaskController>().ExecuteTaskAllotRule(tasks);
                });
            }
            return tasks;
        }

        /// <summary>
        /// Records an inspection result on the order and its ASN line. It posts inventory, creates
        /// tasks, saves order, line and ASN, and syncs delivery details, all in one WMS
        /// transaction. After commit it starts the inventory adjustment and the cross step. Counts
        /// on the order are totals; only the increase over what the line already holds is posted.
        /// </summary>
        public virtual void QuaInspection(AsnIqcInspection asnIqc)
        {
            AsnService service = ResolverService.Resolve<AsnService>();
            Asn asn;
            AsnDetail asnDtl;
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                // This update sets no column; it only touches the order's row inside the scope
                // before InspectionCheckQty reads the stored copy.
                DB.Update<AsnIqcInspection>().Where(p => p.Id == asnIqc.Id).Execute();
                InspectionCheckQty(asnIqc);
                asn = RF.GetById<Asn>(asnIqc.AsnId, new EagerLoadOptions().LoadWithViewProperty());
                if (asn == null)
                    throw new ValidationException("Asn不存在".L10N());
                asnDtl = asn.AsnDetailList.FirstOrDefault(p => p.Id == asnIqc.AsnDetailId);
                if (asnDtl == null)
                    throw new ValidationException("Asn明细不存在[id={0}]".L10nFormat(asnIqc.AsnDetailId));

                Lot lot = ResolverService.Resolve<LotController>().GetLot(asnDtl.Lot);

                decimal passTranQty = 0.0M;
                // The increase is the order's total minus the line's stored total; for example,
                // order qualified 80 and line qualified 50 gives 30 to post. A null or zero order
                // count keeps 0.
                if (asnIqc.QualifiedQty > 0)
                    passTranQty = (decimal)(asnIqc.QualifiedQty - (asnDtl.QualifiedQty ?? 0));
                decimal failTranQty = 0.0M;
                if (asnIqc.UnQualifiedQty > 0)
                    failTranQty = (decimal)(asnIqc.UnQualifiedQty - (asnDtl.UnQualifiedQty ?? 0));

                // CompletePass and AutoPass count the whole inspection quantity as passed,
                // whatever counts were entered, and post it all with no failure.
                if (asnIqc.QuaInspectionProcess == ProcessMode.CompletePass || asnIqc.QuaInspectionProcess == ProcessMode.AutoPass)
                {
                    asnDtl.QualifiedQty = asnIqc.InspectionQty;
                    asnDtl.UnQualifiedQty = 0;
                    asnDtl.InspectionResult = InspectionResult.Pass;
                    ResolverService.Resolve<AsnService>().UpdateAsnInspectionResult(asnDtl.Id, AsnSnInspectionResult.Pass);
                    passTranQty = (decimal)asnDtl.QualifiedQty;
                    failTranQty = 0;
                }
                else
                {
                    if (asnIqc.QualifiedQty > 0)
                    {
                        asnDtl.QualifiedQty = asnIqc.QualifiedQty;
                        asnDtl.UnQualifiedQty = 0;
                    }
                    // When both counts are positive this block runs last, so the line ends with
                    // the order's qualified count and the unqualified count.
                    if (asnIqc.UnQualifiedQty > 0)
                    {
                        asnDtl.QualifiedQty = asnIqc.QualifiedQty ?? 0;
                        asnDtl.UnQualifiedQty = asnIqc.UnQualifiedQty;
                    }

                    asnDtl.InspectionResult = asnIqc.InspectionResult;
                    // Pick mode marks only the scanned reel SNs as failed. Other modes mark every
                    // SN on the line as failed when QualifiedQty is 0, and as passed otherwise.
                    if (asnIqc.QuaInspectionProcess == ProcessMode.Pick)
                    {
                        var failRids = asnIqc.ReelIdList.Select(f => f.Sn).Distinct().ToList();
                        ResolverService.Resolve<AsnService>().UpdateAsnInspectionResultFromPick(asnDtl.Id, failRids);
                    }
                    else
                    {
                        if (asnIqc.QualifiedQty == 0)
                            ResolverService.Resolve<AsnService>().UpdateAsnInspectionResult(asnDtl.Id, AsnSnInspectionResult.Fail);
                        else
                            ResolverService.Resolve<AsnService>().UpdateAsnInspectionResult(asnDtl.Id, AsnSnInspectionResult.Pass);
                    }
                }
                //QMS质检流程
                asnDtl.QuaInspectionProcess = asnIqc.QuaInspectionProcess;
                // The destructive sample quantity is copied to the line and later fed into the
                // delivery detail update.
                asnDtl.SampleDestructQty = asnIqc.FSampleDamageQty;
                var disks = asn.AsnDiskList.Where(f => f.AsnDetailId == asnDtl.Id).ToList();
                if (!asnDtl.IsEncodingDisk)//不是码盘模式
                {
                    // On a temporary location the qualified quantity still waits for putaway. On a
                    // fixed location it counts as put away at once, and the grounding confirmation
                    // location is recorded.
                    if (asnDtl.ReceiveStorageLocation.IsTemporary)//只有暂存位才直接更新报检数量
                    {
                        // If QualifiedQty is null the subtraction gives null and the line gets 0.
                        asnDtl.UnGroundingQty = (asnDtl.QualifiedQty - asnDtl.GroundingQty) ?? 0;
                    }
                    else
                    {
                        asnDtl.GroundingQty = asnDtl.QualifiedQty ?? 0;
                        asnDtl.UnGroundingQty = 0;
                        ResolverService.Resolve<AsnService>().UpdateGroudingConfirmLoc(asnDtl.Id, asnDtl.ReceiveStorageLocationId);
                    }                    
                }
                else
                {
                    // The && binds first, so this is (pallets exist and result is Pass) or process
                    // is CompletePass. Grounded pallets with a positive quantity are added to
                    // GroundingQty, and the rest of the qualified quantity stays pending.
                    if (disks.Count>0 && asnIqc.InspectionResult==InspectionResult.Pass || asnIqc.QuaInspectionProcess == ProcessMode.CompletePass)
                    {
                        var actualGroudingQty = disks.Where(f => f.IsGrounding && (f.ReceiveQty != null && f.ReceiveQty > 0)).Sum(f=>f.ReceiveQty.Value);
                        asnDtl.GroundingQty += actualGroudingQty;
                        asnDtl.UnGroundingQty = (asnDtl.QualifiedQty ?? 0) - asnDtl.GroundingQty;
                    }
                }
                service.UpdateAsnDetailState(asnDtl);
                service.UpdateAsnState(new List<Asn>() { asn });

                // Inventory is posted with the deltas, not the totals, so a second audit only
                // moves the new quantities.
                UpdateOnhandState(asnDtl, lot, asnIqc, passTranQty, failTranQty);


                var actualQualifiedQty = asnIqc.QualifiedQty ?? 0;
                var actualUnQualifiedQty = asnIqc.UnQualifiedQty ?? 0;
                // The state is judged on the order's totals; for example, 60 qualified plus 40
                // unqualified of 100 gives QuaInspection, and 60 of 100 gives Partial.
                UpdateQuaState(actualQualifiedQty + actualUnQualifiedQty, asnIqc, asnDtl);

                if (passTranQty > 0)
                {
                    // Pallets already grounded, or with their own grounding task, are left out so
                    // no second putaway is created for them.
                    disks = disks.Where(f => !f.IsGrounding && !f.IsSelfBuildGroundingTask).ToList();
                    var tasks = CreateTask(asn, asnDtl, disks, lot, passTranQty);
                    CreateInstruct(tasks);
                }

                asnIqc.IsAudit = true;
                // Audit stamps set earlier, for example by AuditAsnIqcInspection or a QMS result,
                // are kept. Only missing ones are filled.
                asnIqc.AuditDate = asnIqc.AuditDate ?? DateTime.Now;
                asnIqc.AuditById = asnIqc.AuditById ?? AppRuntime.IdentityId;
                RepositoryFactory.Save(asnIqc);
                RepositoryFactory.Save(asnDtl);
                RepositoryFactory.Save(asn);

                //更新ASN单送货单明细的合格数
                if (asn.IsEnableDelivery && asn.AsnDeliveryDetailList.Count > 0)
                {

                    // Delivery details are matched by the line's delivery line number and receive
                    // the same pass and fail deltas.
                    var deliveryDetailIds = asn.AsnDeliveryDetailList.Where(f => f.LineNo == asnDtl.DeliveryLineNo).Select(q => q.Id).Distinct().ToList();
                    //质检后需要修改对应的ASN送货单
                    ResolverService.Resolve<AsnService>().InspUpdateAsnDeliveryDetailData(deliveryDetailIds, passTranQty, failTranQty);
                    //质检修改对应的ASN送货单，ASN送货单的Qty和ActualGroundingQty要跟对应ASN的单据取齐
                    ResolverService.Resolve<AsnService>().GroupUpdateAsnDeliveryByAsnDetailData(deliveryDetailIds, asnDtl);
                    ResolverService.Resolve<AsnService>().UpdateAsnDeliverySampleDestructQty(deliveryDetailIds,asn.Id); //更新asn送货单的破坏抽样数
                }

                ts.Complete();
            }
            // Runs after the scope has ended, so the adjustment sees the committed data.
            AsyncHelper.InvokeSafe(() => {
                    ResolverService.Resolve<IAllocate>().AsnCreateFinishInventoryAdjust(asn.Id);
            });

            // The cross step also runs outside the transaction. Its remark is saved on its own.
            InspectionCross(asn, asnDtl);
        }

        /// <summary>
        /// Sets order and line to QuaInspection when qty equals InspectionQty, or to Partial when
        /// qty lies strictly between zero and InspectionQty. A qty of zero or above InspectionQty
        /// leaves both states unchanged.
        /// </summary>
        private void UpdateQuaState(decimal qty, AsnIqcInspection asnIqc, AsnDetail asnDtl)
        {
            if (qty == asnIqc.InspectionQty)
            {
                asnIqc.QuaInspectionState = QuaInspectionState.QuaInspection;
                asnDtl.QuaInspectionState = asnIqc.QuaInspectionState;
            }
            else if (qty > 0 && qty < asnIqc.InspectionQty)
            {
                asnIqc.QuaInspectionState = QuaInspectionState.Partial;
                asnDtl.QuaInspectionState = asnIqc.QuaInspectionState;
            }
        }

        /// <summary>
        /// Reads the stored order, not the passed one, so a result cannot be recorded twice for an
        /// order already in the QuaInspection state.
        /// </summary>
        private void InspectionCheckQty(AsnIqcInspection asnIqc)
        {
            var oldAsnIqc = RF.GetById<AsnIqcInspection>(asnIqc.Id, null);
            if (oldAsnIqc.QuaInspectionState == QuaInspectionState.QuaInspection)
            {
                throw new ValidationException("IQC检验单已质检,不能再质检!".L10N());
            }

            if (asnIqc.QuaInspectionProcess == ProcessMode.Pick && asnIqc.ReelIdList != null && asnIqc.ReelIdList.Count > 0)
            {
                var itemStockData = ResolverService.Resolve<ItemExtController>().GetItemStockData(asnIqc.ItemId, null);
                if (itemStockData != null && itemStockData.IsSerialNumber.GetValueOrDefault())
                {
                    // For serial-tracked items in Pick mode the reel quantities must add up to the
                    // unqualified count; for example, reels of 30 and 20 require UnQualifiedQty
                    // 50.
                    var rst = asnIqc.ReelIdList.Sum(f => f.Qty);
                    if (rst != asnIqc.UnQualifiedQty)
                        throw new ValidationException("不合格的RID数量不等于不合格数".L10N());
                }
            }
        }

        /// <summary>
        /// Runs the ASN cross step only for a line with passed stock in the QuaInspection state.
        /// Any message returned is put in front of the line's remark and saved.
        /// </summary>
        private void InspectionCross(Asn asn, AsnDetail asnDtl)
        {
            //只有在ASN明细状态在质检判定，且合格数大于0才执行校交
            if (asnDtl.QualifiedQty > 0 && asnDtl.AsnState == AsnState.QuaInspection)
            {
                var CrossMessage = ResolverService.Resolve<CommonCollectServcie>().AsnCross(new EntityList<Asn> { asn }, new List<double>() { asnDtl.Id });
                if (CrossMessage.IsNotEmpty())
                {
                    //日志截取
                    if (asnDtl.Remark?.Length > 1500)
                        asnDtl.Remark = asnDtl.Remark.Substring(1000);
                    asnDtl.Remark = CrossMessage + asnDtl.Remark;
                    RepositoryFactory.Save(asnDtl);
                }
            }
        }

        /// <summary>
        /// Bulk state change through a direct update. Entities already loaded keep their old state.
        /// </summary>
        public virtual void UpdateAsnIqcState(List<double> asnIqcIds, QuaInspectionState state)
        {
            DB.Update<AsnIqcInspection>().Set(p => p.QuaInspectionState, state).Where(p => asnIqcIds.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// Builds a filtered, sorted and paged order query from the criteria. Empty text fields and
        /// null dates add no filter. Without explicit sort order the newest orders come first.
        /// </summary>
        public virtual EntityList<AsnIqcInspection> GetAsnIqcInspection(AsnIqcInspectionCriteria criteria)
        {

            var eqr = Query<AsnIqcInspection>();

            if (!string.IsNullOrEmpty(criteria.SourceNo))
            {
                // Text criteria match by substring through joins on the related ASN, supplier or
                // item.
                eqr.Join<Asn>((a, b) => a.AsnId == b.Id && b.No.Contains(criteria.SourceNo));
            }

            // The three supplier conditions exclude one another, so at most one supplier join is
            // added: code and name, name only, or code only.
            if (!string.IsNullOrEmpty(criteria.SupplierCode) && !string.IsNullOrEmpty(criteria.SupplierName))
            {
                eqr.Join<Supplier>((a, s) => a.SupplierId == s.Id && s.Code.Contains(criteria.SupplierCode) && s.Name.Contains(criteria.SupplierName));
            }
            if (string.IsNullOrEmpty(criteria.SupplierCode) && !string.IsNullOrEmpty(criteria.SupplierName))
            {
                eqr.Join<Supplier>((a, s) => a.SupplierId == s.Id && s.Name.Contains(criteria.SupplierName));
            }

            if (!string.IsNullOrEmpty(criteria.SupplierCode) && string.IsNullOrEmpty(criteria.SupplierName))
            {
                eqr.Join<Supplier>((a, s) => a.SupplierId == s.Id && s.Code.Contains(criteria.SupplierCode));
            }

            if (!string.IsNullOrEmpty(criteria.ItemCode) || !string.IsNullOrEmpty(criteria.ItemName))
            {
                if (!string.IsNullOrEmpty(criteria.ItemCode) && !string.IsNullOrEmpty(criteria.ItemName))
                    eqr.Join<Item>((a, i) => a.ItemId == i.Id && i.Code.Contains(criteria.ItemCode) && i.Name.Contains(criteria.ItemName));
                else if (!string.IsNullOrEmpty(criteria.ItemCode))
                    eqr.Join<Item>((a, i) => a.ItemId == i.Id && i.Code.Contains(criteria.ItemCode));
                else
                    eqr.Join<Item>((a, i) => a.ItemId == i.Id && i.Name.Contains(criteria.ItemName));
            }

            if (!string.IsNullOrEmpty(criteria.No))
            {
                eqr.Where(p => p.No.Contains(criteria.No));
            }


            if (criteria.QuaInspectionState.HasValue)
            {
                eqr.Where(p => p.QuaInspectionState == criteria.QuaInspectionState);
            }
            // Date ranges include both ends; either end can be left open.
            if (criteria.CreateDate.BeginValue != null)
            {
                eqr.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            }

            if (criteria.CreateDate.EndValue != null)
            {
                eqr.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }

            if (criteria.CreateById != null) eqr.Where(p => p.CreateBy == criteria.CreateById.Value);



            if (criteria.AuditDate.BeginValue != null)
            {
                eqr.Where(p => p.AuditDate >= criteria.AuditDate.BeginValue);
            }

            if (criteria.AuditDate.EndValue != null)
            {
                eqr.Where(p => p.AuditDate <= criteria.AuditDate.EndValue);
            }
            if (criteria.OrderInfoList.Count > 0)
            {
                eqr.OrderBy(criteria.OrderInfoList);
            }
            else
            {
                eqr.OrderByDescending(p => p.CreateDate);
            }
            // PagingInfo limits the rows returned, and view properties are eager-loaded for
            // display.
            return eqr.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Takes the first segment generated by the configured number rule. A missing configuration
        /// or rule throws instead of returning an empty number.
        /// </summary>
        public virtual string GetAsnIqcInspectionNo()
        {
            var cfg = ConfigService.GetConfig<AsnIqcNoConfigValue>(new AsnIqcNoConfig());
            if (cfg == null || cfg.AsnIqcNoRule == null)
                throw new ValidationException("未找到报检单号生成规则,请检查规则配置".L10N());
            return ResolverService.Resolve<NumberRuleController>().GenerateSegment(cfg.AsnIqcNoRule.Id).FirstOrDefault();
        }

        /// <summary>
        /// 查询IQC检验单
        /// </summary>

        public virtual EntityList<AsnIqcInspection> GetAsnIqcData(List<double> asnIqclist, EagerLoadOptions elo)
        {
            return Query<AsnIqcInspection>()
                .Where(p => asnIqclist.Contains(p.Id))
                .ToList(null, elo.LoadWithViewProperty());

        }

        /// <summary>
        /// 加载报检单 FOR PDA
        /// </summary>
        public virtual AsnIqcInspection GetAsnIqcStateData(double id)
        {
            // Same query as GetIqcInspection by id, kept as a separate entry point.
            return Query<AsnIqcInspection>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Distinct detail ids go to SplitContains with a query for each id subset it passes, and
        /// the results come back as one list.
        /// </summary>
        public virtual EntityList<AsnIqcInspection> GetAsnIqcInspections(List<double> asnDtlIds)
        {
            return asnDtlIds.Distinct().SplitContains(
                pAsnDtlIds => Query<AsnIqcInspection>().Where(p => pAsnDtlIds.Contains(p.AsnDetailId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty())
            );
        }
        /// <summary>
        /// Finds orders by source entry key, limited to ones still in the BeSubmmited state. The
        /// parameter name pAsnDtlIds holds source keys here.
        /// </summary>
        public virtual EntityList<AsnIqcInspection> GetAsnIqcInspections(List<string> SourceKeys)
        {
            return SourceKeys.Distinct().SplitContains(
                pAsnDtlIds => Query<AsnIqcInspection>().Where(p => pAsnDtlIds.Contains(p.FSrcEntryId) && p.QuaInspectionState == QuaInspectionState.BeSubmmited).ToList(null, new EagerLoadOptions().LoadWithViewProperty())
            );
        }

        /// <summary>
        /// Applies QMS results. Each entry with an inspection id and a result updates its order.
        /// Pass adds PassQty and records the result through QuaInspection. A Pick-mode non-pass
        /// only saves the order. Other non-pass results add both counts through
        /// UpdateAsnIqcPartPass and then record them.
        /// </summary>
        public virtual void UpdateAsnIqc(IqcBillEvent iqcEvent)
        {
            if (iqcEvent.IqcBillEventList != null && iqcEvent.IqcBillEventList.Count > 0)
            {
                iqcEvent.IqcBillEventList.ForEach(iqc =>
                {
                    if (iqc.InspectionId != null)
                    {

                        // The order must exist; GetIqcInspection returns null for an unknown id.
                        var asnIqc = GetIqcInspection(iqc.InspectionId.Value);
                        if (iqc.Result.HasValue)
                        {
                            asnIqc.InspectionResult = iqc.Result.Value;
                            asnIqc.InspectionById = iqc.InspectionBy;
                            asnIqc.InspectionDate = iqc.InspectionDate;
                            asnIqc.AuditById = iqc.AuditBy;
                            asnIqc.AuditDate = iqc.AuditDate;
                            if (asnIqc.InspectionResult == InspectionResult.Pass)
                            {
                                // A passing result must not report failed units; such an entry
                                // throws and stops the remaining entries.
                                if (iqc.FailQty > 0)
                                    throw new ValidationException("QMS回传结果错误：不合格数量>0,但结果又是合格");
                                if (asnIqc.QualifiedQty == null)
                                    asnIqc.QualifiedQty = 0;
                                // QMS counts add to what the order already holds; for example, 40
                                // stored plus 60 passed gives 100.
                                asnIqc.QualifiedQty = (asnIqc.QualifiedQty + iqc.PassQty);
                                if (asnIqc.UnQualifiedQty == null)
                                    asnIqc.UnQualifiedQty = 0;
                                QuaInspection(asnIqc);
                            }
                            else
                            {
                                if (iqc.ProcessMode == ProcessMode.Pick)
                                {
                                    // Pick-mode results are only stored on the order here, and
                                    // QuaInspection is not called for them.
                                    RepositoryFactory.Save(asnIqc);
                                }
                                else
                                {
                                    UpdateAsnIqcPartPass(iqc, asnIqc);
                                    QuaInspection(asnIqc);
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Adds a partial result to the order's totals. In Pick mode with a failed quantity on a
        /// non-disk line, the returned RIDs are checked against the line's SNs, added as reel rows
        /// and their SNs marked failed. Both totals are then raised by the reported counts and must
        /// not exceed InspectionQty.
        /// </summary>
        public virtual void UpdateAsnIqcPartPass(IqcEvent iqc, AsnIqcInspection asnIqc)
        {
            if (iqc.FailQty > 0 && !asnIqc.AsnDetail.IsEncodingDisk && iqc.Rid.Count > 0 && iqc.ProcessMode == ProcessMode.Pick)
            {
                //根据明细找序列号，看是否保持一致。
                EntityList<AsnSn> asnSns = ResolverService.Resolve<AsnService>().GetAsnSn(asnIqc.AsnDetailId);
                var effectDatas = asnSns.Where(p => iqc.Rid.Select(f => f.Rid).Contains(p.SN)).ToList();
                // Each returned RID must match one SN on the line; any RID not found on the line
                // makes the counts differ and throws.
                if (effectDatas.Count != iqc.Rid.Count)
                    throw new ValidationException("[部分合格]传入的RID数据没有都在收货明细[单号{0}行号{1}]对应的序列号页签中".L10nFormat(asnIqc.AsnNo, asnIqc.AsnDetailLineNo));
                decimal failcount = effectDatas.Sum(f => f.Qty);
                // The failed SN quantity must not exceed the line's actual quantity, and must
                // equal the reported FailQty; for example, SNs of 10 and 15 require FailQty 25.
                if (failcount > asnIqc.AsnDetailActualQty)
                {
                    throw new ValidationException("[部分合格]传入的RID对应汇总数量大于明细实到数量".L10N());
                }
                if (failcount != iqc.FailQty)
                {
                    throw new ValidationException("[部分合格]传入的RID对应汇总数量{0}与不合格数量{1}不一致".L10nFormat(failcount, iqc.FailQty));
                }
                // An SN already among the order's reels is refused, so one reel is not counted as
                // failed twice.
                if (asnIqc.ReelIdList.Any(f => effectDatas.Select(a => a.SN).Contains(f.Sn)))
                    throw new ValidationException("回传的RID已存在IQC报检单中".L10N());
                effectDatas.ForEach(p =>
                {
                    var rid = iqc.Rid.FirstOrDefault(t => t.Rid == p.SN);
                    asnIqc.ReelIdList.Add(
                      new AsnIqcInspectionReelId()
                      {
                          AsnIqcInspectionId = asnIqc.Id,
                          ItemId = p.ItemId,
                          PackageNo = p.PackageNo,
                          Qty = p.Qty,
                          Sn = p.SN,
                          IsBrokenInsp = rid?.IsBrokenInsp ?? false
                      }
                      );
                    p.InspectionResult = AsnSnInspectionResult.Fail;
                    RepositoryFactory.Save(p);
                });
            }
            // Null counts start at 0 so the additions below cannot yield null.
            if (asnIqc.UnQualifiedQty == null)
                asnIqc.UnQualifiedQty = 0;
            if (asnIqc.QualifiedQty == null)
                asnIqc.QualifiedQty = 0;
            asnIqc.UnQualifiedQty = (asnIqc.UnQualifiedQty + iqc.FailQty);
            asnIqc.QualifiedQty = (asnIqc.QualifiedQty + iqc.PassQty);
            // For example, 60 qualified plus 50 unqualified against 100 inspected throws. Exactly
            // 100 marks every SN not already failed as passed.
            if ((asnIqc.UnQualifiedQty + asnIqc.QualifiedQty) > asnIqc.InspectionQty)
                throw new ValidationException("合格数+不合格数超过报检数".L10N());
            if ((asnIqc.UnQualifiedQty + asnIqc.QualifiedQty) == asnIqc.InspectionQty)
            {
                //更新状态为合格
                DB.Update<AsnSn>().Set(p => p.InspectionResult, AsnSnInspectionResult.Pass).Where(p => p.AsnDetailId == asnIqc.AsnDetailId && p.InspectionResult != AsnSnInspectionResult.Fail).Execute();
            }
            asnIqc.QuaInspectionProcess = iqc.ProcessMode;

        }

        /// <summary>
        /// Resolves a scanned label into reel rows for the order. The label must belong to the
        /// order's ASN and line, and every resulting SN must be stocked and still waiting for
        /// inspection. A label with child labels yields its non-scrapped lowest-level children;
        /// otherwise the label itself is the SN.
        /// </summary>
        public virtual List<AsnIqcInspectionReelId> GetAsnIqcInspectionReel(double iqcId, string no)
        {
            List<AsnIqcInspectionReelId> rst = new List<AsnIqcInspectionReelId>();
            var packingLabelEx = ResolverService.Resolve<PackingLabelExService>().GetPackingLabel(no, false, null);
            if (packingLabelEx == null)
                throw new ValidationException("条码在标签表不存在或已作废".L10N());
            AsnIqcInspection asnIqc = RF.GetById<AsnIqcInspection>(iqcId, new EagerLoadOptions().LoadWithViewProperty());
            // Both the ASN number and the source detail id must match the order. A mismatch on
            // either throws.
            if (packingLabelEx.AsnNo != asnIqc.AsnNo || packingLabelEx.SourceId != asnIqc.AsnDetailId)
                throw new ValidationException("标签的ASN单号或行号跟当前IQC检验单的不一致".L10N());
            var infos = ResolverService.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(no);
            var sns = new List<LabelSnLocationData>();
            // A single lowest-level entry is taken to be the label itself, which is then read
            // directly from the SN state table.
            if (infos.Count == 1)
            {
                var lbds = ResolverService.Resolve<PackingLabelSnService>().GetLabelSnLocationData(no);
                if (lbds == null)
                {
                    throw new ValidationException("标签[{0}]没有下级条码而且在序列号状态表不存在!".L10nFormat(no));
                }
                if (lbds.SNState != Common.SNState.IsStocked || lbds.OnhandState != CYVIVO.Inventory.Onhands.OnhandState.IsToBeProcessed)
                    throw new ValidationException("标签[{0}]状态不是入库或不是未质检".L10nFormat(no));
                sns.Add(lbds);
            }
            else
            {
                var snNos = infos.Where(p => p.IsScrapped == false).Select(p => p.No).ToList();
                var packingLabelSns = ResolverService.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(snNos, null);
                if (packingLabelSns == null || packingLabelSns.Count == 0)
                    throw new ValidationException("ReelID:[{0}]在序列号状态表不存在".L10nFormat(no));
                // One unusable child SN rejects the whole label.
                if (packingLabelSns.Any(p => p.SNState != Common.SNState.IsStocked || p.OnhandState != CYVIVO.Inventory.Onhands.OnhandState.IsToBeProcessed))
                {
                    throw new ValidationException("标签[{0}]最下级条码状态不是入库或不是未质检".L10nFormat(no));
                }

                sns = packingLabelSns;
            }
            var itemIds = sns.Select(p => p.ItemId).Distinct().ToList();
            var itemDic = ResolverService.Resolve<ItemController>().GetItemBaseDataDic(itemIds);
            sns.ForEach(sn =>
            {
                // The item code comes from the item lookup; an item missing from it leaves item
                // null.
                itemDic.TryGetValue(sn.ItemId, out var item);
                AsnIqcInspectionReelId reid = new AsnIqcInspectionReelId()
                {
                    AsnIqcInspectionId = iqcId,
                    ItemCode = item.Code,
                    Sn = sn.Sn,
                    ItemId = sn.ItemId,
                    Qty = sn.Qty
                };
                rst.Add(reid);
            });
            return rst;
        }
        /// <summary>
        /// True when the order already has a reel row with this SN, so callers can refuse a
        /// duplicate scan.
        /// </summary>
        public virtual bool IqcCheckIsExistReelId(double iqcId, string no)
        {
            return Query<AsnIqcInspectionReelId>().Where(p => p.AsnIqcInspectionId == iqcId && p.Sn == no).Count() > 0;
        }
    }
}
