/*
 * Energy-record operations for production notes: auditing electricity records into work reporting,
 * summing consumption per note and energy type, creating open records for a note's instruments,
 * and recalculating per-unit consumption. GenerateEnergyRecords creates records with zero total
 * and a start time taken from ECEMS data, and ReportEnergy later fills them. AuditEnergyRecord
 * turns each record's adjusted electricity into a reporting event and marks the record audited,
 * one transaction per record. UpdateAloneConsume divides consumption by the finished quantity of
 * linked silk or lawn work orders and returns a summary message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Services;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Domain;
using CYVIVO.MES.Instruments;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Resources.Employees;
using System.Data;
using CYVIVO.EventMessages.ECEMS;
using CYVIVO.Tech.Processs;
using CYVIVO.MES.InstrumentDaqs;
using CYVIVO.MES.RatedEnergyMaints;
using CYVIVO.Core.Common;
using CYVIVO.EventMessages.ECEMS.Datas;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.Domain.Validation;
using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;

namespace CYVIVO.MES.EnergyRecords
{
    public partial class EnergyRecordController : DomainController
    {
        #region 审核能源记录

        /// <summary>
        /// 审核能源记录
        /// </summary>
        public virtual void AuditEnergyRecord(List<double> energyRecordIds)
        {
            // Ids with no matching record are simply absent from the list and raise no error.
            var energyRecords = this.Query<EnergyRecord>()
                                .Where(p => energyRecordIds.Contains(p.Id))
                                .ToList(new EagerLoadOptions());

            // Default record time, read once; each record starts from it and uses its own
            // EndTime when it has one.
            var dbTime = Repo<EnergyRecord>().GetDbTime(); //记录时间

            // Work group of the current user's employee, null when no employee is found; the same
            // value goes into every event built below.
            var workGroupId = RF.GetById<Employee>(AppRuntime.Identity.Id)?.WorkGroupId;//工作组ID

            // Each record gets its own transaction scope. A failed check throws out of the loop
            // before Complete, so the current record's work is not committed, while records
            // completed earlier stay audited.
            foreach (var energyRecord in energyRecords)
            {
                using (var scope = DbAccesserFactory.TransactionScope())
                {
                    // Only electricity records qualify, since the adjusted value is reported as
                    // Electricity in the event.
                    if (energyRecord.EnergyType != EnergyType.Electricity)
                        throw new ValidationException("请选择【能源类型】是【电】的数据进行审核".L10N());

                    var productionNote = this.Query<ProductionNote>()
                                  .Where(p => p.Id == energyRecord.ProductionNoteId)
                                  .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                    if (productionNote == null)
                        throw new ValidationException("没有找到Id【{0}】的通知单".L10nFormat(energyRecord.ProductionNoteId));

                    //工序信息
                    var processId = productionNote.ProcessId;
                    // The process is required because ProcessId.Value is copied into the event.
                    if (!processId.HasValue)
                        throw new ValidationException("通知单【{0}】没有工序".L10nFormat(productionNote.No));

                    if (productionNote.NoteType != ProdNoteType.Silk)
                        throw new ValidationException("请选择草丝的【通知单号】进行审核".L10N());

                    //能源记录未审核条件验证
                    if (energyRecord.AuditState == AuditState.Audited)
                    {
                        // A record already audited is rejected, so this method produces at most
                        // one reporting event per record.
                        throw new ValidationException("通知单【{0}】、机台号【{1}】，能源记录是【已审核】状态,"
                                                            .L10nFormat(energyRecord.ProductionNoteNo,
                                                            energyRecord.MachineNo));
                    }

                    //调整能耗验证
                    if (!energyRecord.AdjustConsume.HasValue || energyRecord.AdjustConsume <= decimal.Zero)
                    {
                        // AdjustConsume must be present and positive; null, zero and negative
                        // values all fail.
                        throw new ValidationException("通知单【{0}】、机台号【{1}】，【调整能耗】应该大于零,"
                                                            .L10nFormat(energyRecord.ProductionNoteNo,
                                                            energyRecord.MachineNo));
                    }

                    // The silk work-order link supplies WorkOrderId and OrderNo for the event; a
                    // note without one cannot be audited.
                    var silkRop = this.Query<SilkWOProdNote>()
                                  .Where(p => p.ProductionNoteId == energyRecord.ProductionNoteId)
                                  .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                    if (silkRop == null)
                        throw new ValidationException("没有找到【原料&草丝通知单】的工单".L10N());

                    // Record time falls back to the database time read before the loop and is
                    // replaced by EndTime when the record has one.
                    var recordTime = dbTime;

                    if (energyRecord.EndTime.HasValue)
                    {
                        recordTime = energyRecord.EndTime.Value;
                    }

                    // This starting shift is overwritten by both branches below.
                    WorkShift workShift = WorkShift.SundayOne;

                    // The weekday comes from recordTime, so the shift lookup follows the record's
                    // own day.
                    var week = recordTime.DayOfWeek;

                    // Sundays use their own shift lookup; every other day uses the general one.
                    if (week == DayOfWeek.Sunday)
                    {
                        workShift = Resolve<ZENNOTIABaseDataController>().GetCurrentSundayWorkShift(recordTime);
                    }
                    else
                    {
                        workShift = Resolve<ZENNOTIABaseDataController>().GetCurrentWorkShift(recordTime);
                    }

                    // The event carries no quantity and no persons: ReportingQty and PersonQty are
                    // zero, and the hours fields and labels are null. It reports only the adjusted
                    // electricity at the record time, with shift, work group, process and machine.
                    var msg = new WoReportDetailEvent
                    {
                        ProductionNoteId = productionNote.Id,
                        WorkOrderId = silkRop.WorkOrderId,
                        OrderNo = silkRop.WorkOrderNo,
                        ProcessId = productionNote.ProcessId.Value,
                        WorkGroupId = workGroupId,
                        Shift = workShift,
                        ReportingQty = 0,
                        WipResourceId = productionNote.MachineId,
                        ItemLabelId = null,
                        LawnWorkReportDetailId = null,
                        InspectionResult = null,
                        WorkingHours = null,
                        PersonQty = 0,
                        RestingTime = null,
                        MachineHours = null,
                        Electricity = energyRecord.AdjustConsume.Value,
                        RecordTime = recordTime
                    };

                    
                    // The reporting detail is saved before the audit flag is written, both inside
                    // the scope, so a failure in the update below leaves Complete unreached.
                    Resolve<IReportingDetail>().SaveReportingDetailFromEnergyRecord(msg);

                    // The in-memory flag is set as well, and the update below writes only the
                    // AuditState column of this record.
                    energyRecord.AuditState = AuditState.Audited;

                    DB.Update<EnergyRecord>()
                        .Set(p => p.AuditState, AuditState.Audited)
                        .Where(p => p.Id == energyRecord.Id)
                        .Execute();

                    // Complete is reached only after every check, the reporting save and the flag
                    // update have succeeded.
                    scope.Complete();
                }
            }
        }
        #endregion 审核能源记录

        #region 获取单件能耗

        /// <summary>
        /// 获取单件能耗
        /// </summary>
        public virtual IList<EnergyRecordAverageConsumeData> GetAverageConsumeDatas(List<double> noteIds)
        {
            // Sums AdjustConsume and TotalConsume in the query, grouped by note and energy type;
            // nothing here divides by a quantity, and notes with no records produce no rows.
            var totalConsumeDatas = this.Query<EnergyRecord>().Where(p => noteIds.Contains(p.ProductionNoteId))
                .GroupBy(p => new { p.ProductionNoteId, p.EnergyType })
                .Select(p => new
                {
                    ProductionNoteId = p.ProductionNoteId,
                    EnergyType = p.EnergyType,
                    AdjustConsume = FunctionExtension.SUM(p.AdjustConsume),
                    TotalConsume = FunctionExtension.SUM(p.TotalConsume)
                })
                .ToList<EnergyRecordAverageConsumeData>();

            return totalConsumeDatas;
        }

        #endregion 获取单件能耗

        #region 生成能耗记录

        /// <summary>
        /// 生成能耗记录
        /// </summary>
        /// <param name="productionNote">生产通知单,必须有值</param>
        /// <param name="instruments">仪表</param>
        public virtual void GenerateEnergyRecords(ProductionNote productionNote,
            EntityList<Instrument> instruments,EcemsBaseReturn ecemsBaseReturn)
        {
            // New records are collected and written together by one Save call after the loop.
            EntityList<EnergyRecord> energyRecords = new EntityList<EnergyRecord>();

            instruments.ForEach(instrument =>
            {
               // ecemsBaseReturn.data must not be null, because FirstOrDefault is called on it
               // directly. The first row for the instrument's circuit sets BeginTime, and database
               // time is used otherwise.
               var fisrtEcem = ecemsBaseReturn.data.FirstOrDefault(p => p.fCircuitid == instrument.CircuitNo);

                // EndTime is left unset and TotalConsume is zero, which are the conditions
                // ReportEnergy uses to find records it should fill.
                EnergyRecord newRecord = new EnergyRecord
                {
                    BeginTime = fisrtEcem == null? RepositoryFactory.Find<EnergyRecord>().GetDbTime() :fisrtEcem.fCollecttime,
                    ProductionNoteId = productionNote.Id,
                    EnergyType = instrument.EnergyType,
                    TotalConsume = decimal.Zero,

                    InstrumentId = instrument.Id,
                    AuditState = AuditState.Unaudited
                };

                energyRecords.Add(newRecord);
            });

            RepositoryFactory.Save(energyRecords);
        }

        #endregion 生成能耗记录

        #region 电耗报表更新方法

        /// <summary>
        /// Recomputes AloneConsume for the energy records of producing or finished notes whose
        /// process is named in processNames. Consumption is divided by the summed finished quantity
        /// of the note's linked silk or lawn work orders that are neither cancelled nor frozen.
        /// Returns a localized message with success and failure counts.
        /// </summary>
        public virtual string UpdateAloneConsume()
        {
            int successCount = 0;
            int errorCount = 0;
            string errorStr = string.Empty;

            // Matched exactly against Process.Name in the join below.
            List<string> processNames = new List<string> { "拉丝", "曲丝", "网丝" };

            EntityList<EnergyRecord> energyList = new EntityList<EnergyRecord>();
            EntityList<SilkWOProdNote> silkQueryList = new EntityList<SilkWOProdNote>();

            List<double> productionIds = Query<ProductionNote>()
                .Join<Process>((x, y) => x.ProcessId == y.Id && processNames.Contains(y.Name))
                .Where(p => p.State == ProdNoteState.Producing || p.State == ProdNoteState.Finish)
                .Select(p => p.Id)
                .ToList<double>()
                .ToList();

            // Each time the callback runs it gets a list of note ids, loads their energy records
            // and their silk links whose work order is neither cancelled nor frozen, and appends
            // both to the shared lists.
            productionIds.SplitDataExecute((List<double> Ids) =>
            {
                var pEnergyList = Query<EnergyRecord>()
                    .Where(p => Ids.Contains(p.ProductionNoteId))
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
                energyList.AddRange(pEnergyList);

                //查询工单被冻结及被取消通知单
                var cWoList =
                    Query<SilkWOProdNote>()
                        .Join<WorkOrder>((x, y) => x.WorkOrderId == y.Id && y.State != WorkOrderState.Cancel &&
                                                   y.State != WorkOrderState.Frozen)
                        .Where(p => Ids.Contains(p.ProductionNoteId))
                        .ToList(new EagerLoadOptions().LoadWithViewProperty());
                silkQueryList.AddRange(cWoList);

            }, 1000);

            // Keyed by note number, so each entry is filtered again by note id when it is used.
            var groupSilkQueryList = silkQueryList.GroupBy(m => m.ProductNoteNo).ToDictionary(m => m.Key, m => m.ToList());

            // The ids come from energy records, so a note with several records appears several
            // times.
            List<double> lawnProductionIds = energyList.Where(m => m.ProductionNote != null && m.ProductionNote.NoteType == ProdNoteType.LawnWorkShop).Select(m => m.ProductionNoteId).ToList();

            var lawnQueryList= lawnProductionIds.SplitContains(tmpIds =>
            {
                return Query<LawnWOProdNote>()
                .Join<LawnWorkOrder>((x, y) => x.LawnWorkOrderId == y.Id && y.State != WorkOrderState.Cancel &&
                                                   y.State != WorkOrderState.Frozen)
                .Where(p => tmpIds.Contains(p.ProductionNoteId))
                .ToList(new EagerLoadOptions().LoadWith(LawnWOProdNote.LawnWorkOrderProperty).LoadWithViewProperty());
            });

            // Lawn links are keyed by ProdNoteNoView and, like the silk ones, filtered again by
            // note id.
            var groupLawnQueryList = lawnQueryList.GroupBy(m => m.ProdNoteNoView).ToDictionary(m => m.Key, m => m.ToList());


            energyList.ForEach(energy =>
            {
                // Errors are caught per record, so one failure is counted and described while the
                // rest continue.
                try
                {
                    decimal finishQty = 0;
                    string mrpPerson = "";

                    if (energy.ProductionNote != null)
                    {
                        if (energy.ProductionNote.NoteType == ProdNoteType.Silk)
                        {
                            if (groupSilkQueryList.ContainsKey(energy.ProductionNoteNo))
                            {
                                var querySilkList = groupSilkQueryList[energy.ProductionNoteNo].Where(m => m.ProductionNoteId==energy.ProductionNoteId).ToList();

                                if (querySilkList.Count > 0)
                                {
                                    // The finished quantity is summed over all linked work orders,
                                    // and mrpPerson comes from the first link only.
                                    finishQty = querySilkList.Select(m => m.WorkOrder.FinishQty).Sum();

                                    mrpPerson = querySilkList.FirstOrDefault().WorkOrder.Product.MrpPerson;

                                    // Only products whose MrpPerson starts with "B" are
                                    // recalculated and saved; other records stay unchanged and are
                                    // not counted.
                                    if (mrpPerson.StartsWith("B"))
                                    {
                                        if (finishQty <= decimal.Zero)
                                        {
                                            energy.AloneConsume = null;
                                        }
                                        else
                                        {
                                            // Example: total 120, adjusted 90 and quantity 40 give
                                            // 3 first, then 2.25, because the adjusted value wins
                                            // when present. A zero or negative quantity clears
                                            // AloneConsume instead.
                                            energy.AloneConsume = Math.Round(energy.TotalConsume / finishQty, 3);

                                            if (energy.AdjustConsume.HasValue)
                                            {
                                                energy.AloneConsume = Math.Round(energy.AdjustConsume.Value / finishQty, 3);
                                            }
                                        }

                                        // Each record is saved on its own, and successCount counts
                                        // saves, not records examined.
                                        Repo<EnergyRecord>().Save(energy);
                                        successCount++;
                                    }
                                }
                            }
                        }
                        else if (energy.ProductionNote.NoteType == ProdNoteType.LawnWorkShop)
                        {
                            // The lawn branch repeats the silk rules but takes quantity and
                            // product from LawnWorkOrder.
                            if (groupLawnQueryList.ContainsKey(energy.ProductionNoteNo))
                            {
                                var queryLawnList = groupLawnQueryList[energy.ProductionNoteNo].Where(m=>m.ProductionNoteId==energy.ProductionNoteId).ToList();

                                if (queryLawnList.Count > 0)
                                {
                                    finishQty = queryLawnList.Select(m => m.LawnWorkOrder.FinishQty).Sum();

                                    mrpPerson = queryLawnList.FirstOrDefault().LawnWorkOrder.Product.MrpPerson;

                                    if (mrpPerson.StartsWith("B"))
                                    {
                                        if (finishQty <= decimal.Zero)
                                        {
                                            energy.AloneConsume = null;
                                        }
                                        else
                                        {
                                            energy.AloneConsume = Math.Round(energy.TotalConsume / finishQty, 3);

                                            if (energy.AdjustConsume.HasValue)
                                            {
                                                energy.AloneConsume = Math.Round(energy.AdjustConsume.Value / finishQty, 3);
                                            }
                                        }

                                        Repo<EnergyRecord>().Save(energy);
                                        successCount++;
                                    }
                                }
                            }
                        }
                        else
                            return;
                    }
                }
                catch (Exception ex)
                {
                    // Each failure appends its localized prefix with the record id and the
                    // exception message to one running string.
                    errorStr += "能源记录{0}更新失败：".L10nFormat(energy.Id) + ex.Message;
                    errorCount++;
                }
            });

            // Any error text switches to the message that reports both counts and the collected
            // errors.
            if (errorStr.Length > 0)
            {
                return "已成功更新{0}条数据,失败{1}条数据！{2}".L10nFormat(successCount, errorCount, errorStr);
            }
            else
                return "已更新{0}条数据！".L10nFormat(successCount);
        }

        #endregion
    }
}
