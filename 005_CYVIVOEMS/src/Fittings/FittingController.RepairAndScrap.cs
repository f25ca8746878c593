/*
 * Handles fitting repair bills and fitting scrap bills. Detail and record queries read a page of
 * child rows for a bill. Bill numbers come from a number rule configured for the bill type. Saves
 * write a header and its children inside one EMS transaction. Scrap verification checks each
 * detail against the fitting list, moves the fittings to Scrapped and logs an action record for
 * each one. Scrap detail rows, and a per-serial summary, are built from a fitting's change records
 * and repair records.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.EMS.Fittings.Configs;
using CYVIVO.EMS.Fittings.Manages;
using CYVIVO.EMS.Fittings.Scraps;
using CYVIVO.EMS.Fittings.Repairs;
using CYVIVO.EMS.Fittings.Scraps.ViewModels;
using CYVIVO.EMS.Repairs;
using CYVIVO.EMS.Configs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.EMS.Fittings
{
    public partial class FittingController : DomainController
    {
        /// <summary>
        /// Reads one page of a repair bill's detail rows, filtered by bill Id and sorted by the
        /// caller's order list, with view properties eager loaded.
        /// </summary>
        public virtual EntityList<FittingRepairDetail> GetFittingRepairDetailByRK(double fittingRepairId, IList<OrderInfo> orderInfo, PagingInfo pagingInfo)
        {
            return this.Query<FittingRepairDetail>().Where(w => w.FittingRepairId == fittingRepairId).OrderBy(orderInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Builds on GetFittingRepairDetailByRK and sets IsSerialNumber on each row from the repair
        /// controller's item lookup.
        /// </summary>
        public virtual EntityList<FittingRepairDetail> GetFittingRepairDetails(double fittingRepairId, IList<OrderInfo> orderInfo, PagingInfo pagingInfo)
        {
            EntityList<FittingRepairDetail> details = GetFittingRepairDetailByRK(fittingRepairId, orderInfo, pagingInfo);
            // Item Ids are de-duplicated so each item is asked about once; rows for items 7, 7 and
            // 9 ask only about 7 and 9.
            var itemIds = details.Select(p => p.ItemId).Distinct().ToList();
            var dicItemSns = AppRuntime.Service.Resolve<RepairController>().GetItemSerialNumbers(itemIds);
            details.ForEach(p =>
            {
                // Rows without a loaded Item keep their IsSerialNumber. For the others, a null
                // dictionary, a missing key or a null flag all give false.
                if (p.Item != null)
                {
                    bool? sn = false;
                    if (dicItemSns != null && dicItemSns.TryGetValue(p.ItemId, out sn))
                    {
                        if (sn.HasValue)
                            p.IsSerialNumber = sn.Value;
                        else
                            p.IsSerialNumber = false;
                    }
                    else
                        p.IsSerialNumber = false;
                }
            });

            // The IsSerialNumber assignments alter the entities, so the list is marked saved and
            // those display-only values are not treated as pending edits.
            details.MarkSaved();

            return details;
        }

        /// <summary>
        /// Same paged, eager-loaded query as the repair details, but for the bill's repair record
        /// rows.
        /// </summary>
        public virtual EntityList<FittingRepairSeq> GetKnifeRepairSeqByRK(double fittingRepairId, IList<OrderInfo> orderInfo, PagingInfo pagingInfo)
        {
            return this.Query<FittingRepairSeq>().Where(w => w.FittingRepairId == fittingRepairId).OrderBy(orderInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #region 获取单据号
        /// <summary>
        /// 获取配件返修单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetFittingRepairNo()
        {
            // The rule is found through a config keyed by the repair bill type. A missing config,
            // or one without a rule, stops with a validation error instead of issuing a number.
            var fittingRepairNoConfig = ConfigService.GetConfig(new FittingRepairNoConfig(), typeof(FittingRepair));
            if (fittingRepairNoConfig == null || fittingRepairNoConfig.NumberRule == null)
                throw new ValidationException("未找到配件返修单单据号生成规则,请检查规则配置".L10N());
            // Asks the rule for a segment of one number and returns it, or null if the segment
            // comes back empty.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(fittingRepairNoConfig.NumberRule.Id, 1).FirstOrDefault();
        }
        #endregion
        #region 保存及修改
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="fittingRepair">配件返修单</param>
        /// <param name="details">明细</param>
        /// <param name="seqs">返修记录</param>
        /// <returns></returns>
        public virtual double SaveFittingRepair(FittingRepair fittingRepair, EntityList<FittingRepairDetail> details, EntityList<FittingRepairSeq> seqs)
        {
            // Both child lists are cleared and refilled from the arguments, so the saved bill
            // holds exactly the supplied details and records; neither argument may be null.
            fittingRepair.DetailList.Clear();
            fittingRepair.SeqList.Clear();

            using (var scope = DbAccesserFactory.TransactionScope("EMS"))
            {
                foreach (var detail in details)
                {
                    fittingRepair.DetailList.Add(detail);
                }
                foreach (var seq in seqs)
                {
                    fittingRepair.SeqList.Add(seq);
                }
                // The parent is saved with its lists inside the transaction. If Save throws,
                // Complete is never reached and nothing is committed.
                RepositoryFactory.Save(fittingRepair);

                scope.Complete();
            }
            // The Id is read after the save, so a new bill returns its assigned Id.
            return fittingRepair.Id;
        }
        #endregion

        #region 审核
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="fittingRepair">配件返修单</param>
        /// <param name="fittingLists">配件清单</param>
        public virtual void VerifyKnifeRepair(FittingRepair fittingRepair, EntityList<FittingManage> fittingLists)
        {
            // The bill and the fitting list are saved in one transaction, so the fitting changes
            // and the bill commit together or not at all.
            using (var scope = DbAccesserFactory.TransactionScope("EMS"))
            {
                RepositoryFactory.Save(fittingRepair);
                RepositoryFactory.Save(fittingLists);

                scope.Complete();
            }
        }
        #endregion
        #region 获取返修记录
        /// <summary>
        /// 获取返修记录
        /// </summary>
        /// <param name="fittingNo">序列号</param>
        /// <returns></returns>
        public virtual EntityList<FittingRepairSeq> GetFittingRepairSeqsByFittingNo(string fittingNo, DeliveryState? state)
        {

            var repairSeqs = this.Query<FittingRepairSeq>();

            if (state.HasValue)
                repairSeqs.Where(p => p.DeliveryState == state);
            repairSeqs.Where(p => p.FittingManage.FittingNo == fittingNo);
            // Records are read without paging, with view properties eager loaded.
            var list = repairSeqs.ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            return list;
        }
        #endregion
        #region 报废
        #region 查询及保存
        /// <summary>
        /// 获取明细
        /// </summary>
        /// <param name="fittingScrapId"></param>
        /// <param name="orderInfo"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<FittingScrapDetail> GetFittingScrapDetailByRK(double fittingScrapId, IList<OrderInfo> orderInfo, PagingInfo pagingInfo)
        {
            // Paged, ordered query of a scrap bill's detail rows, with view properties eager
            // loaded.
            return this.Query<FittingScrapDetail>().Where(w => w.FittingScrapId == fittingScrapId)
                .OrderBy(orderInfo)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        #region 获取单据号
        /// <summary>
        /// 获取配件报废单据号
        /// </summary>
        /// <returns></returns>
        public virtual string GetFittingScrapNo()
        {
            // Same lookup as the repair number, using the scrap bill's config and message.
            var fittingScrapNoConfig = ConfigService.GetConfig(new FittingScrapNoConfig(), typeof(FittingScrap));
            if (fittingScrapNoConfig == null || fittingScrapNoConfig.NumberRule == null)
                throw new ValidationException("未找到配件报废单据号生成规则,请检查规则配置".L10N());
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(fittingScrapNoConfig.NumberRule.Id, 1).FirstOrDefault();
        }
        #endregion

        #region 保存配件报废记录
        /// <summary>
        /// 保存配件报废记录
        /// </summary>
        /// <param name="fittingMain">配件报废单对象</param>
        /// <param name="details">配件报废单明细</param>
        /// <param name="flows">报废审批流程</param>
        /// <returns></returns>
        public virtual double SaveFittingScrapData(FittingScrap fittingMain, EntityList<FittingScrapDetail> details, EntityList<FittingScrapFlow> flows)
        {
            fittingMain.FittingScrapDetailList.Clear();
            // Clearing a loaded list marks the stored details deleted; saving the parent would then
            // delete them, so the detail rows are left to the save below.
            fittingMain.FittingScrapDetailList.MarkSaved();
            fittingMain.FittingScrapFlowList.Clear();
            // If a positive Id already exists in storage, the bill is forced to Modified so Save
            // updates rather than inserts. An Id with no stored row keeps its current status.
            if (fittingMain.Id > 0)
            {
                var exists = RF.GetById<FittingScrap>(fittingMain.Id);
                if (exists != null)
                    fittingMain.PersistenceStatus = PersistenceStatus.Modified;
            }

            // An empty detail list is rejected before any transaction is opened.
            if (details.Count == 0)
                throw new ValidationException("请添加配件明细！".L10N());

            using (var tx = DbAccesserFactory.TransactionScope("EMS"))
            {
                var exitDetails = new EntityList<FittingScrapDetail>();
                // Rows with a positive Id are treated as already stored; Id 0 marks a new row.
                var exitsIds = details.Where(p => p.Id > 0).Select(p => p.Id).Distinct();
                if (fittingMain.Id > 0)
                {
                    // For an existing bill, each stored detail is matched by Id. A match is
                    // replaced by the incoming row marked Modified; no match is marked Deleted.
                    // Stored 11 and 12 with incoming 11 and one new row gives 11 updated, 12
                    // deleted and one insert. Incoming positive Ids not stored under this bill are
                    // not saved.
                    var storedDetails = GetScrapDetailList(p => p.FittingScrapId == fittingMain.Id);
                    storedDetails.ForEach(p =>
                    {
                        if (exitsIds.Contains(p.Id))
                        {
                            var incoming = details.First(d => d.Id == p.Id);
                            incoming.PersistenceStatus = PersistenceStatus.Modified;
                            exitDetails.Add(incoming);
                        }
                        else
                        {
                            p.PersistenceStatus = PersistenceStatus.Deleted;
                            exitDetails.Add(p);
                        }
                    });
                }

                var freshDetails = details.Where(p => p.Id == 0).ToList();
                if (freshDetails.Count > 0)
                {
                    // New rows take the parent's Id once the parent has been saved below, so a
                    // new parent's assigned Id is used.
                    exitDetails.AddRange(freshDetails);
                }

                RepositoryFactory.Save(fittingMain);
                freshDetails.ForEach(p => p.FittingScrapId = fittingMain.Id);
                // A single save writes the updates, deletes and inserts, all inside the same
                // transaction as the parent.
                RepositoryFactory.Save(exitDetails);

                tx.Complete();
            }
            return fittingMain.Id;
        }

        #endregion
        #endregion

        #region 审核
        /// <summary>
        /// 审核配件报废
        /// </summary>
        /// <param name="id"></param>
        public virtual void VerifyFittingScrap(double id)
        {
            // Verification loads the bill and all its details, then checks and changes every
            // matching fitting in memory before anything is saved.
            var scrapMain = RF.GetById<FittingScrap>(id);//获取配件报废单
            var fittingLists = new EntityList<FittingManage>();//存储配件清单
            var details = RF.GetAll<FittingScrapDetail>().Where(w => w.FittingScrapId == scrapMain.Id).ToList();//获取报废单所有明细
            details.ForEach(detail =>
            {
                // Each detail must match a fitting by both serial number and item. Only fittings
                // waiting for scrap or dismantled qualify, and the first failing detail throws
                // before any save.
                var fittingList = RF.GetAll<FittingManage>().FirstOrDefault(w => w.FittingNo == detail.FittingSerialNo && w.ItemId == detail.ItemId);//根据序列号获取配件
                if (fittingList == null)
                    throw new ValidationException("序列号：{0}不存在配件清单".FormatArgs(detail.FittingSerialNo).L10N());
                if (fittingList.FittingState != FittingState.WaitScrap && fittingList.FittingState != FittingState.Dismantled)
                    throw new ValidationException("序列号：{0}配件清单的状态不符合报废要求".FormatArgs(detail.FittingSerialNo).L10N());
                fittingList.FittingState = FittingState.Scrapped;
                fittingLists.Add(fittingList);
            });
            // The bill is finished only after every detail has passed, and it is then saved
            // together with the scrapped fittings.
            scrapMain.BillState = BillState.Finished;
            SaveFittingRecord(scrapMain, fittingLists);
        }

        /// <summary>
        /// In one transaction, saves the bill, writes one "报废" action record per fitting with the
        /// current local time, then saves the fittings.
        /// </summary>
        private void SaveFittingRecord(FittingScrap scrapMain, EntityList<FittingManage> knifeLists)
        {
            using (var tx = DbAccesserFactory.TransactionScope("EMS"))
            {
                EntityList<FittingRecord> knifeActionLogList = new EntityList<FittingRecord>();

                RepositoryFactory.Save(scrapMain);
                knifeLists.ForEach(p =>
                {
                    FittingRecord knifeActionRecord = new FittingRecord
                    {
                        FittingManageId = p.Id,
                        ActionStep = "报废",
                        ActionTime = System.DateTime.Now
                    };
                    // Each record gets its Id up front so the whole list can be saved in one call.
                    knifeActionRecord.GenerateId();
                    knifeActionLogList.Add(knifeActionRecord);
                });

                RepositoryFactory.Save(knifeActionLogList);
                RepositoryFactory.Save(knifeLists);
                tx.Complete();
            }
        }
        #endregion

        #region 获取列表

        /// <summary>
        /// 根据条件获取配件报废单据明细列表
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public virtual EntityList<FittingScrapDetail> GetScrapDetailList(Expression<Func<FittingScrapDetail, bool>> exp)
        {
            // A null condition returns all scrap detail rows.
            var query = this.Query<FittingScrapDetail>();
            if (exp != null)
                query.Where(exp);
            return query.ToList();
        }
        #endregion

        #region 添加明细



        #region 保存配件报废单明细信息
        /// <summary>
        /// 保存配件报废单明细信息
        /// </summary>
        /// <param name="fittingScrapDetails">配件报废单明细</param>
        public virtual void SaveScrapDetails(List<FittingScrapDetail> fittingScrapDetails)
        {
            // Creates new detail rows copied from the inputs. Change and repair history is fetched
            // once for all serials and grouped by serial number, so each row is a dictionary
            // lookup.
            EntityList<FittingScrapDetail> details = new EntityList<FittingScrapDetail>();
            var fittingNos = fittingScrapDetails.Select(p => p.FittingSerialNo).Distinct().ToList();
            var fittingChanges = GetFittingChangeRecordList(p => fittingNos.Contains(p.FittingNo));
            var dicFittingChange = fittingChanges.GroupBy(p => p.FittingNo).ToDictionary(p => p.Key, p => p.ToList());
            var repairSeqList = GetRepairSeqList(fittingNos);
            Dictionary<string, List<FittingRepairSeq>> dicRepairSeq = repairSeqList.GroupBy(p => p.FittingNo).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in fittingScrapDetails)
            {
                List<FittingChangeRecord> fittingChangesList = null;
                List<FittingRepairSeq> seqList = null;
                var detail = new FittingScrapDetail
                {
                    ItemId = item.ItemId,
                    FittingManageId = item.FittingManageId,
                    BuySupplierId = item.BuySupplierId,
                    RepairSupplierId = item.RepairSupplierId,
                    FittingSerialNo = item.FittingSerialNo,
                    FittingScrapId = item.FittingScrapId

                };
                // A serial with no change records keeps the default dates, and one with no repair
                // records keeps the default grinding count.
                if (dicFittingChange.TryGetValue(item.FittingSerialNo, out fittingChangesList))
                {
                    // Begin use is the earliest install time and last disassembly is the latest
                    // remove time among the serial's change records. Grinding count is the number
                    // of repair records, so three records give 3.
                    detail.BeginUseDate = fittingChangesList.Min(p => p.InstallTime);
                    detail.LastDisassemblyDate = fittingChangesList.Max(p => p.RemoveTime);
                }
                if (dicRepairSeq.TryGetValue(item.FittingSerialNo, out seqList))
                    detail.GrindingCount = seqList.Count;
                details.Add(detail);
            }
            // All new rows are saved in one call, without an explicit transaction scope here.
            RepositoryFactory.Save(details);
        }
        #endregion
        #endregion
        #endregion
        #region MTC需求
        /// <summary>
        /// 根据配件序列号获取配件报废单信息
        /// </summary>
        /// <param name="fittingNo"></param>
        /// <returns></returns>
        public virtual ScrapDetailInfo GetScrapDetailInfo(string fittingNo)
        {
            // An empty ErrMsg tells the caller that Data holds the result.
            ScrapDetailInfo sdi = new ScrapDetailInfo();
            sdi.ErrMsg = string.Empty;

            try
            {
                var list = GetFittingChangeRecords(fittingNo);
                var count = GetGrindingCount(fittingNo);
                FittingScrapDetail fsd = new FittingScrapDetail
                {
                    BeginUseDate = list.Min(p => p.InstallTime),
                    LastDisassemblyDate = list.Max(p => p.RemoveTime),
                    GrindingCount = count
                };

                sdi.Data = fsd;
            }
            catch (Exception exp)
            {

                // Any exception from reading history or computing the dates is caught. Data stays
                // unset and only the message is returned.
                sdi.ErrMsg = exp.Message.ToString();
            }

            return sdi;
        }
        #endregion
    }
}
