/*
 * Applies IQC recheck results to inventory inspection details and creates IQC recheck orders.
 * QuaInspection checks the recheck and loads the details that carry its number. It then makes a
 * new lot code, works out the onhand state and reads the item's recheck program. SetInvInspDtlData
 * stamps each detail and fills a shared list of detail ids whose SNs need updating. Inside one
 * "WMS" transaction scope, the new lot is copied from the old one, SNs and labels are updated,
 * everything is saved and two inventory transactions are posted. InvCreateIqcCheck builds a
 * prepared recheck and, when the QMS config flag is on, also publishes an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.Recheck.Common.ItemRecheck;
using CYVIVO.WMS.INV.Inspection.Configs;

namespace CYVIVO.WMS.INV.Inspection
{
    public partial class InspectionController
    {
        /// <summary>
        /// Changes every detail in place and appends to needUpSnIds, which QuaInspection later uses
        /// to find the SNs. When isBatch is true its branch runs after the reexamination branch, so
        /// it decides the final NewLotAtt02.
        /// </summary>
        private void SetInvInspDtlData(IqcRecheck iqcCheck, EntityList<InventoryInspectionDetail> invInspDtls,
            EntityList<ItemRecheckProgramDetail> detailList,
            string newlotCode, OnhandState onhanState, bool isBatch, List<double> needUpSnIds)
        {
            invInspDtls.ForEach(invInspDtl =>
            {
                // Always 1, so a detail with no earlier recheck count starts at recheck number 1.
                int count =  1;
                //更新明细的检验状态和与复检时生成的批次
                invInspDtl.InventoryLineState = InventoryLineState.Finished;
                invInspDtl.NewLotCode = newlotCode;
                invInspDtl.OnhandState = onhanState;
                invInspDtl.InspectionResult = iqcCheck.InspectionResult;
                // Only one of QualifiedQty or UnQualifiedQty is set; the other keeps whatever
                // value it already had.
                if (invInspDtl.InspectionResult == InspectionResult.Passed)
                {
                    invInspDtl.QualifiedQty = invInspDtl.Qty;
                }
                else
                {
                    invInspDtl.UnQualifiedQty = invInspDtl.Qty;
                    // The process mode is recorded only on failed results.
                    invInspDtl.ProcessMode = iqcCheck.QuaInspectionProcess; //质检处理
                }
                if (iqcCheck.InspectionType == InspectionType.Reexamination)
                {
                    if (invInspDtl.OldLotAtt05 > 0)
                    {
                        // The recheck counter goes up by one, e.g. OldLotAtt05 = 2 gives
                        // NewLotAtt05 = 3, and that 3 then picks the program detail whose Sort is
                        // 3.
                        invInspDtl.NewLotAtt05 = invInspDtl.OldLotAtt05 + 1;
                    }
                    else
                    {
                        invInspDtl.NewLotAtt05 = (decimal)count;
                    }
                    double ext = 0;
                    if (detailList.Count > 0)
                    {
                        // NewLotAtt05 was set just above, so .Value has a value; the cast to int
                        // drops any fraction.
                        ItemRecheckProgramDetail iDetail=detailList.FirstOrDefault(p => p.Sort == (int)invInspDtl.NewLotAtt05.Value);
                        if (iDetail != null)
                        {
                            // If no program detail matches the recheck count, ext stays 0.
                            ext = iDetail.LimitDays;
                        }
                    }
                    // The time of the audit date is dropped and LimitDays are added; with ext = 0
                    // the new expiry is the audit day itself. This throws if AuditDate has no
                    // value.
                    invInspDtl.NewLotAtt02 =iqcCheck.AuditDate.Value.Date.AddDays(ext);
                    needUpSnIds.Add(invInspDtl.Id);
                }
                if (isBatch)
                {
                    // A batch recheck keeps the old expiry date and only advances the recheck
                    // counter.
                    invInspDtl.NewLotAtt02 = invInspDtl.OldLotAtt02;
                    if (invInspDtl.OldLotAtt05 > 0)
                    {
                        invInspDtl.NewLotAtt05 = invInspDtl.OldLotAtt05 + 1;
                    }
                    else
                    {
                        invInspDtl.NewLotAtt05 = (decimal)count;
                    }
                    needUpSnIds.Add(invInspDtl.Id);
                }
            });
        }

        /// <summary>
        /// IQC复检
        /// </summary>
        /// <param name="iqcCheck">iqc复检</param>  
        public virtual void QuaInspection(IqcRecheck iqcCheck)
        {
            // Without a recheck there is nothing to process, so this is rejected first.
            if (iqcCheck == null)
            {
                throw new ValidationException("IQC复检单不能为空".L10N());
            }
            // The Executed state is set in memory here, but it is only saved at the end of the
            // transaction.
            iqcCheck.QuaInspectionState = QuaInspectionState.Executed;
            // For any other inspection type nothing below runs, so nothing is saved.
            if (iqcCheck.InspectionType == InspectionType.Reexamination ||
                iqcCheck.InspectionType == InspectionType.BatchReexamination)
            {
                // Details are matched on their IqcRecheckNo field against the recheck's number.
                EntityList<InventoryInspectionDetail> invInspDtls = GetInventoryInspectionDetails(iqcCheck.No);

                if (invInspDtls.Count == 0)
                {
                    throw new ValidationException("对应库存报检明细不存在!".L10N());
                }
                // The old lot is loaded outside the transaction; CreateNewLot copies its fields,
                // so it must exist.
                Lot oldLot = RF.GetById<Lot>(iqcCheck.LotId, null);
                //生成检验批
                string newLotCode = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetBatchProgramCode(iqcCheck.ItemId, string.Empty,
                          iqcCheck.Item.Code, string.Empty);
                //判断是否存在
                Lot isLot = AppRuntime.Service.Resolve<LotController>().GetLot(newLotCode);
                // A code that already exists would mean two lots share a number, so processing
                // stops before anything is written.
                if (isLot != null)
                {
                    throw new ValidationException("新生成的批次号[{0}]已经存在，请检查物料的批次方案生成规则".L10nFormat(newLotCode));
                }
                // The state stays Usable for passed results and for rejected results with any
                // process mode other than Quarantine or WaitingForButchery.
                OnhandState onhanState = OnhandState.Usable;
                if (!iqcCheck.InspectionResult.HasValue)
                {
                    throw new ValidationException("IQC复检单检验结果不能为空!".L10N());
                }
                if (iqcCheck.InspectionResult == InspectionResult.Rejected)
                {
                    // A rejected result needs a process mode, because the onhand state and each
                    // detail's ProcessMode depend on it.
                    if (!iqcCheck.QuaInspectionProcess.HasValue)
                    {
                        throw new ValidationException("IQC复检单质检处理不能为空!".L10N());
                    }
                    if (iqcCheck.QuaInspectionProcess == ProcessMode.Quarantine ||
                                                iqcCheck.QuaInspectionProcess == ProcessMode.WaitingForButchery)
                    {
                        onhanState = OnhandState.NotAvailable;
                    }
                }
                //获取物料的复检方案
                EntityList<ItemRecheckProgramDetail> detailList = new EntityList<ItemRecheckProgramDetail>();   
                bool isSns = false;
                var stockData=AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(iqcCheck.ItemId);
                if (stockData != null)
                {
                    // Only plain reexamination needs the recheck program; a batch reexamination
                    // goes on with an empty detailList.
                    if (iqcCheck.InspectionType == InspectionType.Reexamination)
                    {
                        if (stockData.ItemRecheckProgram == null)
                        {
                            throw new ValidationException("没找到物料对应的复检方案!".L10N());
                        }
                        detailList = stockData.ItemRecheckProgram.ItemRecheckProgramDetailList; 
                    }
                    // Items flagged IsBatch take the batch path: the expiry is kept and label lot
                    // data is rewritten.
                    if (stockData != null && stockData.IsBatch.HasValue && stockData.IsBatch.Value)
                    {
                        isSns = true;
                    }
                }
          
                // SetInvInspDtlData fills this list, and it is later used to fetch the inspection
                // SNs.
                List<double> needUpSnIds = new List<double>();
                SetInvInspDtlData(iqcCheck, invInspDtls, detailList, newLotCode, onhanState,isSns, needUpSnIds);
               
                // Every write below shares this scope; an exception before Complete leaves the
                // scope uncompleted, so its work is not committed.
                using (var ts = DbAccesserFactory.TransactionScope("WMS"))
                {
                    Lot newLot = CreateNewLot(oldLot, newLotCode);
                    // The first detail's new expiry and recheck counter are used for the whole new
                    // lot.
                    var iItem=invInspDtls.FirstOrDefault();
                    // For batch reexamination on items without the IsBatch flag, the new lot keeps
                    // the old lot's attribute values.
                    if (iqcCheck.InspectionType == InspectionType.Reexamination ||isSns)
                    {
                        newLot.LotAtt02 = iItem.NewLotAtt02;
                        newLot.LotAtt05 = iItem.NewLotAtt05;
                        EntityList<InventoryInspectionSn> sns = GetInventoryInspectionSnByDetailIds(needUpSnIds);
                        if (sns.Count > 0)
                        {
                            // Batch items have the new lot data pushed up the whole label
                            // hierarchy; otherwise only the SN state is set to WH.
                            if (isSns)//批复检更新Sn的Lot信息
                            {
                                UpdateSnLotInfo(sns.Select(p => p.SN).ToList(), newLot);
                            }
                            else
                            {
                                //无批次整批复检时没有指定收货库位，所以不更新数量
                                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(sns.Select(p => p.SN).ToList(),
                                    SNState.WH, default(OnhandState?));
                            }
                            // Every affected SN gets the onhand state worked out above, whichever
                            // path was taken.
                            AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(
                                 sns.Select(p => p.SN).ToList(), string.Empty, string.Empty, string.Empty, onhanState, default(SNState?));
                            // Assignments are looked up through the highest-level labels above the
                            // SNs and deleted under the Reexamination transaction type.
                            List<LabelBaseData> lbs=AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(sns.Select(p=>p.SN).Distinct().ToList());
                            var nos = lbs.Select(s => s.No).Distinct().ToList();
                            if (nos.Any())
                            {
                              var assigns=  AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(nos);
                              AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(assigns.ToList(), TransType.Reexamination);
                            }
                        }
                    }
                    // The new lot is saved before the inventory transactions that reference it.
                    RepositoryFactory.Save(newLot);
                    //更新库存报检表的状态
                    InventoryInspection inventoryInspection = iItem.InventoryInspection;
                    // The details are saved before the header state is recomputed and saved.
                    RepositoryFactory.Save(invInspDtls);
                    InventoryInspectionUpdateState(inventoryInspection);
                    RepositoryFactory.Save(inventoryInspection);
                    RepositoryFactory.Save(iqcCheck);
                    //复检收货入库
                    List<InvCollectData> datas = new List<InvCollectData>();
                    SetInvTransaction(inventoryInspection, invInspDtls, datas, TransactionType.Reexamination, 2);
                    SetInvTransaction(inventoryInspection, invInspDtls, datas, TransactionType.Reexamination, 3, newLot);
                    AppRuntime.Service.Resolve<InvTransactionController>().InvTransaction(datas);

                    // Committing here makes the lot, details, header, recheck, label changes and
                    // stock movements permanent together.
                    ts.Complete();
                }
            }
        }

     
        /// <summary>
        /// Copies the code, storer, quantity, item, all twelve lot attributes and the ASN, supplier
        /// and ext-prop links; no Id is copied, so the result is a new entity. QuaInspection may
        /// then overwrite LotAtt02 and LotAtt05.
        /// </summary>
        private Lot CreateNewLot(Lot lot, string code)
        {
            Lot newLot = new Lot();
            newLot.Code = code;
            newLot.StorerCode = lot.StorerCode;
            newLot.Qty = lot.Qty;
            newLot.ItemId = lot.ItemId;
            newLot.LotAtt01 = lot.LotAtt01;
            newLot.LotAtt02 = lot.LotAtt02;
            newLot.LotAtt03 = lot.LotAtt03;
            newLot.LotAtt04 = lot.LotAtt04;
            newLot.LotAtt05 = lot.LotAtt05;
            newLot.LotAtt06 = lot.LotAtt06;
            newLot.LotAtt07 = lot.LotAtt07;
            newLot.LotAtt08 = lot.LotAtt08;
            newLot.LotAtt09 = lot.LotAtt09;
            newLot.LotAtt10 = lot.LotAtt10;
            newLot.LotAtt11 = lot.LotAtt11;
            newLot.LotAtt12 = lot.LotAtt12;
            newLot.AsnDetailId = lot.AsnDetailId;
            newLot.AsnNo = lot.AsnNo;
            newLot.SeqNo = lot.SeqNo;
            newLot.ItemExtProp = lot.ItemExtProp;
            newLot.SupplierId=lot.SupplierId;
            return newLot;
        }
        /// <summary>
        /// Walks upward from the given SNs through the packing hierarchy and then rewrites lot data
        /// on every label it found. For example, an SN in a carton on a pallet takes three rounds:
        /// SN to carton, carton to pallet, then the pallet has no PackageNo and the loop stops.
        /// Label numbers are collected as they are found; a package shared by several children can
        /// be collected more than once. The passed list is cleared and reused as the queue.
        /// </summary>
        private void UpdateSnLotInfo(List<string> sns,Lot lot)
        {
            List<string> isUpdated = new List<string>();
            while (sns.Count>0)
            {
                // Each round fetches the labels for the current numbers and then empties the list,
                // so only parent package numbers are left for the next round.
                List<LabelBaseData> lbs = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(sns, false);
                sns.Clear();
                lbs.ForEach(p =>
                {
                    isUpdated.Add(p.No);
                    if (p.PackageNo.IsNotEmpty())
                    {
                        sns.Add(p.PackageNo);
                    }
                });
            }
            AppRuntime.Service.Resolve<PackingLabelExService>().UpdatePackingLabels(isUpdated, e =>
            {
                // Maps each lot attribute onto its label field: LotAtt01 to ProductionDate,
                // LotAtt02 to InvalidDate, LotAtt03 to CollectTime and LotAtt04 to ProductBatch;
                // the rest map by the same name.
                e.Set<string>(p => p.Lot, lot.Code);
                e.Set<DateTime?>(p => p.ProductionDate, lot.LotAtt01);
                e.Set<DateTime?>(p => p.InvalidDate, lot.LotAtt02);
                e.Set<DateTime?>(p => p.CollectTime, lot.LotAtt03);
                e.Set<string>(p => p.ProductBatch, lot.LotAtt04);
                e.Set<decimal?>(p => p.LotAtt05, lot.LotAtt05);
                e.Set<string>(p => p.LotAtt06, lot.LotAtt06);
                e.Set<string>(p => p.LotAtt07, lot.LotAtt07);
                e.Set<string>(p => p.LotAtt08, lot.LotAtt08);
                e.Set<string>(p => p.LotAtt09, lot.LotAtt09);
                e.Set<string>(p => p.LotAtt10, lot.LotAtt10);
                e.Set<string>(p => p.LotAtt11, lot.LotAtt11);
                e.Set<DateTime?>(p => p.LotAtt12, lot.LotAtt12);
            }, OperateType.SetLot);
            // Every collected label, packages included, is set to WH; the onhand state is left
            // unchanged here.
            AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(isUpdated, SNState.WH, default(OnhandState?));
 
        }
        public virtual EntityList<IqcRecheck> GetIqcRechecks(double inventoryInspectionId)
        {
            return this.Query<IqcRecheck>().Where(p => p.InventoryInspectionId == inventoryInspectionId).ToList();
        }
        public virtual EntityList<IqcRecheck> GetIqcRechecks(List<double> ids)
        {
            return this.Query<IqcRecheck>().Where(p => ids.Contains(p.Id)).ToList();
        }
        public virtual bool GetIqcQmsRule()
        {
            var config = ConfigService.GetConfig<IqcRecheckQmsConfigValue>(new IqcRecheckQmsConfig(), typeof(InventoryInspection));
            if (config != null)
            {
                return config.IqcQmsRule;
            }
            // With no config, the QMS route is treated as switched off.
            return false;
        }
        //创建IQC复检单
        public virtual string InvCreateIqcCheck(InventoryInspection inventoryInspection, double lotId,
            string lineNo, decimal qty, double itemId, string itemExtProp, string lotCode,
            double? supplierId, List<InventoryInspectionSn> sns)
        {
            IqcRecheck iqcRecheck = new IqcRecheck();
            // The Id is generated before saving so the QMS event below can carry it.
            iqcRecheck.GenerateId();
            // The recheck number comes from GetIqcRecheckCode before anything is saved.
            iqcRecheck.No = GetIqcRecheckCode();
            iqcRecheck.InventoryInspectionId = inventoryInspection.Id;
            iqcRecheck.LotId = lotId;
            iqcRecheck.LineNo = lineNo;
            iqcRecheck.InspectionQty = qty;
            // The recheck copies the header's inspection type, which later decides whether
            // QuaInspection acts on it at all.
            iqcRecheck.InspectionType = inventoryInspection.InspectionType;
            iqcRecheck.QuaInspectionState = QuaInspectionState.Prepared;
            iqcRecheck.SupplierId = supplierId;
            if (inventoryInspection.PriorityType == PriorityType.Urgency)
            {
                iqcRecheck.IsUrgent = true;
            }
            else
            {
                iqcRecheck.IsUrgent = false;
            }
            //物料信息
            iqcRecheck.ItemId = itemId;
            iqcRecheck.ItemExtProp = itemExtProp;
            // The result starts empty; QuaInspection refuses to process the recheck until a result
            // is filled in.
            iqcRecheck.InspectionResult = null;
            //创建复检单
            if (GetIqcQmsRule())
            {
                //检查QMS上SN信息
                CheckIqcQmsSn(inventoryInspection);
                IqcRecheckBillEvent bill = new IqcRecheckBillEvent();
                bill.InspectionNo = inventoryInspection.No;
                bill.InspectionId = inventoryInspection.Id;
                bill.LineNo = lineNo;
                bill.IqcRecheckId = iqcRecheck.Id;
                bill.IqcRecheckNo = iqcRecheck.No;
                bill.ItemId = iqcRecheck.ItemId;
                bill.Qty = qty;
                bill.Lot = lotCode;
                bill.IsUrgent = iqcRecheck.IsUrgent;
                bill.ReedIds = new List<ReedData>();
                sns.ForEach(f =>
                {
                    // Each inspection SN becomes one ReedData entry holding its SN and quantity.
                    bill.ReedIds.Add(new ReedData { Qty = f.Qty, ReedId = f.SN });
                });
                bill.SupplierId = iqcRecheck.SupplierId;
                bill.WarehouseId = inventoryInspection.WarehouseId;
                AppRuntime.EventBus.Publish<IqcRecheckBillEvent>(bill);
                // Marks the recheck as sent to QMS; this flag is saved together with the rest just
                // below.
                iqcRecheck.IsToQms = true;
            }
            RepositoryFactory.Save(iqcRecheck);
            return iqcRecheck.No;
        }
        /// <summary>
        /// This is an empty virtual hook; as written, the SN check before publishing does nothing.
        /// </summary>
        public virtual void CheckIqcQmsSn(InventoryInspection inventoryInspection)
        {
        }
        /// <summary>
        /// 获取质检单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetInventoryInspectionCode()
        {
            // The inspection number is made from the configured number rule; a missing config or
            // missing rule stops processing with a validation error.
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(InventoryInspection));
            if (config == null || config.BacodeRule == null)
            {
                throw new ValidationException("未找到库存报检编码生成规则,请检查规则配置".L10N());
            }
            // One number is requested and the first one returned is used.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1)
                    .FirstOrDefault();
        }
        public virtual EntityList<InventoryInspectionDetail> GetInventoryInspectionDetails(string inspectionNo)
        {
            // The parameter is compared with IqcRecheckNo, so a recheck number has to be passed
            // here.
            return this.Query<InventoryInspectionDetail>().Where(p => p.IqcRecheckNo == inspectionNo).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual EntityList<InventoryInspectionDetail> GetInventoryInspectionDetails(double inspectionId)
        {
            return this.Query<InventoryInspectionDetail>().Where(p => p.InventoryInspectionId == inspectionId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
        public virtual InventoryInspectionDetail GetInventoryInspectionDetails(double parId, string lineNo)
        {
            // Returns the single line with this number under the given header, or null if there is
            // none.
            return this.Query<InventoryInspectionDetail>().Where(p => p.LineNo == lineNo && p.InventoryInspectionId == parId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
