/*
 * Handles the ageing (老化) shelf workflow at a workcell: it validates an equipment scan, puts
 * serial-number or no-serial-number products onto an equipment's shelf as AgeingRecord rows, scans
 * for take-down, and computes how much ageing time is left. Both submit methods follow the same
 * path. They validate the request and each work order's capacity outside the transaction, then,
 * inside one MES transaction, lock the equipment row, pick a batch number and an ageing duration
 * per card, and save all new records together. ScanSn accepts either an equipment code or a
 * product serial number and returns one WipQueryInfo per open record, each carrying the remaining
 * time from ComputeAgeingRecordEndTime. Batch numbers of the form WoNo_n and the IsFinish flag on
 * AgeingRecord are the state shared between putting products on and taking them down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CYVIVO.Api;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Core.ApiModels;
using CYVIVO.Core.Barcodes;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.Common;
using CYVIVO.Elec.Core.Items;
using CYVIVO.Elec.Items;
using CYVIVO.Elec.MES.Wip.Configs;
using CYVIVO.EMS.Equipments;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.DataTrace.PushMsg.AgeingRecord;
using CYVIVO.EventMessages.Release;
using CYVIVO.Items;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.MES.WIP.Moves;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WIP.Runtime;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Barcodes;
using CYVIVO.Data.Transaction;
using CYVIVO.Elec.Core.Common;
using CYVIVO.Elec.MES.DashboardDemo.Ageing;
using CYVIVO.DataSync.DataSyncPush;
using EquipAccount = CYVIVO.EMS.Equipments.Accounts.EquipAccount;
namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    /// <summary>
    ///老化
    /// </summary>
    public partial class AgeingController : WipController
    {
        #region 老化上架

        #region 扫描设备条码

        /// <summary>
        /// 扫描设备条码
        /// </summary>
        /// <param name="wipInfo"></param>
        /// <returns>老化方式</returns>
        [ApiService("老化上架-扫描设备条码")]
        [return: ApiReturn("老化方式")]
        public virtual void ScanEquipAccount([ApiParameter("采集查询信息")] WipQueryInfo wipInfo)
        {
            // The workcell query is checked first; the equipment is then looked up by wipInfo.Sn,
            // which here holds an equipment code rather than a product serial number.
            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
            var equipAccount = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(wipInfo.Sn);
            if (equipAccount == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(wipInfo.Sn));
            // Only equipment whose UseState is Normal may take products; any other state is
            // rejected with its label in the message.
            if (equipAccount.UseState != AccountUseState.Normal) throw new ValidationException("设备状态为【{0}】，禁止上架！".L10nFormat(equipAccount.UseState.ToLabel()));
            // Despite its name, this holds the process ids bound to the equipment, taken from its
            // EquipAccountProcess rows.
            var equipAccountIds = RF.GetAll<EquipAccountProcess>().Where(p => p.EquipAccountId == equipAccount.Id).ToList().Select(p => p.ProcessId);

            // The equipment must be bound to the workcell's process; equipment with no binding
            // rows is always rejected.
            if (!equipAccountIds.Contains(wipInfo.ProcessId)) throw new ValidationException("设备【{0}】不属于当前工序".L10nFormat(equipAccount.Code));
        }
        #endregion

        #region 产品条码
        
        #endregion

        #region 无序列号产品工单

        #endregion

        #region 提交

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="info"></param>
        /// <param name="sameWork"></param>
        [ApiService("老化上架-提交")]
        public virtual void SubmitOnShelves([ApiParameter("老化上架提交信息")] OnShelvesInfo info, bool sameWork)
        {
            // An empty submission is rejected before any lookup is made.
            if (info.CardProducts.Count == 0) throw new ValidationException("无提交上架明细信息，请检查".L10N());
            // Distinct work order numbers, reused below for the same-work-order rule and to load
            // existing ageing records.
            var woCount = info.CardProducts.Select(p => p.WoNo).Distinct().ToList();
            // With sameWork set, all cards must share one work order. The order with the most
            // cards becomes the reference, and every serial number from the other orders is
            // reported. For example, three cards on order A and one on order B reports B's serial
            // as not belonging to A. On a tie, the group seen first wins, because GroupBy keeps
            // first-seen order and OrderByDescending is stable.
            if (sameWork&&woCount.Count > 1)
            {
                var groupedDetails = info.CardProducts.GroupBy(s => s.WoNo)
                                       .OrderByDescending(g => g.Count())
                                       .ToList();

                    string maxCountWo = groupedDetails.First().Key;

                    var productSns = groupedDetails
                        .Where(g => g.Key != maxCountWo)
                        .SelectMany(g => g.Select(p => p.ProductSn))
                        .ToList();

                    string snText = String.Join(",", productSns);
                throw new ValidationException("序列号【{0}】不属于当前工单【{1}】".L10nFormat(snText, maxCountWo));
            }
            WipQueryInfo workcellInfo = info.WorkcellInfo;
            // The workcell info is validated before anything is read for it.
            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(workcellInfo);

            // Workcell built from the request; it is passed to SaveAgeingRecord and used for the
            // per-card dispatch call.
            Workcell workcell = new Workcell
            {
                EmployeeId = workcellInfo.EmployeeId,
                ResourceId = workcellInfo.ResourceId,
                ProcessId = workcellInfo.ProcessId,
                StationId = workcellInfo.StationId,
            };
            var productSnS = info.CardProducts.Select(p => p.ProductSn).Distinct().ToList();
            // Barcodes are fetched once for the distinct serial numbers and keyed by Sn;
            // ToDictionary throws if two returned barcodes share an Sn.
            var sns = AppRuntime.Service.Resolve<Barcodes.BarcodeController>().GetBarcodesBySns(productSnS);
            var snDics = sns.ToDictionary(p => p.Sn);

            // Cards are grouped per work order so the capacity check counts cards per order.
            var woCards = info.CardProducts.GroupBy(p => p.WoNo).ToDictionary(p => p.Key, s => s.ToList());
            // Loads every ageing record of the submitted work orders, finished or not, grouped by
            // WoNo. Unfinished ones reduce the remaining capacity below, and the most recently
            // updated one seeds the next batch number. The dictionary is not refreshed during the
            // card loop.
            var existAgingRecords = Query<AgeingRecord>().Exists<WorkOrder>((a, b) => b.Where(p => p.Id == a.WorkOrderId && woCount.Contains(p.No))).ToList(null, new EagerLoadOptions().LoadWithViewProperty()) //查询出对应批次数量
                            .GroupBy(record => record.WoNo)
                           .ToDictionary(p => p.Key, s => s.ToList());
            foreach (var item in woCards)
            {
                // Capacity per work order is the quantity the dispatch task can still report at
                // this process, minus the Qty of records still on a shelf. For example, 10
                // reportable and 7 unfinished leaves 3, so submitting 4 cards for that order is
                // rejected.
                var woTaskCanReportQty = AppRuntime.Service.Resolve<IDispatch>().GetDispatchTaskCanReportQty(item.Key, workcellInfo.ProcessId);
                decimal recordQty = 0;
                if (existAgingRecords.ContainsKey(item.Key)) recordQty = existAgingRecords[item.Key].Where(p => !p.IsFinish).Sum(p => p.Qty);
                var canReportQty = woTaskCanReportQty - recordQty;
                if (canReportQty < item.Value.Count()) throw new ValidationException("工单任务单上架数量[{0}]大于可报工数量[{1}]，不允许上架！".L10nFormat(item.Value.Count(), canReportQty));

            }
            // All writes below share one MES transaction; Complete is reached only after every
            // card has passed and all records are saved.
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                //设备
                var equipAccount = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(workcellInfo.Sn);
                if (equipAccount == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(workcellInfo.Sn));
                //Lock设备提高并发
                DB.Update<EquipAccount>().Set(p => p.Id, equipAccount.Id).Where(p => p.Id == equipAccount.Id).Execute();


                // Tracks the work order of the card being processed; it is set to the card's WoNo
                // before each use.
                string curWoNo = null;
                // Items are loaded for the product ids of the fetched barcodes and keyed by Id for
                // the per-card lookup.
                var ids = sns.Select(p => p.ProductId).Distinct().ToList();
                var items = ids.SplitContains(id => Query<Item>().Where(p => id.Contains(p.Id)).ToList());
                var itemDics = items.ToDictionary(p => p.Id);

                var itemModelIds = items.Select(p => p.ModelId).Distinct().ToList();

                // Candidate durations for this process: only rows with Durations above zero,
                // either tied to one of the items' models or generic with no model.
                var existProcessDurations = Query<ProcessDuration>().Where(p => p.ProcessId == workcellInfo.ProcessId && p.Durations > 0 && (p.ProductModelId == null || itemModelIds.Contains(p.ProductModelId))).ToList();
                // Serial numbers in the submission that already have an unfinished ageing record.
                // The query returns only Sn strings, so the grouping below maps each Sn to itself
                // and serves only as an existence set.
                var existFcheatRecords = productSnS.SplitContains(sn => Query<AgeingRecord>().Where(p => sn.Contains(p.Sn) && !p.IsFinish).Select(p => p.Sn).ToList()).ToList();

                var existAgingRecordDics = existFcheatRecords.GroupBy(p => p.Sn).ToDictionary(p => p.Key, s => s.ToList()); //查询出对应产品条码的老化记录
                // One database time is shared by all records of this submission.
                var runTime = RF.Find<AgeingRecord>().GetDbTime();

                // Records are collected and saved in one call after the loop, so a failure on any
                // card stops before anything is saved.
                var records = new EntityList<AgeingRecord>();
                foreach (var cardProduct in info.CardProducts)
                {
                    // A product that is still on a shelf (it has an unfinished record) cannot be
                    // put on again.
                    if (existAgingRecordDics.TryGetValue(cardProduct.ProductSn, out var existProcessFlowRecordInfo)) throw new ValidationException("产品【{0}】已上架！".L10nFormat(cardProduct.ProductSn));

                    // Every card needs a barcode from the lookup above; a missing one stops the
                    // whole submission.
                    if (!snDics.TryGetValue(cardProduct.ProductSn, out var sn))
                    {
                        throw new ValidationException("条码【{0}】不存在！".L10nFormat(cardProduct.ProductSn));
                    }
                    if (curWoNo != cardProduct.WoNo)
                    {
                        curWoNo = cardProduct.WoNo;
                    }

                    var ageingRecord = new AgeingRecord();
                    // If the order has earlier records, the most recently updated record's Batch
                    // is split on '_'. Only an exact WoNo_n shape with an integer n yields
                    // WoNo_(n+1); for example, WO1_3 gives WO1_4. Any other shape leaves Batch
                    // unset. Because existAgingRecords is not refreshed in the loop, every card of
                    // one order in the same submission gets the same batch.
                    if (existAgingRecords.ContainsKey(cardProduct.WoNo))
                    {
                        var record = existAgingRecords[cardProduct.WoNo].OrderByDescending(p => p.UpdateDate).First();
                        var batch = record.Batch;

                        var batchSplit = batch.Split('_');
                        if (batchSplit.Length == 2)
                        {
                            if (int.TryParse(batchSplit[1], out int result))
                            {
                                result++;
                                ageingRecord.Batch = curWoNo + "_" + result;
                            }
                        }

                    }
                    else
                    {
                        // The first shelf load of a work order starts at batch WoNo_1.
                        ageingRecord.Batch = curWoNo + "_" + 1;
                    }


                    // The barcode's product must be among the loaded items.
                    if (!itemDics.TryGetValue(sn.ProductId, out var item))
                        throw new ValidationException("物料【{0}】不存在！".L10nFormat(sn.ProductCode));

                    // A duration row for the item's model wins; otherwise the generic row without
                    // a model is used. With neither, the process name is reported. If several rows
                    // match, the first one returned is used.
                    var processDuration = existProcessDurations.FirstOrDefault(p => p.ProductModelId == item.ModelId);
                    if (processDuration == null) processDuration = existProcessDurations.FirstOrDefault(p => p.ProductModelId == null);
                    if (processDuration == null)
                    {
                        var process = RF.GetById<Process>(info.WorkcellInfo.ProcessId);
                        throw new ValidationException("【工序加工时长】不存在加工时长大于0的工序【{0}】！".L10nFormat(process.Name));
                    }

                    // Durations are in hours, since ComputeAgeingRecordEndTime converts them with
                    // 60*60*1000.
                    ageingRecord.AgingDuration = processDuration.Durations;

                    // Called once per card, with the same process, work order and employee for all
                    // cards of one order.
                    AppRuntime.Service.Resolve<IDispatch>().GetAndSendProdFlowCardReviewSync(workcell.ProcessId, curWoNo, workcell.EmployeeId);

                    // Quantity 1 per serial card keeps the unfinished-Qty sums used in the
                    // capacity check in step with the card counts compared there.
                    SaveAgeingRecord(workcell, equipAccount.Id, cardProduct, sn, ageingRecord, runTime, 1);
                    records.Add(ageingRecord);

                }
                // Only when sameWork is false must every record resolve to the same ageing
                // duration.
                if (!sameWork)
                {
                    if (records.Select(p => p.AgingDuration).Distinct().Count() > 1) throw new ValidationException("只有老化时长一致，才允许一起老化！".L10N());

                }

                // Saving happens only after every card has passed, and Complete follows it.
                records.Save();
                scope.Complete();
            }

        }


        /// <summary>
        /// 无序列号采集-提交
        /// </summary>
        /// <param name="info"></param>
        /// <param name="sameWork"></param>
        [ApiService("老化上架-无序列号采集-提交")]
        public virtual void NoSnSubmitOnShelves([ApiParameter("老化上架提交信息")] OnShelvesInfo info, bool sameWork)
        {
            if (info.CardProducts.Count == 0) throw new ValidationException("无提交上架明细信息，请检查".L10N());
            var woCount = info.CardProducts.Select(p => p.WoNo).Distinct().ToList();
            // Here a mixed submission under sameWork is rejected outright, without naming
            // products.
            if (sameWork&&woCount.Count > 1) throw new ValidationException("勾选了校验工单一致，不可以提交多个工单".L10N());
            WipQueryInfo workcellInfo = info.WorkcellInfo;
            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(workcellInfo);

            Workcell workcell = new Workcell
            {
                EmployeeId = workcellInfo.EmployeeId,
                ResourceId = workcellInfo.ResourceId,
                ProcessId = workcellInfo.ProcessId,
                StationId = workcellInfo.StationId,
            };

            // The same load of existing records per work order as in SubmitOnShelves: unfinished
            // quantities feed the capacity check and the latest batch feeds numbering.
            var existAgingRecords = Query<AgeingRecord>().Exists<WorkOrder>((a, b) => b.Where(p => p.Id == a.WorkOrderId && woCount.Contains(p.No))).ToList(null, new EagerLoadOptions().LoadWithViewProperty()) //查询出对应批次数量
                           .GroupBy(record => record.WoNo)
                          .ToDictionary(p => p.Key, s => s.ToList());

            // Capacity is checked per card against that card's own Qty, not per grouped order. For
            // example, 100 reportable minus 40 on shelf leaves 60, so a card with Qty 70 is
            // rejected.
            foreach (var item in info.CardProducts)
            {
                var woTaskCanReportQty = AppRuntime.Service.Resolve<IDispatch>().GetDispatchTaskCanReportQty(item.WoNo, workcellInfo.ProcessId);
                decimal recordQty = 0;
                if (existAgingRecords.ContainsKey(item.WoNo)) recordQty = existAgingRecords[item.WoNo].Where(p => !p.IsFinish).Sum(p => p.Qty);
                var cQty = woTaskCanReportQty - recordQty;
                if (cQty < item.Qty) throw new ValidationException("工单任务单上架数量[{0}]大于可报工数量[{1}]，不允许上架！".L10nFormat(item.Qty, cQty));

            }

            // Work orders are fetched by number and keyed by No; the loop indexes this dictionary
            // directly, so a card whose WoNo was not returned throws KeyNotFoundException.
            var wos = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(woCount);
            var woDics = wos.ToDictionary(p => p.No);

            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                //设备
                var equipAccount = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(workcellInfo.Sn);
                if (equipAccount == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(workcellInfo.Sn));
                //Lock设备提高并发
                DB.Update<EquipAccount>().Set(p => p.Id, equipAccount.Id).Where(p => p.Id == equipAccount.Id).Execute();

                string curWoNo = null;
                // Without barcodes, each product id comes from its work order.
                var ids = wos.Select(p => p.ProductId).Distinct().ToList();
                var items = ids.SplitContains(id => Query<Item>().Where(p => id.Contains(p.Id)).ToList());
                var itemDics = items.ToDictionary(p => p.Id);

                var itemModelIds = items.Select(p => p.ModelId).Distinct().ToList();

                var existProcessDurations = Query<ProcessDuration>().Where(p => p.ProcessId == workcellInfo.ProcessId && p.Durations > 0 && (p.ProductModelId == null || itemModelIds.Contains(p.ProductModelId))).ToList();
                var runTime = RF.Find<AgeingRecord>().GetDbTime();

                var records = new EntityList<AgeingRecord>();

                foreach (var cardProduct in info.CardProducts)
                {


                    var wo = woDics[cardProduct.WoNo];
                    if (curWoNo != cardProduct.WoNo)
                    {
                        curWoNo = cardProduct.WoNo;
                    }

                    var ageingRecord = new AgeingRecord();
                    // Batch numbering works as in SubmitOnShelves: the latest WoNo_n becomes
                    // WoNo_(n+1), and an order with no earlier record gets WoNo_1.
                    if (existAgingRecords.ContainsKey(cardProduct.WoNo))
                    {
                        var record = existAgingRecords[cardProduct.WoNo].OrderByDescending(p => p.UpdateDate).First();
                        var batch = record.Batch;

                        var batchSplit = batch.Split('_');
                        if (batchSplit.Length == 2)
                        {
                            if (int.TryParse(batchSplit[1], out int result))
                            {
                                result++;
                                ageingRecord.Batch = curWoNo + "_" + result;
                            }
                        }

                    }
                    else
                    {
                        ageingRecord.Batch = curWoNo + "_" + 1;
                    }


                    // The work order's product must be among the loaded items.
                    if (!itemDics.TryGetValue(wo.ProductId, out var item))
                        throw new ValidationException("物料【{0}】不存在！".L10nFormat(wo.ProductCode));

                    // The model-specific duration is tried first, then the generic one; otherwise
                    // the process name is reported.
                    var processDuration = existProcessDurations.FirstOrDefault(p => p.ProductModelId == item.ModelId);
                    if (processDuration == null) processDuration = existProcessDurations.FirstOrDefault(p => p.ProductModelId == null);
                    if (processDuration == null)
                    {
                        var process = RF.GetById<Process>(workcellInfo.ProcessId);
                        throw new ValidationException("【工序加工时长】不存在加工时长大于0的工序【{0}】！".L10nFormat(process.Name));
                    }

                    ageingRecord.AgingDuration = processDuration.Durations;

                    AppRuntime.Service.Resolve<IDispatch>().GetAndSendProdFlowCardReviewSync(workcell.ProcessId, curWoNo, workcell.EmployeeId);

                    // The card's own Qty is recorded, so one record can stand for many units.
                    NoSnSaveAgeingRecord(workcell, equipAccount.Id, cardProduct, wo, ageingRecord, runTime, cardProduct.Qty);
                    records.Add(ageingRecord);

                }
                // Unlike SubmitOnShelves, equal ageing durations are required whatever sameWork
                // is.
                if (records.Select(p => p.AgingDuration).Distinct().Count() > 1) throw new ValidationException("只有老化时长一致，才允许一起老化！".L10N());

                records.Save();
                scope.Complete();
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// 扫描产品条码老化下架
        /// </summary>
        /// <param name="productSn">产品条码</param>
        /// <param name="wipInfo">采集查询信息</param>
        /// <returns>老化下架返回扫描信息列表</returns>
        [ApiService("老化合格扫描下架")]
        [return: ApiReturn("老化下架返回扫描信息列表 List<WipQueryInfo>")]
        public virtual List<WipQueryInfo> ScanSn([ApiParameter("产品条码")] string productSn, [ApiParameter("采集查询信息")] WipQueryInfo wipInfo)
        {
            // Returns one entry for a product scan, or one entry per open record for an equipment
            // scan.
            var list = new List<WipQueryInfo>();
            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
            // The scanned value is first tried as an equipment code; only when no equipment
            // matches is it treated as a product serial number.
            var equipAccount = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(productSn);
            if (equipAccount == null)
            {
                // In no-serial mode only equipment can be scanned, so a value that matches no
                // equipment is reported as missing equipment.
                if (wipInfo.IsNoSn)
                {
                    throw new ValidationException("设备【{0}】不存在！".L10nFormat(productSn));
                }
                var sn = AppRuntime.Service.Resolve<Barcodes.BarcodeController>().GetBarcode(productSn);
                if (sn == null) throw new ValidationException("条码【{0}】不存在！".L10nFormat(productSn));

                // The product must have an unfinished record on a shelf.
                var record = Query<AgeingRecord>().Where(p => p.Sn == productSn && p.IsFinish == false).FirstOrDefault();
                if (record == null) throw new ValidationException("产品【{0}】未上架,不允许下架".L10nFormat(productSn));
                // A batch groups the products of one work order put on together, so any finished
                // record in the same batch means the batch was already taken down, and this
                // product is refused too.
                var end = Query<AgeingRecord>().Where(p => p.Batch == record.Batch && p.IsFinish == true).FirstOrDefault();
                if (end != null) throw new ValidationException("产品【{0}】已下架,不允许再次下架".L10nFormat(productSn));

                // Fills in and returns the caller's own wipInfo, with the remaining time taken
                // from database time plus the record's status and id.
                var dbTime = RF.Find<AgeingRecord>().GetDbTime();
                wipInfo.RemainTime = ComputeAgeingRecordEndTime(record, dbTime);
                wipInfo.Sn = productSn;
                wipInfo.ExecutionStatus = (int)record.ExecutionStatus;
                wipInfo.RecordId = record.Id;
                list.Add(wipInfo);
            }
            else
            {
                // Equipment scan: the same state and process-binding rules as ScanEquipAccount,
                // with the binding filtered in the query.
                if (equipAccount.UseState != AccountUseState.Normal) throw new ValidationException("设备状态为【{0}】！".L10nFormat(equipAccount.UseState.ToLabel()));
                //设备工序验证
                var equipAccountIds = Query<EquipAccountProcess>().Where(p => p.EquipAccountId == equipAccount.Id).ToList().Select(p => p.ProcessId);

                if (!equipAccountIds.Contains(wipInfo.ProcessId))
                {
                    throw new ValidationException("设备【{0}】不属于当前工序".L10nFormat(equipAccount.Code));

                }
                // Open records on the equipment, limited to no-serial or serial records to match
                // the request mode.
                var records = Query<AgeingRecord>().Where(p => p.EquipAccountId == equipAccount.Id && !p.IsFinish).WhereIf(wipInfo.IsNoSn, p => p.IsNoSn == true).WhereIf(!wipInfo.IsNoSn, p => p.IsNoSn == false).WithView().ToList();
                // When no matching open record exists, the message depends on the mode.
                if (!records.Any())
                {
                    if (!wipInfo.IsNoSn)
                    {
                        throw new ValidationException("设备【{0}】未上架序列号产品！".L10nFormat(equipAccount.Code));

                    }
                    else
                    {
                        throw new ValidationException("设备【{0}】未上架无序列号产品！".L10nFormat(equipAccount.Code));

                    }
                }
                //设备有进行中老化的产品
                var now = RF.Find<AgeingRecord>().GetDbTime();
                var recordIds = records.Select(p => p.Id).Distinct().ToList();
                var stopRecords = Query<AgeingStopRecord>().Where(p => recordIds.Contains(p.AgeingRecordId) && p.IsOver == true).ToList();
                var stopRecordDics = stopRecords.GroupBy(p => p.AgeingRecordId).ToDictionary(p => p.Key, s => s.ToList());
                foreach (var record in records)
                {
                    // Workcell fields come from the request; work order, quantity, status and id
                    // come from each record.
                    var info = new WipQueryInfo()
                    {
                        WoNo = record.WoNo,
                        Qty = record.Qty,
                        EmployeeId = wipInfo.EmployeeId,
                        ProcessId = wipInfo.ProcessId,
                        ProcessType = wipInfo.ProcessType,
                        StationId = wipInfo.StationId,
                        ResourceId = wipInfo.ResourceId,
                        ExecutionStatus = (int)record.ExecutionStatus,
                        IsNoSn = wipInfo.IsNoSn,
                        RecordId = record.Id,
                    };
                    // Remaining time for each record, computed against the shared now.
                    info.RemainTime = ComputeAgeingRecordEndTime(record, now);
                    info.Sn = record.Sn;
                    list.Add(info);
                }
            }
            return list;
        }
        [ApiService("老化合格一键下架")]
        [return: ApiReturn("")]
        public virtual void SnPassDownShelves([ApiParameter("上架信息列表")] List<WipQueryInfo> wipQueryInfos)
        {
            // If any entry is a no-serial one, the whole list goes to NoSnPassDown; otherwise it
            // goes to SnPassDown.
            if (wipQueryInfos.Any(p => p.IsNoSn)) NoSnPassDown(wipQueryInfos);
            else SnPassDown(wipQueryInfos);
        }



        /// <summary>
        /// Returns the remaining ageing time as text, not an end time. Running time so far is
        /// summed from the record's BeginTime and its stop records, then subtracted from
        /// AgingDuration in hours.
        /// </summary>
        public virtual string ComputeAgeingRecordEndTime(AgeingRecord record, DateTime now)
        {
            // Stop records come newest first by UpdateDate, and the pairing below relies on that
            // order matching the order in which the stops happened. Each entry carries StopAtTime
            // and RestartAtTime.
            var stopRecords = Query<AgeingStopRecord>().Where(p => p.AgeingRecordId == record.Id).OrderByDescending(p => p.UpdateDate).ToList();
            TimeSpan timeSpan = default;
            // With no stops, running time is simply now minus BeginTime.
            if (stopRecords.Count() <= 0)
            {
                timeSpan = now - record.BeginTime;

            }
            else
            if (record.ExecutionStatus == ExecutionStatus.Stop)
            {
                // While paused, the code adds each run segment from the previous restart to the
                // next stop, and for the oldest stop the segment from BeginTime. Nothing runs
                // after the latest stop. For example, begin 08:00 and stop 10:00 gives 2 hours.
                for (int i = 0; i < stopRecords.Count(); i++)
                {
                    if (i + 1 == stopRecords.Count())
                    {
                        timeSpan += stopRecords[i].StopAtTime - record.BeginTime;    
                    }
                    else
                    {
                        timeSpan += stopRecords[i].StopAtTime - stopRecords[i + 1].RestartAtTime;
                    }
                }
            }
            else if (record.ExecutionStatus == ExecutionStatus.Execute)
            {
                // Running again: the same segments are added, plus the open one from the latest
                // restart to now. For example, begin 08:00, stop 10:00, restart 11:00 and now
                // 12:30 gives 1.5 + 2 = 3.5 hours.
                for (int i = 0; i < stopRecords.Count(); i++)
                {
                    if (i == 0)
                    {
                        timeSpan += now - stopRecords[i].RestartAtTime;
                    }
                    if (i + 1 == stopRecords.Count())
                    {
                        timeSpan += stopRecords[i].StopAtTime - record.BeginTime;
                    }
                    else
                    {
                        timeSpan += stopRecords[i].StopAtTime - stopRecords[i + 1].RestartAtTime;
                    }
                }
            }
            // With stop records and a status other than Stop or Execute, timeSpan stays zero and
            // the full duration is reported.
            double totalMilliseconds = timeSpan.TotalMilliseconds;
            // AgingDuration is taken as hours; .Value throws InvalidOperationException if it is
            // null.
            double agingDurationMilliseconds = (double)record.AgingDuration.Value * 60 * 60 * 1000;
            // For example, a 4-hour duration with 3.5 hours run leaves 30 minutes, formatted as
            // 0小时30分0秒.
            if (totalMilliseconds < agingDurationMilliseconds)
            {
                double difference = agingDurationMilliseconds - totalMilliseconds;
                TimeSpan result = TimeSpan.FromMilliseconds(difference);
                // Hours are the truncated total hours, so durations over a day are not wrapped
                // into days; minutes and seconds are the remainders.
                return (((int)result.TotalHours).ToString() + "小时" + result.Minutes.ToString() + "分" + result.Seconds.ToString() + "秒").ToString();
            }
            else
            {
                // Once running time reaches the duration, zero is reported instead of a negative
                // time.
                return "0小时0分0秒";
            }
        }



    }
}
