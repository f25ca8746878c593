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
using CYVIVO.Domain.DataPermissions;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.Common;
using CYVIVO.Elec.Core.Items;
using CYVIVO.Elec.Core.ProductNcs;
using CYVIVO.Elec.Core.Wip;
using CYVIVO.Elec.Fixture.Equipments.Accounts;
using CYVIVO.Elec.Items;
using CYVIVO.Elec.MES.Wip.AgeingManages.Reports.FileModels;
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
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.WipResources.Models;
using CYVIVO.Sync;
using CYVIVO.Tech.Processs;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Barcodes;
using CYVIVO.Data.Transaction;
using CYVIVO.Elec.Core.Common;
using CYVIVO.Elec.Fixture.Equipments.Accounts;
using CYVIVO.Elec.MES.DashboardDemo.Ageing;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.DataSync.DataSyncPush;
namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    /// <summary>
    ///老化
    /// </summary>
    public class AgeingController : WipController
    {
        /// <summary>
        /// After the base completion, defect rows and their photos are added, so they are written
        /// only once the process has been finished by the base logic.
        /// </summary>
        protected override void ComputeNextProcessFinish(WipProductProcess wipProductProcess, product product, IList<CollectBarcode> barcodes, CollectData collectData, Workcell workcell)
        {

            base.ComputeNextProcessFinish(wipProductProcess, product, barcodes, collectData, workcell);
            AddDefects(wipProductProcess, product, collectData, workcell);
        }

        /// <summary>
        /// Writes one defect row per collected defect and copies the photos from the latest ageing
        /// record of this barcode at the same resource, process and station onto each defect. With
        /// several defects, the same photos are attached to every one of them.
        /// </summary>
        private void AddDefects(WipProductProcess wipProductProcess, product product, CollectData collectData, Workcell workcell)
        {
            // When the current routing step is an in-inning step, the defect is flagged as a
            // misjudgment.
            var isInning = product.Routing.Current.InInning;
            foreach (var defect in collectData.Defects)
            {
                var wipProductDefect = new WipProductDefect
                {
                    DefectId = defect.DefectId,
                    Location = defect.Location,
                    NgQty = defect.Qty.ConvertTo<decimal>(),
                    Remark = defect.Remark,
                    Result = collectData.Result,
                    StationId = workcell.StationId,
                    ProcessId = workcell.ProcessId,
                    ResourceId = workcell.ResourceId,
                    ShiftId = wipProductProcess.ShiftId,
                    IsMisjudgment = isInning,
                    VersionId = wipProductProcess.VersionId,
                };
                wipProductDefect.Save();

                // The newest record by creation date is used because a product can be loaded more
                // than once after failing, and only the last run's photos belong to this defect.
                var record = Query<AgeingRecord>().Where(p => p.WipResourceId == workcell.ResourceId &&
                                                               p.ProcessId == workcell.ProcessId &&
                                                               p.StationId == workcell.StationId &&
                                                               p.Sn == wipProductProcess.Barcode)
                                                               .OrderByDescending(p => p.CreateDate).FirstOrDefault();
                if (record != null)
                {
                    // Each photo is linked to the defect just saved, so the defect must be saved
                    // first to have an Id.
                    foreach (var attachments in record.Attachments)
                    {
                        var attachment = new WipProductProcessPhoto();

                        attachment.Url = attachments.FilePath;

                        attachment.IsNg = true;

                        attachment.DefectId = wipProductDefect.Id;

                        attachment.ProcessId = record.ProcessId;

                        attachment.Save();
                    }
                }

            }
        }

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
            // Checks only that the scanned equipment exists, is in normal use and is bound to the
            // current process. Nothing is returned or saved.
            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
            var equipAccount = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(wipInfo.Sn);
            if (equipAccount == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(wipInfo.Sn));
            if (equipAccount.UseState != AccountUseState.Normal) throw new ValidationException("设备状态为【{0}】，禁止上架！".L10nFormat(equipAccount.UseState.ToLabel()));
            // The bindings are loaded into memory before projecting, so the Contains check below
            // runs in memory.
            var equipAccountIds = RF.GetAll<EquipAccountProcess>().Where(p => p.EquipAccountId == equipAccount.Id).ToList().Select(p => p.ProcessId);

            if (!equipAccountIds.Contains(wipInfo.ProcessId)) throw new ValidationException("设备【{0}】不属于当前工序".L10nFormat(equipAccount.Code));
        }
        #endregion

        #region 产品条码
        
        /// <summary>
        /// 扫描产品条码
        /// </summary>
        /// <param name="wipInfo"></param>
        /// <param name="productSn"></param>
        /// <returns>上架明细 CardProductInfo</returns>
        [ApiService("老化上架-扫描产品条码")]
        [return: ApiReturn("上架明细 CardProductInfo")]
        public virtual CardProductInfo ScanProductSn([ApiParameter("采集查询信息")] WipQueryInfo wipInfo, [ApiParameter("产品条码")] string productSn)
        {
            // Validates a single serial-number product for loading and returns what the client
            // shows. Nothing is saved here; saving happens in SubmitOnShelves.
            var info = new CardProductInfo();
            info.IsNeedRepair = false;
            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
            Workcell workcellInfo = new Workcell
            {
                EmployeeId = wipInfo.EmployeeId,
                ResourceId = wipInfo.ResourceId,
                ProcessId = wipInfo.ProcessId,
                StationId = wipInfo.StationId,
            };

            //条码检验
            if (productSn.IsNullOrWhiteSpace()) throw new ValidationException("产品条码【{0}】不能为空！".L10nFormat(productSn));
            // All records of this barcode, finished or not, are needed for the two rules below.
            var allNotRecords = Query<AgeingRecord>().Where(p => p.Sn == productSn).ToList();

            var isExistOnShelves = allNotRecords.Where(p => !p.IsFinish).Count() > 0;
            if (isExistOnShelves) throw new ValidationException("产品【{0}】已上架！".L10nFormat(productSn));
            // A finished record with any result other than UnQualified blocks a reload. Only
            // products whose every finished run failed can be loaded again.
            var unQualifiedCount = allNotRecords.Where(p => p.IsFinish && p.Result != RecordState.UnQualified).Count();
            if (unQualifiedCount > 0) throw new ValidationException("产品【{0}】已经下架,老化结果为【合格】,不允许再上架".L10nFormat(productSn));

            //设备
            var equip = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(wipInfo.Sn);
            if (equip == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(wipInfo.Sn));
            // An equipment with any unfinished record is considered occupied, so a whole load must
            // go in through one submit.
            var isExistShelves = Query<AgeingRecord>().Where(p => p.EquipAccountId == equip.Id && p.IsFinish == false).Count();
            if (isExistShelves > 0) throw new ValidationException("设备【{0}】已存在未下架的产品,不允许继续上架".L10nFormat(equip.Code));
            //产品条码
            var sn = AppRuntime.Service.Resolve<Barcodes.BarcodeController>().GetBarcode(productSn);
            if (sn == null) throw new ValidationException("条码【{0}】不存在！".L10nFormat(productSn));

            //工单
            var wo = RF.GetById<WorkOrder>(sn.WorkOrderId);
            if (wo == null) throw new ValidationException("条码【{0}】的工单不存在！".L10nFormat(productSn));

            if (wo.State != WorkOrderState.Plan && wo.State != WorkOrderState.Active) throw new ValidationException("工单状态为【{0}】，禁止上架！".L10nFormat(wo.State.ToLabel()));
            if (wo.IsPause == YesNo.Yes) throw new ValidationException("工单已暂停生产，禁止上架！".L10N());
            var woTaskCanReportQty = AppRuntime.Service.Resolve<IDispatch>().GetDispatchTaskCanReportQty(wo.No, wipInfo.ProcessId);
            // Quantity still on shelves for this work order is subtracted from the dispatch
            // figure. Example: 10 reportable with 4 on shelves leaves 6.
            var recordQty = Query<AgeingRecord>().Where(p => p.WorkOrderId == wo.Id && !p.IsFinish).Select(p => p.Qty).ToList().Sum();
            var canReportQty = woTaskCanReportQty - recordQty;
            if (canReportQty <= 0) throw new ValidationException("当前标签所属工单任务单可报工数量为[{0}]，不允许上架！".L10nFormat(canReportQty));

            // The duration check applies only when this process is an ageing step on the work
            // order's routing. Otherwise the product may be loaded without a duration.
            var woRoutingProcessIds = Query<WorkOrderRoutingProcess>().Where(p => p.WorkOrderId == sn.WorkOrderId && p.ProcessType == ProcessType.Age).Select(p => p.ProcessId).ToList();
            if (woRoutingProcessIds.Contains(wipInfo.ProcessId))
            {
                var item = Query<Item>().Where(p => p.Id == sn.ProductId).FirstOrDefault();
                if (item == null) throw new ValidationException("物料【{0}】不存在!".L10nFormat(sn.ProductCode));
                // Candidate durations are either generic (no model) or specific to the item's
                // model, and must be greater than zero.
                var processDurations = Query<ProcessDuration>().Where(p => p.ProcessId == wipInfo.ProcessId && p.Durations > 0 && (p.ProductModelId == null || p.ProductModelId == item.ModelId)).ToList();

                // A model-specific duration wins over the generic one. For example, rows of 8 h
                // generic and 12 h for this model give 12 h.
                var processDuration = processDurations.FirstOrDefault(p => p.ProductModelId == item.ModelId);
                if (processDuration == null) processDuration = processDurations.FirstOrDefault(p => p.ProductModelId == null);
                if (processDuration == null)
                {
                    throw new ValidationException("工单【{0}】对应的工序未维护有效加工时长,禁止上架".L10nFormat(sn.WONo));
                }
                else
                {
                    if (processDuration.Durations == 0)
                    {
                        throw new ValidationException("工单【{0}】对应的工序未维护有效加工时长,禁止上架".L10nFormat(sn.WONo));

                    }

                }
            }

            info.ProductSn = sn.Sn;
            info.WoNo = wo.No;
            info.ProductCode = wo.Product?.Code;
            info.ProductName = wo.Product?.Name;

            // This returns the same figure checked above, so it is always greater than zero here.
            info.CanReportQty = woTaskCanReportQty - recordQty;

            return info;
        }
        #endregion

        #region 无序列号产品工单

        /// <summary>
        /// 无序列号产品扫描工单
        /// </summary>
        /// <param name="wipInfo"></param>
        /// <param name="woNo"></param>
        /// <returns>上架明细 CardProductInfo</returns>
        [ApiService("老化上架-无序列号采集-扫描工单号")]
        [return: ApiReturn("上架明细 CardProductInfo")]
        public virtual CardProductInfo ScanWorkOrderNo([ApiParameter("采集查询信息")] WipQueryInfo wipInfo, [ApiParameter("工单号")] string woNo)
        {
            // Counterpart of ScanProductSn for products without serial numbers. The whole
            // remaining reportable quantity of the work order is proposed as the load quantity.
            var info = new CardProductInfo();
            info.IsNeedRepair = false;
            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
            Workcell workcellInfo = new Workcell
            {
                EmployeeId = wipInfo.EmployeeId,
                ResourceId = wipInfo.ResourceId,
                ProcessId = wipInfo.ProcessId,
                StationId = wipInfo.StationId,
            };

            //条码检验
            if (woNo.IsNullOrWhiteSpace()) throw new ValidationException("工单号【{0}】不能为空！".L10nFormat(woNo));
            var wo = Query<WorkOrder>().Where(p => p.No == woNo).FirstOrDefault();
            if (wo == null) throw new ValidationException("工单【{0}】不存在！".L10nFormat(woNo));
            if (wo.State != WorkOrderState.Plan && wo.State != WorkOrderState.Active) throw new ValidationException("工单状态为【{0}】，禁止上架！".L10nFormat(wo.State.ToLabel()));
            if (wo.IsPause == YesNo.Yes) throw new ValidationException("工单已暂停生产，禁止上架！".L10N());

            //设备
            var equip = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(wipInfo.Sn);
            if (equip == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(wipInfo.Sn));
            var isExistShelves = Query<AgeingRecord>().Where(p => p.EquipAccountId == equip.Id && p.IsFinish == false).Count();
            if (isExistShelves > 0) throw new ValidationException("设备【{0}】已存在未下架的产品,不允许继续上架".L10nFormat(equip.Code));

            var woTaskCanReportQty = AppRuntime.Service.Resolve<IDispatch>().GetDispatchTaskCanReportQty(wo.No, wipInfo.ProcessId);
            var recordQty = Query<AgeingRecord>().Where(p => p.WorkOrderId == wo.Id && !p.IsFinish).Select(p => p.Qty).ToList().Sum();
            var canReportQty = woTaskCanReportQty - recordQty;
            if (canReportQty <= 0) throw new ValidationException("当前标签所属工单任务单可报工数量为[{0}]，不允许上架！".L10nFormat(canReportQty));

            var woRoutingProcessIds = Query<WorkOrderRoutingProcess>().Where(p => p.WorkOrderId == wo.Id && p.ProcessType == ProcessType.Age).Select(p => p.ProcessId).ToList();
            if (woRoutingProcessIds.Contains(wipInfo.ProcessId))
            {
                var item = Query<Item>().Where(p => p.Id == wo.ProductId).FirstOrDefault();
                if (item == null) throw new ValidationException("物料【{0}】不存在!".L10nFormat(wo.ProductCode));
                var processDurations = Query<ProcessDuration>().Where(p => p.ProcessId == wipInfo.ProcessId && p.Durations > 0 && (p.ProductModelId == null || p.ProductModelId == item.ModelId)).ToList();

                var processDuration = processDurations.FirstOrDefault(p => p.ProductModelId == item.ModelId);
                if (processDuration == null) processDuration = processDurations.FirstOrDefault(p => p.ProductModelId == null);
                if (processDuration == null)
                {
                    throw new ValidationException("工单【{0}】对应的工序未维护有效加工时长,禁止上架".L10nFormat(wo.No));
                }
                else
                {
                    if (processDuration.Durations == 0)
                    {
                        throw new ValidationException("工单【{0}】对应的工序未维护有效加工时长,禁止上架".L10nFormat(wo.No));

                    }

                }
            }

            info.WoNo = wo.No;
            info.ProductCode = wo.Product?.Code;
            info.ProductName = wo.Product?.Name;

            // Proposed quantity and the cap are the same value. The client may lower Qty, and
            // NoSnSubmitOnShelves rechecks it.
            info.Qty = woTaskCanReportQty - recordQty;
            info.CanReportQty = info.Qty;
            return info;
        }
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
            // Loads serial-number products onto one equipment in a single transaction, one record
            // per product, each with quantity 1.
            if (info.CardProducts.Count == 0) throw new ValidationException("无提交上架明细信息，请检查".L10N());
            var woCount = info.CardProducts.Select(p => p.WoNo).Distinct().ToList();
            // With sameWork set, all lines must share one work order. The error names the work
            // order with the most lines and lists the serial numbers from the others.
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
            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(workcellInfo);

            Workcell workcell = new Workcell
            {
                EmployeeId = workcellInfo.EmployeeId,
                ResourceId = workcellInfo.ResourceId,
                ProcessId = workcellInfo.ProcessId,
                StationId = workcellInfo.StationId,
            };
            var productSnS = info.CardProducts.Select(p => p.ProductSn).Distinct().ToList();
            var sns = AppRuntime.Service.Resolve<Barcodes.BarcodeController>().GetBarcodesBySns(productSnS);
            // ToDictionary throws on duplicate serial numbers, so the barcode lookup is expected
            // to return each one once.
            var snDics = sns.ToDictionary(p => p.Sn);

            var woCards = info.CardProducts.GroupBy(p => p.WoNo).ToDictionary(p => p.Key, s => s.ToList());
            // All ageing records of the submitted work orders, finished or not, grouped by work
            // order number. They feed both the quantity check and the batch numbering.
            var existAgingRecords = Query<AgeingRecord>().Exists<WorkOrder>((a, b) => b.Where(p => p.Id == a.WorkOrderId && woCount.Contains(p.No))).ToList(null, new EagerLoadOptions().LoadWithViewProperty()) //查询出对应批次数量
                            .GroupBy(record => record.WoNo)
                           .ToDictionary(p => p.Key, s => s.ToList());
            // The quantity check runs per work order before the transaction. Each line counts as
            // one unit. Example: 6 reportable and 7 lines is rejected.
            foreach (var item in woCards)
            {
                var woTaskCanReportQty = AppRuntime.Service.Resolve<IDispatch>().GetDispatchTaskCanReportQty(item.Key, workcellInfo.ProcessId);
                decimal recordQty = 0;
                if (existAgingRecords.ContainsKey(item.Key)) recordQty = existAgingRecords[item.Key].Where(p => !p.IsFinish).Sum(p => p.Qty);
                var canReportQty = woTaskCanReportQty - recordQty;
                if (canReportQty < item.Value.Count()) throw new ValidationException("工单任务单上架数量[{0}]大于可报工数量[{1}]，不允许上架！".L10nFormat(item.Value.Count(), canReportQty));

            }
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                //设备
                var equipAccount = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(workcellInfo.Sn);
                if (equipAccount == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(workcellInfo.Sn));
                //Lock设备提高并发
                DB.Update<EquipAccount>().Set(p => p.Id, equipAccount.Id).Where(p => p.Id == equipAccount.Id).Execute();


                string curWoNo = null;
                var ids = sns.Select(p => p.ProductId).Distinct().ToList();
                var items = ids.SplitContains(id => Query<Item>().Where(p => id.Contains(p.Id)).ToList());
                var itemDics = items.ToDictionary(p => p.Id);

                var itemModelIds = items.Select(p => p.ModelId).Distinct().ToList();

                var existProcessDurations = Query<ProcessDuration>().Where(p => p.ProcessId == workcellInfo.ProcessId && p.Durations > 0 && (p.ProductModelId == null || itemModelIds.Contains(p.ProductModelId))).ToList();
                // Unfinished records of the submitted barcodes are read again inside the lock, so
                // a product loaded by a parallel request is caught here.
                var existFcheatRecords = productSnS.SplitContains(sn => Query<AgeingRecord>().Where(p => sn.Contains(p.Sn) && !p.IsFinish).Select(p => p.Sn).ToList()).ToList();

                var existAgingRecordDics = existFcheatRecords.GroupBy(p => p.Sn).ToDictionary(p => p.Key, s => s.ToList()); //查询出对应产品条码的老化记录
                // Database time is used as the start time so it agrees with the database clock
                // used by the remaining-time checks.
                var runTime = RF.Find<AgeingRecord>().GetDbTime();

                var records = new EntityList<AgeingRecord>();
                foreach (var cardProduct in info.CardProducts)
                {
                    if (existAgingRecordDics.TryGetValue(cardProduct.ProductSn, out var existProcessFlowRecordInfo)) throw new ValidationException("产品【{0}】已上架！".L10nFormat(cardProduct.ProductSn));

                    if (!snDics.TryGetValue(cardProduct.ProductSn, out var sn))
                    {
                        throw new ValidationException("条码【{0}】不存在！".L10nFormat(cardProduct.ProductSn));
                    }
                    if (curWoNo != cardProduct.WoNo)
                    {
                        curWoNo = cardProduct.WoNo;
                    }

                    var ageingRecord = new AgeingRecord();
                    // Batch is "<work order>_<n>". The number continues from the most recently
                    // updated record of that work order. Example: the latest is "WO1_3", so the
                    // new batch is "WO1_4".
                    if (existAgingRecords.ContainsKey(cardProduct.WoNo))
                    {
                        // Records of one submit are not in this dictionary, so every line of the
                        // same work order in a submit gets the same batch number.
                        var record = existAgingRecords[cardProduct.WoNo].OrderByDescending(p => p.UpdateDate).First();
                        var batch = record.Batch;

                        var batchSplit = batch.Split('_');
                        // If the last batch does not split into exactly two parts with a numeric
                        // tail, Batch is left unset on the new record.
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


                    if (!itemDics.TryGetValue(sn.ProductId, out var item))
                        throw new ValidationException("物料【{0}】不存在！".L10nFormat(sn.ProductCode));

                    // Same rule as when scanning: the model-specific duration first, then the
                    // generic one.
                    var processDuration = existProcessDurations.FirstOrDefault(p => p.ProductModelId == item.ModelId);
                    if (processDuration == null) processDuration = existProcessDurations.FirstOrDefault(p => p.ProductModelId == null);
                    if (processDuration == null)
                    {
                        var process = RF.GetById<Process>(info.WorkcellInfo.ProcessId);
                        throw new ValidationException("【工序加工时长】不存在加工时长大于0的工序【{0}】！".L10nFormat(process.Name));
                    }

                    ageingRecord.AgingDuration = processDuration.Durations;

                    // This is called once per line, so a work order with many lines triggers it
                    // many times.
                    AppRuntime.Service.Resolve<IDispatch>().GetAndSendProdFlowCardReviewSync(workcell.ProcessId, curWoNo, workcell.EmployeeId);

                    SaveAgeingRecord(workcell, equipAccount.Id, cardProduct, sn, ageingRecord, runTime, 1);
                    records.Add(ageingRecord);

                }
                // Without sameWork, mixed durations are rejected. The records are checked after
                // they are built but before anything is saved.
                if (!sameWork)
                {
                    if (records.Select(p => p.AgingDuration).Distinct().Count() > 1) throw new ValidationException("只有老化时长一致，才允许一起老化！".L10N());

                }

                // Records are saved together, and the transaction commits only after every line
                // has passed.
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
            // Counterpart of SubmitOnShelves for products without serial numbers. Each line
            // carries its own quantity and work order.
            if (info.CardProducts.Count == 0) throw new ValidationException("无提交上架明细信息，请检查".L10N());
            var woCount = info.CardProducts.Select(p => p.WoNo).Distinct().ToList();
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

            var existAgingRecords = Query<AgeingRecord>().Exists<WorkOrder>((a, b) => b.Where(p => p.Id == a.WorkOrderId && woCount.Contains(p.No))).ToList(null, new EagerLoadOptions().LoadWithViewProperty()) //查询出对应批次数量
                           .GroupBy(record => record.WoNo)
                          .ToDictionary(p => p.Key, s => s.ToList());

            // Each line is checked alone against the work order's remaining quantity. Two lines of
            // the same work order are not summed here.
            foreach (var item in info.CardProducts)
            {
                var woTaskCanReportQty = AppRuntime.Service.Resolve<IDispatch>().GetDispatchTaskCanReportQty(item.WoNo, workcellInfo.ProcessId);
                decimal recordQty = 0;
                if (existAgingRecords.ContainsKey(item.WoNo)) recordQty = existAgingRecords[item.WoNo].Where(p => !p.IsFinish).Sum(p => p.Qty);
                var cQty = woTaskCanReportQty - recordQty;
                if (cQty < item.Qty) throw new ValidationException("工单任务单上架数量[{0}]大于可报工数量[{1}]，不允许上架！".L10nFormat(item.Qty, cQty));

            }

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
                var ids = wos.Select(p => p.ProductId).Distinct().ToList();
                var items = ids.SplitContains(id => Query<Item>().Where(p => id.Contains(p.Id)).ToList());
                var itemDics = items.ToDictionary(p => p.Id);

                var itemModelIds = items.Select(p => p.ModelId).Distinct().ToList();

                var existProcessDurations = Query<ProcessDuration>().Where(p => p.ProcessId == workcellInfo.ProcessId && p.Durations > 0 && (p.ProductModelId == null || itemModelIds.Contains(p.ProductModelId))).ToList();
                var runTime = RF.Find<AgeingRecord>().GetDbTime();

                var records = new EntityList<AgeingRecord>();

                foreach (var cardProduct in info.CardProducts)
                {


                    // The indexer throws if a line's work order was not returned by GetWorkOrder.
                    var wo = woDics[cardProduct.WoNo];
                    if (curWoNo != cardProduct.WoNo)
                    {
                        curWoNo = cardProduct.WoNo;
                    }

                    var ageingRecord = new AgeingRecord();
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


                    if (!itemDics.TryGetValue(wo.ProductId, out var item))
                        throw new ValidationException("物料【{0}】不存在！".L10nFormat(wo.ProductCode));

                    var processDuration = existProcessDurations.FirstOrDefault(p => p.ProductModelId == item.ModelId);
                    if (processDuration == null) processDuration = existProcessDurations.FirstOrDefault(p => p.ProductModelId == null);
                    if (processDuration == null)
                    {
                        var process = RF.GetById<Process>(workcellInfo.ProcessId);
                        throw new ValidationException("【工序加工时长】不存在加工时长大于0的工序【{0}】！".L10nFormat(process.Name));
                    }

                    ageingRecord.AgingDuration = processDuration.Durations;

                    AppRuntime.Service.Resolve<IDispatch>().GetAndSendProdFlowCardReviewSync(workcell.ProcessId, curWoNo, workcell.EmployeeId);

                    NoSnSaveAgeingRecord(workcell, equipAccount.Id, cardProduct, wo, ageingRecord, runTime, cardProduct.Qty);
                    records.Add(ageingRecord);

                }
                // Unlike the serial-number submit, mixed durations are rejected whatever sameWork
                // is.
                if (records.Select(p => p.AgingDuration).Distinct().Count() > 1) throw new ValidationException("只有老化时长一致，才允许一起老化！".L10N());

                records.Save();
                scope.Complete();
            }
        }

        #endregion

        /// <summary>
        /// Collects one product through the standard process flow. The resource's current work
        /// order is switched first when it differs from the product's own.
        /// </summary>
        private ProductInfo AgeingCollect(Workcell workcell, string productSn, bool isNeedRepair, EntityList<Defect> defects, WipProductProcessState state)
        {
            var collectBarcode = new CollectBarcode { Code = productSn, Type = BarcodeType.Product };
            var productInfo = Validate(collectBarcode, workcell);
            var cell = GetWipResourceWorkOrder(workcell);
            if (cell == null || cell.WorkOrderId != productInfo.WorkOrderId)
                ChangeWipResourceWorkOrder(productInfo.WorkOrderId, workcell);
            var collectData = new CollectData
            {
                Result = isNeedRepair ? ResultType.NG : ResultType.Ok,
                State = state,
                CollectBarcode = new CollectBarcode { Code = productSn, Type = BarcodeType.Product },
            };
            // A repair result forces FinishNG and needs at least one defect. Each defect counts as
            // quantity 1.
            if (isNeedRepair)
            {
                collectData.State = WipProductProcessState.FinishNG;
                if (!defects.Any()) throw new ValidationException("数据异常,需要维修时缺陷代码不能为空".L10N());
                defects.ForEach(defect =>
                {
                    collectData.Defects.Add(new DefectData
                    {
                        DefectId = defect.Id,
                        DefectName = defect.Description,
                        CategoryId = defect.DefectCategoryId,
                        CategoryName = defect.DefectCategory?.Description,

                        Qty = 1,
                    });
                });
            }

            Collect(new string[] { productSn }, collectData, workcell);

            return productInfo;
        }
        #endregion

        #region Private
        /// <summary>
        /// Reads the configured default repair defect and throws when it is not set.
        /// </summary>
        private Defect GetAgeingDefect()
        {
            var config = ConfigService.GetConfig(new AgeingDefectConfig());
            if (config == null || config.Defect == null)
                throw new ValidationException("未配置老化维修默认缺陷，请配置".L10N());
            return config.Defect;
        }

        /// <summary>
        /// Fills a serial-number record. AgingDuration must already be set because EndTime is
        /// derived from it in hours. Example: begin 08:00 with 12 h gives 20:00.
        /// </summary>
        private void SaveAgeingRecord(Workcell workcell, double equipId, CardProductInfo cardProduct, CYVIVO.Barcodes.Barcode sn,
            AgeingRecord record, DateTime beginTime, decimal qty)
        {

            record.WipResourceId = workcell.ResourceId;
            record.ProcessId = workcell.ProcessId;
            record.StationId = workcell.StationId;
            record.OperateById = workcell.EmployeeId;
            record.EquipAccountId = equipId;
            record.IsFinish = false;
            record.CardSn = cardProduct.CardSn;
            record.Sn = cardProduct.ProductSn;
            // .Value throws when the barcode has no work order.
            record.WorkOrderId = (double)sn.WorkOrderId.Value;
            record.ItemId = sn.ProductId;
            record.BeginTime = beginTime;
            record.EndTime = record.BeginTime.Add(TimeSpan.FromHours((double)record.AgingDuration.Value));
            record.ExecutionStatus = ExecutionStatus.Execute;
            record.Qty = qty;
            record.IsNoSn = false;
        }
        /// <summary>
        /// Same as SaveAgeingRecord, but the work order and item come from the work order and the
        /// quantity from the line.
        /// </summary>
        private void NoSnSaveAgeingRecord(Workcell workcell, double equipId, CardProductInfo cardProduct, WorkOrder wo,
            AgeingRecord record, DateTime beginTime, decimal qty)
        {

            record.WipResourceId = workcell.ResourceId;
            record.ProcessId = workcell.ProcessId;
            record.StationId = workcell.StationId;
            record.OperateById = workcell.EmployeeId;
            record.EquipAccountId = equipId;
            record.IsFinish = false;
            record.CardSn = cardProduct.CardSn;
            record.Sn = cardProduct.ProductSn;
            record.WorkOrderId = wo.Id;
            record.ItemId = wo.ProductId;
            record.BeginTime = beginTime;
            record.EndTime = record.BeginTime.Add(TimeSpan.FromHours((double)record.AgingDuration.Value));
            record.ExecutionStatus = ExecutionStatus.Execute;
            record.Qty = qty;
            record.IsNoSn = true;
        }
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
            // The scanned code is first tried as an equipment code. If no equipment matches, it is
            // treated as a product serial number, which is allowed only in serial-number mode.
            var list = new List<WipQueryInfo>();
            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
            var equipAccount = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByCode(productSn);
            if (equipAccount == null)
            {
                if (wipInfo.IsNoSn)
                {
                    throw new ValidationException("设备【{0}】不存在！".L10nFormat(productSn));
                }
                var sn = AppRuntime.Service.Resolve<Barcodes.BarcodeController>().GetBarcode(productSn);
                if (sn == null) throw new ValidationException("条码【{0}】不存在！".L10nFormat(productSn));

                var record = Query<AgeingRecord>().Where(p => p.Sn == productSn && p.IsFinish == false).FirstOrDefault();
                if (record == null) throw new ValidationException("产品【{0}】未上架,不允许下架".L10nFormat(productSn));
                // Any finished record in the same batch blocks unloading. Because products of one
                // work order in one submit share a batch, unloading one of them blocks the rest.
                var end = Query<AgeingRecord>().Where(p => p.Batch == record.Batch && p.IsFinish == true).FirstOrDefault();
                if (end != null) throw new ValidationException("产品【{0}】已下架,不允许再次下架".L10nFormat(productSn));

                var dbTime = RF.Find<AgeingRecord>().GetDbTime();
                wipInfo.RemainTime = ComputeAgeingRecordEndTime(record, dbTime);
                wipInfo.Sn = productSn;
                wipInfo.ExecutionStatus = (int)record.ExecutionStatus;
                wipInfo.RecordId = record.Id;
                list.Add(wipInfo);
            }
            else
            {
                if (equipAccount.UseState != AccountUseState.Normal) throw new ValidationException("设备状态为【{0}】！".L10nFormat(equipAccount.UseState.ToLabel()));
                //设备工序验证
                var equipAccountIds = Query<EquipAccountProcess>().Where(p => p.EquipAccountId == equipAccount.Id).ToList().Select(p => p.ProcessId);

                if (!equipAccountIds.Contains(wipInfo.ProcessId))
                {
                    throw new ValidationException("设备【{0}】不属于当前工序".L10nFormat(equipAccount.Code));

                }
                // Only records matching the requested mode (serial or non-serial) are listed for
                // the equipment.
                var records = Query<AgeingRecord>().Where(p => p.EquipAccountId == equipAccount.Id && !p.IsFinish).WhereIf(wipInfo.IsNoSn, p => p.IsNoSn == true).WhereIf(!wipInfo.IsNoSn, p => p.IsNoSn == false).WithView().ToList();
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
                    info.RemainTime = ComputeAgeingRecordEndTime(record, now);
                    info.Sn = record.Sn;
                    list.Add(info);
                }
            }
            return list;
        }
        /// <summary>
        /// A list with even one non-serial entry is handled entirely as non-serial.
        /// </summary>
        [ApiService("老化合格一键下架")]
        [return: ApiReturn("")]
        public virtual void SnPassDownShelves([ApiParameter("上架信息列表")] List<WipQueryInfo> wipQueryInfos)
        {
            if (wipQueryInfos.Any(p => p.IsNoSn)) NoSnPassDown(wipQueryInfos);
            else SnPassDown(wipQueryInfos);
        }

        /// <summary>
        /// Pauses records. Entries with ExecutionStatus 0 on the client are treated as running;
        /// paused ones are reported back as 1.
        /// </summary>
        [ApiService("老化下架-暂停")]
        [return: ApiReturn("")]
        public virtual List<WipQueryInfo> StopWipQueryInfo([ApiParameter("上架信息列表")] List<WipQueryInfo> wipQueryInfos)
        {
            var recordIds = wipQueryInfos.Where(p => p.ExecutionStatus == 0).Select(p => p.RecordId).ToList();
            var dbtime = RF.Find<AgeingRecord>().GetDbTime();


            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                // The update runs only on running, unfinished records, so pausing twice does not
                // open a second stop record.
                DB.Update<AgeingRecord>().Set(p => p.ExecutionStatus, ExecutionStatus.Stop).Where(p => recordIds.Contains(p.Id) && !p.IsFinish && p.ExecutionStatus == ExecutionStatus.Execute).Execute();
                var stopRecords = new EntityList<AgeingStopRecord>();
                // Records are re-read as Stop. Those already paused before this call also match,
                // so they get another stop record.
                var records = Query<AgeingRecord>().Where(p => recordIds.Contains(p.Id) && !p.IsFinish && p.ExecutionStatus == ExecutionStatus.Stop).ToList();
                var recordDics = records.ToDictionary(p => p.Id);
                foreach (var wipQueryInfo in wipQueryInfos)
                {
                    if (!recordDics.TryGetValue(wipQueryInfo.RecordId, out var agingRecord)) continue;

                    var stopRecord = new AgeingStopRecord
                    {
                        AgeingRecordId = agingRecord.Id,
                        StopAtTime = dbtime,
                        IsOver = false
                    };
                    stopRecords.Add(stopRecord);
                    wipQueryInfo.ExecutionStatus = 1;
                }
                stopRecords.Save();
                scope.Complete();
            }
            return wipQueryInfos;
        }
        /// <summary>
        /// Resumes records. Client entries with status 1 are the paused ones. The open stop record
        /// is closed and its pause length stored.
        /// </summary>
        [ApiService("老化下架-重启")]
        [return: ApiReturn("")]
        public virtual List<WipQueryInfo> ReStartWipQueryInfo([ApiParameter("上架信息列表")] List<WipQueryInfo> wipQueryInfos)
        {
            var recordIds = wipQueryInfos.Where(p => p.ExecutionStatus == 1).Select(p => p.RecordId).ToList();
            var dbtime = RF.Find<AgeingRecord>().GetDbTime();

            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                DB.Update<AgeingRecord>().Set(p => p.ExecutionStatus, ExecutionStatus.Execute).Where(p => recordIds.Contains(p.Id) && !p.IsFinish && p.ExecutionStatus == ExecutionStatus.Stop).Execute();
                var records = Query<AgeingRecord>().Where(p => recordIds.Contains(p.Id) && !p.IsFinish && p.ExecutionStatus == ExecutionStatus.Execute).ToList();
                recordIds = records.Select(p => p.Id).Distinct().ToList();
                var stopRecords = Query<AgeingStopRecord>().Where(p => recordIds.Contains(p.AgeingRecordId)).ToList();
                var stopDics = stopRecords.GroupBy(p => p.AgeingRecordId).ToDictionary(p => p.Key, s => s.ToList());

                // The lookup is by serial number, so records without serial numbers, which share
                // one empty Sn, resolve to a single record.
                var recordDics = records.GroupBy(p => p.Sn).ToDictionary(p => p.Key, s => s.FirstOrDefault());
                EntityList<AgeingStopRecord> stops = new EntityList<AgeingStopRecord>();
                foreach (var wipQueryInfo in wipQueryInfos)
                {
                    if (!recordDics.TryGetValue(wipQueryInfo.Sn, out var agingRecord)) continue;
                    if (stopDics.TryGetValue(agingRecord.Id, out var stopList))
                    {
                        var current = stopList.Where(p => p.IsOver == false).FirstOrDefault();
                        // A record with stop history but no open stop makes the whole restart
                        // fail.
                        if (current == null) throw new ValidationException("条码【{0}】没有暂停记录，无需重启，请检查条码状态".L10nFormat(agingRecord.Sn));
                        current.RestartAtTime = dbtime;
                        var timeSpan = current.RestartAtTime - current.StopAtTime;
                        current.SecondDuration = timeSpan.TotalSeconds;
                        // Whole hours are kept past 24. Example: 26 h 5 min 3 s gives "26小时5分3秒".
                        current.StringDuration = ((int)timeSpan.TotalHours).ToString() + "小时" + timeSpan.Minutes.ToString() + "分" + timeSpan.Seconds.ToString() + "秒";
                        current.IsOver = true;
                        stops.Add(current);
                    }
                }
                stops.Save();
                foreach (var wipQueryInfo in wipQueryInfos)
                {
                    if (!recordDics.TryGetValue(wipQueryInfo.Sn, out var agingRecord)) continue;
                    wipQueryInfo.RemainTime = ComputeAgeingRecordEndTime(agingRecord, dbtime);
                    wipQueryInfo.ExecutionStatus = 0;
                }
                scope.Complete();
            }
            return wipQueryInfos;
        }


        /// <summary>
        /// Returns the remaining ageing time as text. Time spent paused is excluded. Stop records
        /// are walked newest first and the running intervals between them are summed.
        /// </summary>
        public virtual string ComputeAgeingRecordEndTime(AgeingRecord record, DateTime now)
        {
            var stopRecords = Query<AgeingStopRecord>().Where(p => p.AgeingRecordId == record.Id).OrderByDescending(p => p.UpdateDate).ToList();
            TimeSpan timeSpan = default;
            // With no pauses, elapsed time is simply now minus the begin time.
            if (stopRecords.Count() <= 0)
            {
                timeSpan = now - record.BeginTime;

            }
            else
            if (record.ExecutionStatus == ExecutionStatus.Stop)
            {
                // While paused, the run intervals are: from each stop back to the previous
                // restart, plus the first stop back to the begin time. Example: begin 0 h, stop 2
                // h, restart 3 h, stop 5 h gives 2 + 2 = 4 h.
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
                // While running, the current interval from the latest restart to now is added as
                // well. Example: the same history with now = 7 h and the last restart at 6 h gives
                // 4 + 1 = 5 h.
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
            double totalMilliseconds = timeSpan.TotalMilliseconds;
            // AgingDuration is in hours. Example: 12 h with 5 h elapsed returns "7小时0分0秒".
            double agingDurationMilliseconds = (double)record.AgingDuration.Value * 60 * 60 * 1000;
            if (totalMilliseconds < agingDurationMilliseconds)
            {
                double difference = agingDurationMilliseconds - totalMilliseconds;
                TimeSpan result = TimeSpan.FromMilliseconds(difference);
                return (((int)result.TotalHours).ToString() + "小时" + result.Minutes.ToString() + "分" + result.Seconds.ToString() + "秒").ToString();
            }
            else
            {
                // This exact text is what the unload methods compare against to decide that ageing
                // is complete.
                return "0小时0分0秒";
            }
        }

        /// <summary>
        /// Unloads serial-number products as passed. Any paused entry rejects the whole call, and
        /// each product must have finished its ageing time.
        /// </summary>
        public virtual  void SnPassDown(List<WipQueryInfo> wipQueryInfos)
        {
            if (wipQueryInfos.Any(p => p.ExecutionStatus == 1)) throw new ValidationException("当前扫描产品条码已暂停，重启后再执行下架".L10N());

            var wipSns = wipQueryInfos.Where(p => p.ExecutionStatus == 0).Select(p => p.Sn).ToList();
            if (!(wipSns.Count() > 0)) throw new ValidationException("当前扫描产品条码不存在进行中的老化记录，禁止下架".L10N());

            var records = Query<AgeingRecord>().Where(p =>
            wipSns.Contains(p.Sn) && !p.IsFinish && p.ExecutionStatus == ExecutionStatus.Execute && p.IsNoSn == false).ToList(null, new EagerLoadOptions()
.LoadWith(AgeingRecord.WorkOrderProperty)); //查询出对应产品条码的老化记录

            var recordDics = records.GroupBy(p => p.Sn).ToDictionary(p => p.Key, s => s.FirstOrDefault());
            var dbTime = RF.Find<AgeingRecord>().GetDbTime();

            EntityList<AgeingRecord> agings = new EntityList<AgeingRecord>();
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                foreach (var info in wipQueryInfos)
                {
                    if (info.ExecutionStatus != 0) continue;
                    if (!recordDics.TryGetValue(info.Sn, out var recordInfo)) throw new ValidationException("不存在产品条码为【{0}】的老化记录，禁止下架".L10nFormat(info.Sn));
                    if (!recordInfo.AgingDuration.HasValue)
                    {
                        throw new ValidationException("产品【{0}】未维护老化时间，禁止下架".L10nFormat(info.Sn));

                    }
                    var remainTime = ComputeAgeingRecordEndTime(recordInfo, dbTime);
                    if (remainTime != "0小时0分0秒")
                    {
                        throw new ValidationException("产品【{0}】未到老化时间，禁止下架".L10nFormat(info.Sn));

                    }

                    if (recordInfo.WorkOrder == null)
                    {
                        throw new ValidationException("找不到相应的工单信息".L10N());

                    }
                    //报工
                    AppRuntime.Service.Resolve<IWipTaskReport>().BarocdeTaskReport(info.Sn, recordInfo.WorkOrder.No, info.ProcessId, info.EmployeeId, info.StationId, true, 0, null, 1);

                    recordInfo.IsFinish = true;
                    recordInfo.Result = RecordState.Qualified;
                    recordInfo.ExecutionStatus = ExecutionStatus.Finish;

                    agings.Add(recordInfo);
                }
                agings.Save();
                scope.Complete();
            }
            // Messages are sent only after commit, so a failed unload sends nothing.
            var msg = new List<AgeingRecordPairMsg>();
            foreach (var aging in agings)
            {
                msg.Add(new AgeingRecordPairMsg { WorkOrderId = aging.WorkOrderId, Sn = aging.Sn, RecordId = aging.Id });
            }

            AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new AgeingRecordMsg
            {
                Msg = msg
            });


            // One notification per work order and process pair, not one per record.
            var dics = agings.GroupBy(p => new { p.WorkOrderId, p.ProcessId }).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var key in dics)
            {
                AppRuntime.Service.Resolve<ISamplingInspBill>().SamplingSendFeiShu(key.Key.WorkOrderId, key.Key.ProcessId, false);
            }
        }

        /// <summary>
        /// Non-serial counterpart of SnPassDown. Records are matched by Id, and the line quantity
        /// is what gets reported.
        /// </summary>
        public virtual void NoSnPassDown(List<WipQueryInfo> wipQueryInfos)
        {
            if (wipQueryInfos.Any(p => p.ExecutionStatus == 1)) throw new ValidationException("当前扫描工单已暂停，重启后再执行下架".L10N());

            var recordIds = wipQueryInfos.Where(p => p.ExecutionStatus == 0).Select(p => p.RecordId).ToList();
            if (!(recordIds.Count() > 0)) throw new ValidationException("当前扫描工单不存在进行中的老化记录，禁止下架".L10N());

            var records = Query<AgeingRecord>().Where(p =>
            recordIds.Contains(p.Id) && !p.IsFinish && p.ExecutionStatus == ExecutionStatus.Execute && p.IsNoSn == true).ToList(null, new EagerLoadOptions()
.LoadWith(AgeingRecord.WorkOrderProperty)); //查询出对应的老化记录

            var recordDics = records.ToDictionary(p => p.Id);
            var dbTime = RF.Find<AgeingRecord>().GetDbTime();

            EntityList<AgeingRecord> agings = new EntityList<AgeingRecord>();
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                foreach (var info in wipQueryInfos)
                {
                    if (info.ExecutionStatus != 0) continue;
                    if (!recordDics.TryGetValue(info.RecordId, out var recordInfo)) throw new ValidationException("不存在Id为【{0}】的老化记录，禁止下架".L10nFormat(info.RecordId));
                    if (!recordInfo.AgingDuration.HasValue)
                    {
                        throw new ValidationException("工单【{0}】未维护老化时间，禁止下架".L10nFormat(info.WoNo));

                    }
                    var remainTime = ComputeAgeingRecordEndTime(recordInfo, dbTime);
                    if (remainTime != "0小时0分0秒")
                    {
                        throw new ValidationException("工单【{0}】未到老化时间，禁止下架".L10nFormat(info.WoNo));

                    }

                    if (recordInfo.WorkOrder == null)
                    {
                        throw new ValidationException("找不到相应的工单信息".L10N());

                    }
                    //报工
                    AppRuntime.Service.Resolve<IWipTaskReport>().BarocdeTaskReport("",info.WoNo, info.ProcessId, info.EmployeeId, info.StationId, true, 0, null,info.Qty);

                    recordInfo.IsFinish = true;
                    recordInfo.Result = RecordState.Qualified;
                    recordInfo.ExecutionStatus = ExecutionStatus.Finish;

                    agings.Add(recordInfo);
                }
                agings.Save();
                scope.Complete();
            }
            var msg = new List<AgeingRecordPairMsg>();
            foreach (var aging in agings)
            {
                msg.Add(new AgeingRecordPairMsg { WorkOrderId = aging.WorkOrderId, Sn = aging.Sn, RecordId = aging.Id });
            }

            AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new AgeingRecordMsg
            {
                Msg = msg
            });


            var dics = agings.GroupBy(p => new { p.WorkOrderId, p.ProcessId }).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var key in dics)
            {
                AppRuntime.Service.Resolve<ISamplingInspBill>().SamplingSendFeiShu(key.Key.WorkOrderId, key.Key.ProcessId, false);
            }
        }

        /// <summary>
        /// 老化不合格扫描产品条码
        /// </summary>
        /// <param name="sn">产品条码</param>
        [ApiService("老化不合格扫描产品条码")]
        public virtual void FailScanSn([ApiParameter("产品条码")] string sn)
        {
            // Checks that the barcode exists and is still loaded. Nothing is changed.
            if (sn.IsNullOrWhiteSpace()) throw new ValidationException("扫描条码【{0}】不能为空！".L10nFormat(sn));
            var sns = AppRuntime.Service.Resolve<Barcodes.BarcodeController>().GetBarcode(sn);
            if (sns == null) throw new ValidationException("条码【{0}】不存在！".L10nFormat(sn));
            var record = Query<AgeingRecord>().Where(p => p.Sn == sn && !p.IsFinish).FirstOrDefault();
            if (record == null) throw new ValidationException("产品【{0}】未上架，无法下架！".L10nFormat(sn));
        }
        /// <summary>
        /// 老化不合格下架
        /// </summary>
        /// <param name="wipInfo"></param>
        /// <param name="defectInfos"></param>
        [ApiService("老化不合格下架")]
        public virtual void FailDownShelves([ApiParameter("采集查询信息")] WipQueryInfo wipInfo, [ApiParameter("老化缺陷信息")] List<AgeingDefectInfo> defectInfos)
        {
            // Unloads one product as failed. The defect descriptions are stored as a comma-joined
            // code, and the photos are saved to the record.
            if (wipInfo.ExecutionStatus == 1) throw new ValidationException("当前扫描产品条码已暂停，重启后再执行下架".L10N());

            AppRuntime.Service.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);

            if (wipInfo.Sn.IsNullOrWhiteSpace()) throw new ValidationException("扫描条码【{0}】不能为空！".L10nFormat(wipInfo.Sn));
            var sns = AppRuntime.Service.Resolve<Barcodes.BarcodeController>().GetBarcode(wipInfo.Sn);
            if (sns == null) throw new ValidationException("条码【{0}】不存在！".L10nFormat(wipInfo.Sn));
            var record = Query<AgeingRecord>().Where(p => p.Sn == wipInfo.Sn && !p.IsFinish).FirstOrDefault();
            if (record == null) throw new ValidationException("产品【{0}】未上架，无法下架！".L10nFormat(wipInfo.Sn));
            // Unknown defect ids are dropped silently, because only matching descriptions are
            // joined.
            var defectIds = defectInfos.Select(p => p.DefectId).Distinct().ToList();
            var defectNames = Query<Defect>().Where(p => defectIds.Contains(p.Id)).Select(p => p.Description).ToList();
            using (var scope = DbAccesserFactory.TransactionScope("MES"))
            {
                record.IsFinish = true;
                record.Result = RecordState.UnQualified;
                record.ExceptionCode = String.Join(",", defectNames); ;
                record.Save();

                var defectFiles = defectInfos.SelectMany(p => p.DefectFiles).ToList();
                SaveAgeingDefectAttachment(defectFiles, record);

                scope.Complete();
            }
            var msg = new List<AgeingRecordPairMsg>();
            msg.Add(new AgeingRecordPairMsg { WorkOrderId = record.WorkOrderId, Sn = record.Sn, RecordId = record.Id });
            AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(new AgeingRecordMsg
            {
                Msg = msg
            });
        }

        private void SaveAgeingDefectAttachment(List<AgeingDefectFileInfo> files, AgeingRecord record)
        {
            foreach (var fileinfo in files)
            {
                string fileName = fileinfo.FileName;
                string file = fileinfo.DataURL;
                // Files without a comma are skipped. The data-URL prefix up to the first comma is
                // removed before decoding.
                if (file.IndexOf(",") != -1)
                {
                    var attachment = new AgeingRecordAttachment();
                    file = file.Substring(file.IndexOf(",") + 1);
                    byte[] bytes = Convert.FromBase64String(file);
                    attachment.FileExtesion = ".png";
                    attachment.FileName = fileName; ;
                    int index = file.IndexOf('=');
                    if (file.IndexOf('=') != -1)
                        file = file.Substring(0, index);
                    var str = file.Length;
                    // Size is estimated from base64 length as about three quarters, after removing
                    // the padding. Example: 4000 chars gives 4000 - 1000 = 3000 bytes, about 2.93
                    // kb.
                    var fileSize = Math.Round((str - (str / 8) * 2) / 1024.0, 2);
                    attachment.FileSize = fileSize.ToString() + "kb";

                    attachment.Content = bytes;
                    attachment.OwnerId = record.Id;

                    attachment.PersistenceStatus = PersistenceStatus.New;
                    attachment.Save();
                }


            }
        }

        /// <summary>
        /// 获取设备参数
        /// </summary>
        /// <returns></returns>
        [ApiService("获取设备参数")]
        [return: ApiReturn("设备参数列表 EquipParameterInfo")]
        public virtual List<EquipParameterInfo> GetEquipParameter()
        {
            List<EquipParameterInfo> list = new List<EquipParameterInfo>()
            {
                new EquipParameterInfo()
                {
                    Name="环境温度"
                },
                  new EquipParameterInfo()
                {
                    Name="烘烤温度"
                },
                  new EquipParameterInfo()
                {
                    Name="测试参数1"
                },
                 new EquipParameterInfo()
                {
                    Name="测试参数2"
                },
                  new EquipParameterInfo()
                {
                    Name="测试参数3"
                },
                   new EquipParameterInfo()
                {
                    Name="测试参数4"
                },
                new EquipParameterInfo()
                {
                    Name="测试参数5"
                },
                 new EquipParameterInfo()
                {
                    Name="测试参数6"
                },
                   new EquipParameterInfo()
                {
                    Name="测试参数7"
                },
                new EquipParameterInfo()
                {
                    Name="测试参数8"
                }
            };
            return list;
        }
       /// <summary>
        /// 获取卡位参数
       /// </summary>
       /// <returns></returns>
        [ApiService("获取设备卡位参数")]
        [return: ApiReturn("设备卡位参数列表 EquipParameterInfo")]
        public virtual List<EquipParameterInfo> GetEquipCardParameter()
        {
            List<EquipParameterInfo> list = new List<EquipParameterInfo>()
            {
                new EquipParameterInfo()
                {
                    Name="温度"
                },
                  new EquipParameterInfo()
                {
                    Name="电流"
                },
                  new EquipParameterInfo()
                {
                    Name="电压"
                },
                  new EquipParameterInfo()
                {
                    Name="参数1"
                },
                 new EquipParameterInfo()
                {
                    Name="参数2"
                },
                  new EquipParameterInfo()
                {
                    Name="参数3"
                },
                   new EquipParameterInfo()
                {
                    Name="参数4"
                },
                new EquipParameterInfo()
                {
                    Name="参数5"
                },
                 new EquipParameterInfo()
                {
                    Name="参数6"
                },
                
            };
            return list;
        }
        /// <summary>
        /// 根据多车间获取设备列表
        /// </summary>
        /// <param name="queryInfo">查询信息</param>
        /// <returns></returns>
        [ApiService("根据多车间获取设备列表")]
        [return: ApiReturn("分页设备信息 PagingBaseDataInfo")]
        public virtual PagingBaseDataInfo GetPagingEquipAccountsByWorkShopIds([ApiParameter("产线查询信息")] WipResourceQueryInfo queryInfo)
        {
            var pagingInfo = new PagingInfo()
            {
                PageNumber = queryInfo.PageNumber ?? 1,
                PageSize = queryInfo.PageSize ?? int.MaxValue - 1,
                IsNeedCount = true
            };
            // Only equipment bound to an ageing process in the requested workshops is listed.
            var processStepQuery = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByExpression(p => p.Process.Type == (ProcessType?)ProcessType.Age&& queryInfo.WorkShopIdList.Contains(p.WorkShopId ));
            List<BaseDataInfo> infos = new List<BaseDataInfo>();
            processStepQuery.ForEach(e =>
            {
                infos.Add(new BaseDataInfo
                {
                    Id = e.Id,
                    Code = e.Code,
                    Name = e.Name,
                });
            });
            PagingBaseDataInfo dataInfo = new PagingBaseDataInfo()
            {
                PageNumber = pagingInfo.PageNumber,
                PageSize = pagingInfo.PageSize,
                TotalCount = processStepQuery.TotalCount
            };
            dataInfo.DataInfos.AddRange(infos);
            return dataInfo;
        }

        /// <summary>
        /// 获取设备列表
        /// </summary>
        /// <param name="queryInfo">查询信息</param>
        /// <returns></returns>
        [ApiService("获取设备信息")]
        [return: ApiReturn("设备信息统计 EquipAccountTotalInfo")]
        public virtual EquipAccountTotalInfo GetEquipAccountInfo([ApiParameter("设备查询信息")] EquipAccountQueryInfo queryInfo)
        {
            // In demo mode the dashboard data comes from the demo controller.
            if(DataUtils.IsDemoDashboard()) return AppRuntime.Service.Resolve<AgeingDashboardController>().GetEquipAccountInfo(queryInfo);
                var equipAccountQuery = AppRuntime.Service.Resolve<EquipController>().GetEquipAccountsByExpression(p => p.Process.Type == (ProcessType?)ProcessType.Age && queryInfo.EquipAccountIdList.Contains(p.Id));

            var records = Query<AgeingRecord>().Where(p => queryInfo.EquipAccountIdList.Contains(p.EquipAccountId) && !p.IsFinish).ToList();

            EquipAccountTotalInfo totalInfo = new EquipAccountTotalInfo();
            totalInfo.AbnormalQty = 0;
            foreach (var equipAccount in equipAccountQuery)
            {
                EquipAccountInfo info = new EquipAccountInfo();
                // An equipment counts as in use while it has any unfinished record.
                if (records.Any(p => p.EquipAccountId == equipAccount.Id))
                {
                    info.UseState = "使用中";
                    totalInfo.UseQty++;
                }

                else
                {
                    info.UseState = "闲置";
                    totalInfo.UnusedQty++;
                }
                var pictrue = equipAccount.GetPhoto();
                // Photo bytes are turned into text with the default encoding.
                if (pictrue != null) info.Picture = Encoding.Default.GetString(pictrue);
                info.EquipAccountId = equipAccount.Id;
                info.Code = equipAccount.Code;


                info.RunState = "正常";


                int parameterCount = 0;
                foreach (var parameter in queryInfo.Parameters)
                {
                    parameterCount++;
                    info.Parameters.Add(new EquipParameterInfo()
                    {
                        Name = parameter.Name,
                        Content = "内容" + parameterCount
                    });
                }
                totalInfo.EquipAccounts.Add(info);
                totalInfo.TotalQty++;
            }
            return totalInfo;
        }

        /// <summary>
        /// 获取卡位信息
        /// </summary>
        /// <param name="equipId">设备ID</param>
        /// <param name="parameters">设备卡位参数列表</param>
        /// <returns></returns>
        [ApiService("获取卡位信息")]
        [return: ApiReturn("卡位信息统计 CardSnInfo")]
        public virtual CardSnTotalInfo GetCardSnInfo([ApiParameter("设备ID")] double equipId, [ApiParameter("设备卡位参数列表")] List<EquipParameterInfo> parameters)
        {
            if (DataUtils.IsDemoDashboard()) return AppRuntime.Service.Resolve<AgeingDashboardController>().GetCardSnInfo(equipId, parameters);

            var account = GetById<EquipAccount>(equipId);
            if (account == null) throw new ValidationException("ID为[{0}]的设备不存在".L10nFormat(equipId));
            var records = Query<AgeingRecord>().Where(p => p.EquipAccountId == account.Id && !p.IsFinish).ToList();
            var locations = Query<EquipAccountLocation>().Where(p => p.EquipAccountId == account.Id).ToList();

            var _itemIds = records.Select(p => p.ItemId).Distinct().ToList();
            var itemIds = new List<double?>();
            _itemIds.ForEach(p => itemIds.Add(p));

            var _processIds = records.Select(p => p.ProcessId).Distinct().ToList();
            var processIds = new List<double?>();
            _processIds.ForEach(p => processIds.Add(p));

            var processDurations = Query<ProcessDuration>().Where(p => itemIds.Contains(p.ProductId) && processIds.Contains(p.ProcessId)).ToList();

            CardSnTotalInfo totalInfo = new CardSnTotalInfo();
            totalInfo.Code = account.Code;
            totalInfo.AbnormalQty = 0;
            var now = RF.Find<AgeingRecord>().GetDbTime();
            foreach (var location in locations)
            {
                CardSnInfo info = new CardSnInfo();
                info.CardSn = location.Stance;

                info.RunState = "正常";
                var record = records.FirstOrDefault(p => p.CardSn == location.Stance);
                if (record == null)
                {
                    totalInfo.UnusedQty++;
                    info.UseState = "闲置";
                }

                else
                {
                    // Duration here is matched by product and process, not by model. With no match
                    // it is 0, so the remaining time goes negative and IsNegative is set.
                    var processDuration = processDurations.FirstOrDefault(p => p.ProductId == record.ItemId && p.ProcessId == record.ProcessId);
                    var dur = processDuration == null ? 0 : processDuration.Durations;

                    totalInfo.UseQty++;
                    info.UseState = "使用中";
                    // Remaining hours are the duration minus the hours since begin, with pauses
                    // not subtracted. Example: 12 h begun 5 h ago gives 7.
                    var remainDuration = dur - (decimal)(now - record.BeginTime).TotalHours;
                    info.SurplusTime = remainDuration;
                    info.IsNegative = remainDuration < 0;
                    info.Sn = record.Sn;
                    info.ItemCode = record.Item.Code;
                }


                int parameterCount = 0;
                foreach (var parameter in parameters)
                {
                    parameterCount++;
                    info.Parameters.Add(new EquipParameterInfo()
                    {
                        Name = parameter.Name,
                        Content = "内容" + parameterCount
                    });
                }
                totalInfo.CardSns.Add(info);
                totalInfo.TotalQty++;
            }
            return totalInfo;
        }
        public virtual EntityList<AgeingRecord> GetAgeingRecords(AgeingRecordCriteria criteria)
        {
            var querier = Query<AgeingRecord>();
            // The filters are applied to the same querier one after another, so all of them must
            // match.
            if (criteria.WorkOrderId.HasValue) querier.Where(p => p.WorkOrderId == criteria.WorkOrderId);
            if (criteria.Sn.IsNotEmpty()) querier.Where(p => p.Sn.Contains(criteria.Sn));
            if (criteria.EquipAccountNo.IsNotEmpty()) querier.Where(p => p.EquipAccount.Code.Contains(criteria.EquipAccountNo));
            if (criteria.AgeingDate.BeginValue.HasValue) querier.Where(p => p.BeginTime >= criteria.AgeingDate.BeginValue);
            // The end-date bound is compared against the planned EndTime, not the actual unload
            // time.
            if (criteria.AgeingDate.EndValue.HasValue) querier.Where(p => p.EndTime <= criteria.AgeingDate.EndValue);
            if (criteria.Batch.IsNotEmpty()) querier.Where(p => p.Batch.Contains(criteria.Batch));
            return querier.ToList(criteria.PagingInfo,
            new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
