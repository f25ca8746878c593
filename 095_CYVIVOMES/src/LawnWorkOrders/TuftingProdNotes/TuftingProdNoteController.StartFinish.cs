/*
 * Starts and finishes a tufting production note on its machine, and provides lookups for
 * planned-stop time, a process document path and the machine's SCADA counter. Starting checks that
 * the note exists, has a machine, is not blocked by its scheduling records and is in an allowed
 * state. It then sets the note to Producing, opens its open/complete record and refreshes plan
 * values from the latest scheduling. Finishing runs in one transaction: it rechecks the Producing
 * state, builds per-work-order reporting events for non-sample notes from volume areas and area
 * rates, then marks the note finished and updates the same open/complete record. The SCADA helpers
 * find the machine's counter point and read or reset it through IReportingDetail.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Common.Attachments;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.ESop.Documents;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.MES.AbnormalRecords;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LawnWorkOrders.Datas;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Rbac.Roles;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Tech;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    public partial class TuftingProdNoteController : DomainController
	{
        /// <summary>获取机键台时间</summary>
        public virtual decimal GetJHTJTime(double productionNoteId, double machineId)
        {
            // The time window is the current shift: day shift runs 07:00–19:00 today, and night
            // shift runs 19:00 until 07:00 the next morning.
            DateTime startTime;
            DateTime endTime;
            //07:00 - 19:00 为 日班     19:00 - 07:00 夜班
            DateTime now = DateTime.Now;
            var TodayStartTime = new DateTime(now.Year, now.Month, now.Day, 07, 0, 0);
            var TodayEndTime = new DateTime(now.Year, now.Month, now.Day, 19, 0, 0);
            // date_end bounds the evening branch, so times from 19:00 up to 23:59:59 fall into the
            // night shift that starts today.
            var date_end = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
            if (now >= TodayStartTime && now < TodayEndTime)
            {
                startTime = TodayStartTime;
                endTime = TodayEndTime;
            }
            else
            {
                // Example: at 21:30 the window is today 19:00 to tomorrow 07:00.
                if (now >= TodayEndTime && now < date_end)
                {
                    startTime = TodayEndTime;
                    //晚班可能存在凌晨生产，结束时间为次日07:00
                    endTime = TodayStartTime.AddDays(1);
                }
                else
                {
                    // Example: at 03:00 the window is yesterday 19:00 to today 07:00, which is the
                    // early-morning part of the previous night's shift.
                    startTime = TodayEndTime.AddDays(-1);
                    endTime = TodayStartTime;
                }
            }
            double jhTJ = 0;
            // Only records for this note and machine that begin inside the window are matched. The
            // end bound adds one minute, so a record ending at 19:00:30 on a 19:00 shift end still
            // counts. The category's AndonName is also filtered with the literal shown.
            var metals = this.Query<ProdNoteAbnormalRecord>().Where(p => p.ProductionNoteId == productionNoteId
                                                   && p.MachineId == machineId
                                                   && p.BeginTime >= startTime
                                                   && p.EndTime < endTime.AddMinutes(1)
                                                   && p.AbnormalCategory.AndonName.Contains("%计划停机%")
                ).ToList();
            if (metals.Count() > 0)
            {
                // The AbnormalTime values of all matched records are summed; with no matches the
                // total stays 0.
                jhTJ = metals.Select(p => p.AbnormalTime).Sum().ToDouble();
            }
            // decimal.Round uses banker's rounding to two places, so a total of 12.345 returns
            // 12.34 and 12.355 returns 12.36.
            return decimal.Round((decimal)jhTJ, 2);
        }

        /// <summary>获取簇绒生产通知单相关文件地址</summary>
        public virtual string GetTuftingProdNoteFile(double id, DocumentCollectionType dcType)
        {
            var productionNote = this.Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault();
            if (productionNote == null) throw new ValidationException("查找不到生产通知单".L10N());

            // Exactly one document must be configured for the note's process and the requested
            // collection type; zero or several matches raise the same configuration error.
            var documents= this.Query<Document>().Where(p => p.ProcessId == productionNote.ProcessId && p.DocumentCollection.DocumentCollectionType == dcType).ToList();
            if ((documents == null) || (documents.Count != 1)) throw new ValidationException("文件文档配置错误，请检查。".L10N());
            var doc = documents.First();
            var wp = doc.FilePath;
            var attachmentController = AppRuntime.Service.Resolve<AttachmentController>();
            // Backslashes in the download root become forward slashes before joining. Example: a
            // root of "a\b" and a FilePath of "x.pdf" give "a/b/x.pdf". FilePath itself is
            // appended unchanged.
            var downloadPath = attachmentController.GetDownloadPath().Replace(@"\","/");
            
            // 连接字符串
            var path = downloadPath + "/" + wp;

            return path;
        }


       /// <summary>获取簇绒机的计数器数值</summary>
        public virtual decimal GetScadarEaltime(double currMachineId)
        {
            // Only the first elapsed-counter collection point configured for this machine is used,
            // even if several exist.
            var scada_select = this.Query<ScadaDataCollect>()
                             .Where(p => p.AppMethod == AppMethod.EAltimeCounter && p.WipResourceId == currMachineId)
                             .FirstOrDefault();
            if (scada_select == null)
            {
                throw new ValidationException("没有找到机台的计数器点位数据，请检查SCADA数采点位数据");
            }
            // The reader needs both the table name and the collection point, so either one being
            // empty stops the call before any SCADA access.
            if (scada_select.ScadaTableName.IsNullOrEmpty()) throw new ValidationException("机台的[SCADA数采点位]基础数据，[数采表名]为空");
            if (scada_select.DataCollectPoint.IsNullOrEmpty()) throw new ValidationException("机台的[SCADA数采点位]基础数据，[采集点位]为空");
            // The counter is pulled through IReportingDetail, and any exception from that call
            // reaches the caller.
            return AppRuntime.Service.Resolve<IReportingDetail>().GetScadarEaltimeInfo(scada_select.ScadaTableName, scada_select.DataCollectPoint, InfType.EAltimeCounter, CallDirection.PullCallDirection);

         }

        /// <summary>
        /// This does the same lookup and read as GetScadarEaltime, but every failure, including
        /// missing configuration, returns 0. A caller therefore cannot tell a failure from a real
        /// reading of zero.
        /// </summary>
        public virtual decimal GetScadarEaltimeT(double currMachineId)
        {
            decimal scadaR;

            try
            {
                var scada_select = this.Query<ScadaDataCollect>()
                .Where(p => p.AppMethod == AppMethod.EAltimeCounter && p.WipResourceId == currMachineId)
                .FirstOrDefault();
                if (scada_select == null)
                {
                    throw new ValidationException("没有找到机台的计数器点位数据，请检查SCADA数采点位数据");
                }
                if (scada_select.ScadaTableName.IsNullOrEmpty()) throw new ValidationException("机台的[SCADA数采点位]基础数据，[数采表名]为空");
                if (scada_select.DataCollectPoint.IsNullOrEmpty()) throw new ValidationException("机台的[SCADA数采点位]基础数据，[采集点位]为空");
                scadaR = AppRuntime.Service.Resolve<IReportingDetail>().GetScadarEaltimeInfo(scada_select.ScadaTableName, scada_select.DataCollectPoint, InfType.EAltimeCounter, CallDirection.PullCallDirection);
            }
            catch (Exception)
            {
                scadaR = 0;
            }
            return scadaR;


        }
        /// <summary>
        /// Clears the machine's counter through the same configured collection point. Every failure
        /// is rethrown as one ValidationException with a "clear meter counter failed" prefix.
        /// </summary>
        public virtual void ResetDevice(double currMachineId)
        {
            try
            {
                var scada_select = this.Query<ScadaDataCollect>()
              .Where(p => p.AppMethod == AppMethod.EAltimeCounter && p.WipResourceId == currMachineId)
              .FirstOrDefault();
                if (scada_select == null)
                {
                    throw new ValidationException("ResetDevice没有找到机台的计数器点位数据，请检查SCADA数采点位数据");
                }
                if (scada_select.ScadaTableName.IsNullOrEmpty()) throw new ValidationException("ResetDevice机台的[SCADA数采点位]基础数据，[数采表名]为空");
                if (scada_select.DataCollectPoint.IsNullOrEmpty()) throw new ValidationException("ResetDevice机台的[SCADA数采点位]基础数据，[采集点位]为空");
                AppRuntime.Service.Resolve<IReportingDetail>().ResetDeviceInfo(scada_select.ScadaTableName, scada_select.DataCollectPoint, InfType.EAltimeCounter, CallDirection.PullCallDirection);
            }
            catch (Exception ex)
            {
                string msg = null;
                // The base exception is checked so that a validation message wrapped inside
                // another exception keeps its own text in the final message.
                if (ex.GetBaseException() is ValidationException validationException)
                {
                    msg = validationException.Message;
                }
                else
                {
                    msg = ex.Message;
                }
                throw new ValidationException("清空计米器失败:{0}".L10nFormat(msg));
            }
        }

        /// <summary>开工</summary>
        /// <param name="productionNoteId"></param>
        public virtual void StartTuftingProdNote(double productionNoteId)
        {

            var productionNote = this.Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault();
            if (productionNote == null)
            {
                throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(productionNoteId));
            }

            // A machine id that is null, zero or negative blocks starting.
            if ((productionNote.MachineId == null) || (productionNote.MachineId <= 0))
            {
                throw new ValidationException("生产通知单[{0}]没有【机台号】，无法进行开工操作".L10nFormat(productionNote.No));
            }

            // These three BillState values mark scheduling records that block starting.
            List<BillState> BillStateList = new List<BillState>();
            BillStateList.Add(BillState.Normal);
            BillStateList.Add(BillState.OrderCancel);
            BillStateList.Add(BillState.Cancelled);

            //开工时，对订单等通知、订单取消、排产取消的状态校验不能开工
            if (productionNote.IsSampleOrderNew.GetValueOrDefault() == YesNo.Yes)
            {
                // For sample orders, scheduling records are matched on the note's own number.
                var ordernullfor = this.Query<SchedulingBase>().Where(p => p.Process == SchedulingProcess.Tufting
                && BillStateList.Contains(p.BillState) && p.No == productionNote.No).ToList();
                if (ordernullfor != null && ordernullfor.Count > 0)
                {//订单为等通知、订单取消、排产取消状态时不能开工生产
                    throw new ValidationException("订单为等通知、订单取消、排产取消状态时不能开工生产".L10N()); 
                }
            }
            else
            {
                // For other notes, the linked work order numbers come from LawnWOProdNote and are
                // matched against the scheduling OrderNo. A note with no linked work orders yields
                // an empty list and is not blocked here.
                var tuftingProdNotes = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNoteId).Select(p => new
                {
                    WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No,
                    PRODUCTION_NOTE_ID = p.ProductionNoteId,
                }).ToList();
                var woNos = tuftingProdNotes.Select(p => p.WorkOrderNoView).Distinct().ToList();
                var orderWhere = this.Query<SchedulingBase>().Where(p => p.Process == SchedulingProcess.Tufting
                && BillStateList.Contains(p.BillState) && woNos.Contains(p.OrderNo)).ToList();
                if (orderWhere != null && orderWhere.Count > 0)
                {//订单为等通知、订单取消、排产取消状态时不能开工生产
                    throw new ValidationException("订单为等通知、订单取消、排产取消状态时不能开工生产".L10N()); 
                }

            }
                // Starting is allowed from Sended, or from Suspend when HelpState is Producing.
                // Any other state throws at the else branch.
                if ((productionNote.State == ProdNoteState.Sended)
                    || (productionNote.State == ProdNoteState.Suspend && productionNote.HelpState == ProdNoteState.Producing)
                )
            {
                //更新状态，清空外协状态
                ProdNoteState? helpState = null;
                // HelpState is set to null together with the state change.
                this.Update<ProductionNote>()
                    .Set(p => p.State, ProdNoteState.Producing)
                    .Set(p => p.HelpState, helpState)
                    .Where(p => p.Id == productionNote.Id)
                    .Execute();

                // Opens the open/complete record. FinishTuftingProdNote later calls
                // UpdateOpenCompleteRecord for the same note.
                AppRuntime.Service.Resolve<ProductionNoteController>().CreateOpenCompleteRecord(productionNoteId);

                //开工前重新获取最新的排产批量与排序值
                var validateProductionNote = AppRuntime.Service.Resolve<ProductionNoteController>().GetLatestSchedulingValidateMachine(productionNoteId,"1");
                // Plan dates, sort index and over-production number are rewritten only when the
                // returned result reports IsChanged. These writes run outside any transaction
                // scope in this method.
                if (validateProductionNote != null && validateProductionNote.IsChanged)
                {
                    this.Update<ProductionNote>().Where(p => p.Id == productionNoteId)
                        .Set(p => p.PlanBeginDate, validateProductionNote.PlanBeginDate)
                        .Set(p => p.PlanEndDate, validateProductionNote.PlanEndDate)
                        .Set(p => p.SortIndex, validateProductionNote.SortIndex)
                        .Set(p => p.OverProductionNo, validateProductionNote.OverProductionNo)
                        .Execute();
                }
            }
            else
            {
                throw new ValidationException("生产通知单[{0}]的状态是[{1}]，无法进行开工操作".L10nFormat(productionNote.No, productionNote.State.ToLabel()));
            }
        }


        /// <summary>机键台完工</summary>
        /// <param name="productionNoteId"></param>
        public virtual void FinishTuftingProdNote(double productionNoteId,bool isSupGrass=false)
        {
            // Collects one reporting event for each production work order detail that has a
            // positive quantity.
            var dispatchParams = new List<WoReportDetailEvent>();

            // All writes inside this scope take effect together at Complete(); an exception before
            // that point leaves none of them applied.
            using (var transaction = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {

                // UpdateDate is written before the note is reloaded and its state checked, so a
                // failed check also discards this write.
                this.Update<ProductionNote>()
                    .Where(p => p.Id == productionNoteId)
                    .Set(p => p.UpdateDate, DateTime.Now)
                    .Execute();
                var productionNote = this.Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault();
                if (productionNote == null)
                {
                    throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(productionNoteId));
                }
                if (productionNote.State != ProdNoteState.Producing)
                {
                    throw new ValidationException("生产通知单[{0}]的状态是【生产中】时，才能进行完工操作！(当前状态:【{1}】)".L10nFormat(productionNote.No, productionNote.State.ToLabel()));
                }



                // Reporting quantities are computed only for non-sample notes (No or null) whose
                // IsExtAreaCalc is false. Finishing sets that flag to true below.
                if ((productionNote.IsSampleOrderNew == YesNo.No || productionNote.IsSampleOrderNew == null) && productionNote.IsExtAreaCalc == false)
                {

                    var bom = this.Query<ProductNoteVolume>().Where(p => p.ProdNoteId == productionNoteId).ToList();

                    if (bom.Count > 0)
                    {
                        // Volume ids are de-duplicated and nulls are dropped before the work order
                        // details are queried.
                        var productionVolumeIdList = bom.Where(p => p.ProductionVolumeId != null).Select(p => p.ProductionVolumeId).Distinct().ToList();

                        var pwos = this.Query<ProductionVolumes.ProductionWorkOrderDtl>().Where(n => productionVolumeIdList.Contains(n.ProductionVolumeId)).ToList();

                        if (pwos.Count > 0)
                        {
                            foreach (var item in pwos)
                            {
                                // If several note volumes share one production volume, only the
                                // first one's areas are used.
                                var prodnoteVolume = bom.Where(n => n.ProductionVolumeId == item.ProductionVolumeId).FirstOrDefault();
                                if (prodnoteVolume != null)
                                {
                                    var areaRate = item.AreaRate;
                                    var costarea = prodnoteVolume.CostArea;
                                    var freesamplearea = prodnoteVolume.FreeSampleSizeArea;
                                    // Example: CostArea 100, FreeSampleSizeArea 5 and AreaRate 0.4
                                    // give 42.000. The result is rounded to three decimals, and
                                    // zero or negative results are skipped.
                                    var reportingQty = Math.Round((costarea + freesamplearea) * areaRate, 3);
                                    if (reportingQty > 0)
                                    {
                                        var model = new WoReportDetailEvent();
                                        model.ProductionNoteId = productionNote.Id;
                                        model.WorkOrderId = item.WorkOrderId;
                                        // ProcessId.Value throws if the note has no process id.
                                        model.ProcessId = productionNote.ProcessId.Value;
                                        model.ReportingQty = reportingQty;
                                        model.WipResourceId = productionNote.MachineId;
                                        model.InspectionResult = InspectionResult.One;

                                        dispatchParams.Add(model);
                                    }
                                }
                            }
                        }

                    }

                }

                // The finish time comes from the database clock, while UpdateDate above uses the
                // application server's DateTime.Now.
                var sysTime = Domain.RepositoryFactory.Find<ProductionNote>().GetDbTime();

                Update<ProductionNote>()
                        .Where(p => p.Id == productionNote.Id)
                        .Set(p => p.State, ProdNoteState.Finish)
                        .Set(p => p.FinishDate, sysTime)
                        .Set(p => p.IsExtAreaCalc, true)
                        .Execute();
                // Closes the open/complete record that StartTuftingProdNote created, inside the
                // same transaction as the Finish state change.
                AppRuntime.Service.Resolve<ProductionNoteController>().UpdateOpenCompleteRecord(productionNoteId);
                transaction.Complete();
            }
        }
        /// <summary>获取当前生产要做完工操作，是否是补草(当前草的面积不大于单据面积的情况下，后续没有其它订单)</summary>
        /// <param name="productionNoteId"></param>
        public virtual string AskFinishSupGrass(double productionNoteId, bool isSupGrass=false)
        {
            // This default confirmation prompt is returned unless the check below replaces it.
            string msg = "当前通知单是否完工？请确认？";

            var productionNote = this.Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault();
            if (productionNote == null)
            {
                throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(productionNoteId));
            }
            if ((productionNote.IsSampleOrderNew == YesNo.No || productionNote.IsSampleOrderNew == null))
            {
                // Only when isSupGrass is true on a non-sample note does a mismatch switch to the
                // warning prompt. Example: Qty 500, FinishQty 480 and ScrappedQty 10 sum to 490,
                // which is not 500, so the warning is returned.
                if (isSupGrass && productionNote.FinishQty + productionNote.ScrappedQty != productionNote.Qty)
                {
                    msg = "生产通知单完工数和报废数之和，不等于订单面积，是否继续完工";
                }
            }
            return msg;
        }

        /// <summary>外协状态下,暂停草坪工厂生产通知单</summary>
        /// <param name="productionNoteId"></param>
        public virtual void SuspendLawnShopProdNote(double productionNoteId)
        {
            // Suspension is handed entirely to SilkWorkOrderController using the same note id.
            AppRuntime.Service.Resolve<SilkWorkOrderController>().SuspendSilkProductionNote(productionNoteId);
        }
    }
}
