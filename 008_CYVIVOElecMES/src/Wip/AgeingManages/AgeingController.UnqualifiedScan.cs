/*
 * Finds and checks products for taking off ageing equipment as failed units. The scan methods look
 * up open (IsFinish false) AgeingRecord rows, by product serial number or by equipment code, and
 * return one WipQueryInfo per record, with remaining time measured against the time read from the
 * database. A scanned code is tried as an equipment account first and is treated as a product
 * barcode only when no equipment matches. Equipment paths require the WaitingForMaterialChange
 * state and a link to the requested process. SnUnQualifiedDownShelves then takes the scanned list
 * and the defect details and routes them by collection mode. ValidateFailInfo checks one defect
 * entry against its work order.
 */
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Barcodes;
using CYVIVO.Core.Equipments;
using CYVIVO.Core.Enums;
using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.Enums;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MES;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.ApiModels;
using CYVIVO.MES.WIP.Moves;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    /// <summary>
    /// 老化拉
    /// </summary>
    public partial class AgeingController : WipController
    {
        [ApiService("老化不合格扫描下架-序列号采集模式")]
        [return: ApiReturn("老化下架返回扫描信息列表 List<WipQueryInfo>")]
        public virtual List<WipQueryInfo> UnQualifiedScanSn([ApiParameter("产品条码")] string productSn, [ApiParameter("采集查询信息")] WipQueryInfo wipInfo)
        {
            // Every query below runs inside the DataAuths.LoadAll() scope, which is disposed when
            // the method returns or throws.
            using (DataAuths.LoadAll())
            {
                List<WipQueryInfo> productInfos = new List<WipQueryInfo>();
                // The request is checked before any lookup. In the serial-number branch the same
                // wipInfo object is filled in and returned as the only list item.
                AppService.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
                // The equipment lookup comes first, so a code that matches an equipment account
                // takes the equipment branch even if it is also a product barcode.
                var equipAccount = AppService.Resolve<EquipAccountController>().GetEquipAccountsByCode(productSn);
                if (equipAccount == null)//产品条码
                {
                    // In no-serial mode only equipment codes are accepted, so an unmatched code is
                    // reported as a missing device rather than a missing barcode.
                    if (wipInfo.IsNoSn)
                        throw new ValidationException("设备【{0}】不存在！".L10nFormat(productSn));

                    var barcode = AppService.Resolve<BarcodeController>().GetBarcode(productSn);
                    if (barcode == null) throw new ValidationException("条码【{0}】不存在！".L10nFormat(productSn));
                    // Only an unfinished record counts as "on the shelf". View properties are
                    // eager-loaded for the remaining-time calculation and the copied fields.
                    var record = Query<AgeingRecord>().Where(p => p.Sn == productSn && p.IsFinish == false).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                    if (record == null) throw new ValidationException("产品【{0}】未上架,不允许下架".L10nFormat(productSn));

                    // Any finished record for the same Sn blocks the scan, even though an open
                    // record was just found.
                    var record1 = Query<AgeingRecord>().Where(p => p.Sn == record.Sn && p.IsFinish == true).FirstOrDefault();
                    if (record1 != null) throw new ValidationException("产品【{0}】已下架,不允许再次下架".L10nFormat(productSn));
                    // Remaining time is computed against the database time rather than the local
                    // clock.
                    var dbTime = RF.Find<AgeingRecord>().GetDbTime();
                    wipInfo.RemainTime = ComputeAgeingRecordEndTime(record, dbTime);
                    wipInfo.Sn = productSn;
                    wipInfo.ExecutionStatus = (int)record.ExecutionStatus;
                    wipInfo.RecordId = record.Id;
                    wipInfo.WoNo = record.WoNo;
                    // A serial number stands for exactly one unit, so Qty is fixed at 1 instead of
                    // being read from the record.
                    wipInfo.Qty = 1;
                    productInfos.Add(wipInfo);
                }
                else
                {
                    // The equipment must be waiting for material change. Any other state is
                    // rejected, and its label appears in the message.
                    if (equipAccount.UseState != AccountUseState.WaitingForMaterialChange) throw new ValidationException("设备状态为【{0}】！".L10nFormat(equipAccount.UseState.ToLabel()));

                    // The process links are loaded into memory and reduced to their process ids.
                    // The scan's ProcessId must be one of them.
                    var equipAccountProcesses = Query<EquipAccountProcess>().Where(p => p.EquipAccountId == equipAccount.Id).ToList().Select(p => p.ProcessId);
                    if (!equipAccountProcesses.Contains(wipInfo.ProcessId))
                    {
                        throw new ValidationException("设备【{0}】不属于当前工序".L10nFormat(equipAccount.Code));
                    }
                    // Exactly one of the two WhereIf filters applies, so only records collected in
                    // the same mode (with or without serial numbers) as the request are returned.
                    var ageingRecords = Query<AgeingRecord>().Where(p => p.EquipAccountId == equipAccount.Id && p.IsFinish == false)
                                                             .WhereIf(wipInfo.IsNoSn, p => p.IsNoSn == true)
                                                             .WhereIf(!wipInfo.IsNoSn, p => p.IsNoSn == false)
                                                            .ToList(new EagerLoadOptions().LoadWithViewProperty());
                    if (!ageingRecords.Any())
                    {
                        throw new ValidationException("设备【{0}】未上架序列号产品！".L10nFormat(equipAccount.Code));
                    }
                    // A rack holding several work orders cannot be taken down as a whole. For
                    // example, open records for two different WoNo values give a distinct count of
                    // 2 and are rejected.
                    if (ageingRecords.Select(p => p.WoNo).Distinct().Count() > 1) throw new ValidationException("设备【{0}】上存在不同工单的序列号，请扫描序列号进行下架！".L10nFormat(equipAccount.Code));
                    // The time is read once, so every record in the loop is measured against the
                    // same instant.
                    var dbTime = RF.Find<AgeingRecord>().GetDbTime();
                    foreach (var ageingRecord in ageingRecords)
                    {
                        // Each record gets its own result object. Operator and station context is
                        // copied from the request, and quantity, status, Sn and record id come
                        // from the record.
                        var info = new WipQueryInfo()
                        {
                            WoNo = ageingRecord.WoNo,
                            Qty = ageingRecord.Qty,
                            EmployeeId = wipInfo.EmployeeId,
                            ProcessId = wipInfo.ProcessId,
                            ProcessType = wipInfo.ProcessType,
                            StationId = wipInfo.StationId,
                            ResourceId = wipInfo.ResourceId,
                            ExecutionStatus = (int)ageingRecord.ExecutionStatus,
                            IsNoSn = wipInfo.IsNoSn,
                            RecordId = ageingRecord.Id,
                            Sn = ageingRecord.Sn,
                        };
                        info.RemainTime = ComputeAgeingRecordEndTime(ageingRecord, dbTime);
                        productInfos.Add(info);
                    }
                }
                return productInfos;
            }
        }

        /// <summary>
        /// 设备条码下架
        /// </summary>
        [ApiService("老化下架-不合格扫描设备条码")]
        [return: ApiReturn("老化方式")]
        public virtual void FailDownScanEquipAccount([ApiParameter("采集查询信息")] WipQueryInfo wipInfo)
        {
            // This method returns nothing. It only validates, and any failed check surfaces to the
            // caller as a ValidationException.
            AppService.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
            var equipAccount = AppService.Resolve<EquipAccountController>().GetEquipAccountsByCode(wipInfo.Sn);
            if (equipAccount == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(wipInfo.Sn));
            // It applies the same state rule as the scan methods, but the message adds that
            // take-down is forbidden.
            if (equipAccount.UseState != AccountUseState.WaitingForMaterialChange) throw new ValidationException("设备状态为【{0}】，禁止下架！".L10nFormat(equipAccount.UseState.ToLabel()));
            var equipAccountProcesses = RF.GetAll<EquipAccountProcess>().Where(p => p.EquipAccountId == equipAccount.Id).ToList().Select(p => p.ProcessId);
            if (!equipAccountProcesses.Contains(wipInfo.ProcessId)) throw new ValidationException("设备【{0}】不属于当前工序".L10nFormat(equipAccount.Code));
        }

        /// <param name="woNo">工单号</param>
        /// <param name="equipAccountCode">设备编码</param>
        [ApiService("老化不合格扫描下架-无序列号采集模式")]
        [return: ApiReturn("老化下架返回扫描信息列表 List<WipQueryInfo>")]
        public virtual List<WipQueryInfo> UnQualifiedScanWo([ApiParameter("工单号")] string woNo, [ApiParameter("设备编码")] string equipAccountCode, [ApiParameter("采集查询信息")] WipQueryInfo wipInfo)
        {
            List<WipQueryInfo> productInfos = new List<WipQueryInfo>();
            AppService.Resolve<MoveController>().ValidateWipQueryInfo(wipInfo);
            var equipAccount = AppService.Resolve<EquipAccountController>().GetEquipAccountsByCode(equipAccountCode);
            if (equipAccount == null) throw new ValidationException("设备【{0}】不存在！".L10nFormat(equipAccountCode));
            if (equipAccount.UseState != AccountUseState.WaitingForMaterialChange) throw new ValidationException("设备状态为【{0}】！".L10nFormat(equipAccount.UseState.ToLabel()));
            var equipAccountProcesses = Query<EquipAccountProcess>().Where(p => p.EquipAccountId == equipAccount.Id).ToList().Select(p => p.ProcessId);
            if (!equipAccountProcesses.Contains(wipInfo.ProcessId))
            {
                throw new ValidationException("设备【{0}】不属于当前工序".L10nFormat(equipAccount.Code));
            }
            // The records are narrowed to no-serial rows of one work order, matched through
            // WorkOrder.No. Because of this, the mixed-work-order check used in UnQualifiedScanSn
            // is not needed here.
            var ageingRecords = Query<AgeingRecord>().Where(p => p.EquipAccountId == equipAccount.Id && p.IsFinish == false)
                                                            .Where(p => p.IsNoSn == true && p.WorkOrder.No == woNo).ToList(new EagerLoadOptions().LoadWithViewProperty());
            // An empty result means either no open no-serial records on this equipment or none for
            // this work order. The message names both.
            if (!ageingRecords.Any())
            {
                throw new ValidationException("设备【{0}】工单【{1}】未上架无序列号产品！".L10nFormat(equipAccount.Code, woNo));
            }
            // As in the other scan, one database time is shared by all returned records.
            var dbTime = RF.Find<AgeingRecord>().GetDbTime();
            foreach (var ageingRecord in ageingRecords)
            {
                var info = new WipQueryInfo()
                {
                    WoNo = ageingRecord.WoNo,
                    Qty = ageingRecord.Qty,
                    EmployeeId = wipInfo.EmployeeId,
                    ProcessId = wipInfo.ProcessId,
                    ProcessType = wipInfo.ProcessType,
                    StationId = wipInfo.StationId,
                    ResourceId = wipInfo.ResourceId,
                    ExecutionStatus = (int)ageingRecord.ExecutionStatus,
                    IsNoSn = wipInfo.IsNoSn,
                    RecordId = ageingRecord.Id,
                    Sn = ageingRecord.Sn,
                };
                info.RemainTime = ComputeAgeingRecordEndTime(ageingRecord, dbTime);
                productInfos.Add(info);
            }
            return productInfos;
        }

        [ApiService("老化不合格下架")]
        [return: ApiReturn("")]
        public virtual void SnUnQualifiedDownShelves([ApiParameter("上架信息列表")] List<WipQueryInfo> wipQueryInfos, [ApiParameter("不良信息列表")]List<FailInfo> failInfos, [ApiParameter("机器不良数")] decimal failQty)
        {
            // Defect details are required on both paths, and the machine fail quantity must be
            // positive even when it ends up unused.
            if (!failInfos.Any()) throw new ValidationException("请填写物料不良明细！".L10N());
            if (failQty <= 0) throw new ValidationException("机器不良数必须大于0！".L10N());
            // A single IsNoSn item routes the whole list to the no-serial path. For example, a
            // list with one no-serial entry and three serial entries goes to NoSnUnQualifiedDown.
            // Only that path receives failQty.
            if (wipQueryInfos.Any(p => p.IsNoSn))
            {
                NoSnUnQualifiedDown(wipQueryInfos, failInfos, failQty);
            }
            else
            {
                SnUnQualifiedDown(wipQueryInfos, failInfos);
            }
        }

        [ApiService("老化不合格下架-录入物料校验")]
        public virtual void ValidateFailInfo([ApiParameter("不良信息")] FailInfo failInfo, [ApiParameter("工单Id")] string woNo)
        {
            // The woNo argument is matched against the work order number, not an Id. The first
            // match is used.
            var workOrder = Query<WorkOrder>().Where(p => p.No == woNo).FirstOrDefault();
            if (workOrder == null) throw new ValidationException("工单号不存在");
            // The single FailInfo is wrapped in a one-element list of view models so it can go
            // through the same work-order fail-list validation, which is keyed by the work order's
            // Id.
            var failModel = new List<ProcessEquipParamFailViewModel>();
            failModel.Add(new ProcessEquipParamFailViewModel()
            {
                ItemId = failInfo.ItemId,
                PoorQty = failInfo.PoorQty,
                PoorDesc = failInfo.PoorDesc,
                FailReason = failInfo.FailReason,
                ProductBatchId = failInfo.ProductBatchId
            });
            this.ValidateWorkOrderFailList(failModel, workOrder.Id);
        }
    }
}
