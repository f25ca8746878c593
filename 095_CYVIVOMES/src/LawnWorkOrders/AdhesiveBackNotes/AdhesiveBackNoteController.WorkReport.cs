/*
 * Records one work report for a backing-glue production note against a single queued roll from the
 * report sequence. It first checks the note, the user's work group, first-article confirmation,
 * the roll and its item labels. It then builds one report detail per parent label, plus per-label
 * work-order events and, for inspection-task processes, patrol-inspection events. A single
 * transaction saves the report, marks the roll finished and recomputes roll-segment and note
 * totals from the stored details. It also generates inspections and stock entries, and only after
 * the commit does it push per-order quantities to the OA upload service.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.MES.AdhesiveReportSeqs;
using CYVIVO.MES.AdhesiveReportSeqs.Enum;
using CYVIVO.MES.ItemLabels;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.ProduceConfirms;
using CYVIVO.MES.ProduceConfirms.Enum;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.MES.WorkOrders;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using CYVIVO.Common;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// 背胶通知
    /// </summary>
    public partial class AdhesiveBackNoteController : DomainController
    {
        /// <summary>
        /// 背胶 报工
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <param name="shift"></param>
        /// <param name="recordTime"></param>
        /// <param name="adhesiveReportSeqId"></param>
        /// <param name="meters"></param>
        /// <param name="personQty"></param>
        /// <param name="machineHours"></param>
        /// <param name="remark"></param>
        /// <param name="currMachineId"></param>
        /// <returns></returns>
        public virtual bool ReportingAdhesiveBackNoteWork(double productionNoteId, WorkShift? shift, DateTime recordTime, double? adhesiveReportSeqId, decimal meters, decimal personQty, decimal machineHours, string remark, double? currMachineId = null, string ReportType = "")
        {
            // A missing or non-positive sequence id means no roll is waiting to be reported, so
            // the method stops before any lookup.
            if (!adhesiveReportSeqId.HasValue || adhesiveReportSeqId <= 0)
                throw new ValidationException("[背胶报工顺序]列表中没有[待报工]的数据".L10N());
            if (meters <= 0)
            {
                throw new ValidationException("[米数]应该大于零".L10N());
            }
            //------------(一) 基础数据准备----------//
            //获取生产通知单
            var productionNote = this.Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productionNote == null)
                throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(productionNoteId));
            // Only Sended, Producing and Finish notes accept reports, so a finished note can still
            // take further rolls.
            if (productionNote.State != ProdNoteState.Sended && productionNote.State != ProdNoteState.Producing && productionNote.State != ProdNoteState.Finish)
            {
                //通知单状态检查
                throw new ValidationException("生产通知单[{0}]的状态为[{1}]，不能进行报工".L10nFormat(productionNote.No, productionNote.State.ToLabel()));
            }
            if (!productionNote.ProcessId.HasValue || productionNote.ProcessId <= 0)
                throw new ValidationException("通知单没有关联工序".L10N());
            // The work group checked here is later copied onto every report detail and inspection
            // event.
            var employee = RF.GetById<Employee>(AppRuntime.IdentityId);
            if (!employee.WorkGroupId.HasValue)
            {
                throw new ValidationException("请先配置班组后再进行报工！".L10N());
            }
            // Confirmations are matched on both note and process, so confirmations for other
            // processes of the same note are ignored.
            var produceConfirms = Query<ProduceConfirm>().Where(p => p.ProductionNoteId == productionNoteId && p.ProcessId == productionNote.ProcessId).ToList();
            if (produceConfirms == null || produceConfirms.Count() == 0)
            {
                throw new ValidationException("当前通知单未触发首件确认！".L10N());
            }
            // The check passes when at least one machine has no confirmation in any state other
            // than Completion. Example: if machine A is fully completed and machine B has a
            // pending row, the flag becomes "1" and reporting is allowed.
            var noConfirmSta = "0";
            var machineIds = produceConfirms.Select(p => p.MachineId).Distinct().ToList();
            foreach (var id in machineIds)
            {
                var noConfirmForm = produceConfirms.Where(p => p.MachineId == id && p.ConfirmState != ProConfirmState.Completion).ToList();
                if (noConfirmForm == null || noConfirmForm.Count() == 0)
                {
                    noConfirmSta = "1";
                }
            }
            if (noConfirmSta == "0")
            {
                throw new ValidationException("当前通知单未完成首件确认！".L10N());
            }
            // When the caller passes no machine, the note's own machine is used; the result is
            // stored as the WIP resource on details and events.
            if (!currMachineId.HasValue)
                currMachineId = productionNote.MachineId;
            if (!currMachineId.HasValue)
                throw new ValidationException("当前机台号为空".L10nFormat(productionNote.No));
            var adhesiveReportSeq = RF.GetById<AdhesiveReportSeq>(adhesiveReportSeqId);
            if (adhesiveReportSeq == null)
                throw new ValidationException("没有找到Id为[{0}]的【背胶报工顺序】".L10nFormat(adhesiveReportSeqId));
            //卷号状态
            if (adhesiveReportSeq.ReportState == ReportState.Finish)
                throw new ValidationException("当前卷号已经报工结束，请检查数据后，重新报工".L10nFormat(adhesiveReportSeqId));
            // Only a negative id is rejected here, so an id of 0 passes and fails later at the
            // segment lookup.
            if (!adhesiveReportSeq.ProductNoteVolumeId.HasValue || adhesiveReportSeq.ProductNoteVolumeId < 0)
                throw new ValidationException("生产通知单[{0}]在[背胶报工顺序]列表中没有[待报工]的数据".L10nFormat(productionNote.No));
            //簇绒数据
            var tuftProdVolumeId = adhesiveReportSeq.ProductNoteVolumeId.Value;
            // This is the tufting segment that the sequence row points to, not this note's own
            // segment.
            var tuftingProdNoteroductVolume = this.Query<ProductNoteVolume>().Where(p => p.Id == tuftProdVolumeId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (tuftingProdNoteroductVolume == null)
                throw new ValidationException("没有找到Id[{0}]的卷号段".L10nFormat(tuftProdVolumeId));
            if (!tuftingProdNoteroductVolume.ProductionVolumeId.HasValue)
                throw new ValidationException("生产通知单[{0}]没有找到卷号段信息".L10nFormat(productionNote.No));
            //背胶卷号段数据数据
            var productNoteVolume = this.Query<ProductNoteVolume>().Where(p => p.ProdNoteId == productionNoteId && p.LineNo == tuftingProdNoteroductVolume.LineNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productNoteVolume == null)
                throw new ValidationException("生产通知单[{0}]没有找到行号为[{1}]的卷号段信息".L10nFormat(productionNote.No, tuftingProdNoteroductVolume.LineNo));
            var prodVolumeId = productNoteVolume.Id;
            //工单明细数据
            var volumeDetails = AppRuntime.Service.Resolve<LawnProdNoteController>().GetVolumeDetailList(productNoteVolume.ProductionVolumeId.Value);
            if (volumeDetails.Count == 0)
            {
                throw new ValidationException("生产通知单[{0}]的[卷号段][{1}]没有找到工单信息".L10nFormat(productionNote.No, productNoteVolume.VolumeNo));
            }
            //---------(三)背胶报工--------------//            
            //当前用户已经产生的背胶报工详情
            var adhesiveBackWorkReport = this.Query<LawnWorkReport>().Where(p => p.ProductionNoteId == productionNoteId && p.ProductNoteVolumeId == prodVolumeId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            // A new report takes its color, size, cost and model from the segment, so these fields
            // are only copied on the first roll of a segment.
            if (adhesiveBackWorkReport == null)
            {
                adhesiveBackWorkReport = new LawnWorkReport();
                adhesiveBackWorkReport.GenerateId();
                adhesiveBackWorkReport.ProductionNoteId = productionNoteId;
                adhesiveBackWorkReport.ProductNoteVolumeId = prodVolumeId;
                adhesiveBackWorkReport.ProcessId = productionNote.ProcessId;
                adhesiveBackWorkReport.State = LawnWorkReports.StateEnum.Producing;
                adhesiveBackWorkReport.Color = productNoteVolume.Color;
                adhesiveBackWorkReport.VolumeLong = productNoteVolume.VolumeLong;
                adhesiveBackWorkReport.Width = productNoteVolume.Width;
                adhesiveBackWorkReport.PreDiameter = productNoteVolume.PreDiameter;
                adhesiveBackWorkReport.SingleCost = productNoteVolume.SingleExtraCost;
                adhesiveBackWorkReport.FreeSampleSize = productNoteVolume.FreeSampleSize;
                Decimal svlOut;
                // FreeSampleVolumeLong is stored as text on the segment and is copied only when it
                // parses as a decimal; otherwise the report field keeps its default.
                if (!string.IsNullOrEmpty(productNoteVolume.FreeSampleVolumeLong) && Decimal.TryParse(productNoteVolume.FreeSampleVolumeLong, out svlOut))
                {
                    adhesiveBackWorkReport.FreeSampleVolumeLong = svlOut;
                }
                adhesiveBackWorkReport.LawnModel = productNoteVolume.LawnModel;
                adhesiveBackWorkReport.Remark = productNoteVolume.Remark;
            }
            employee = RF.GetById<Employee>(AppRuntime.IdentityId);
            if (!employee.WorkGroupId.HasValue)
                throw new ValidationException("当前员工[{0}]没有配置班组。".L10nFormat(employee.Name));
            // Times before 07:00 belong to the previous production day. Example: 06:30 on the 10th
            // is recorded as 06:30 on the 9th, while 07:00 stays on the 10th.
            if (recordTime < new DateTime(recordTime.Year, recordTime.Month, recordTime.Day, 7, 0, 0))
                recordTime = recordTime.AddDays(-1);
            // The parent label joins note number, segment line number and report roll number, for
            // example "PN01/3/R12".
            var parentLabelNo = "{0}/{1}/{2}".FormatArgs(productionNote.No, productNoteVolume.LineNo,adhesiveReportSeq.ReportVolumeNo);//背胶卷上的标签 ***
            //校验当前输入的数据是否符合要求
            EntityList<ItemLabel> parentLabels = null;
            // Pre-cut segments have several child parent labels, so the query matches any parent
            // label containing the base number followed by "-%". Other segments need an exact
            // match. Archived labels are excluded in both cases.
            if (productNoteVolume.IsPreCut)
                parentLabels = this.Query<ItemLabel>().Where(p => p.ParentLabel != null && p.ParentLabel.Contains(parentLabelNo + "-%") && (int)p.LabelStatus != (int)ItemLabelState.Archive).ToList(new EagerLoadOptions().LoadWithViewProperty());
            else
                parentLabels = this.Query<ItemLabel>().Where(p => p.ParentLabel != null && p.ParentLabel == parentLabelNo && (int)p.LabelStatus != (int)ItemLabelState.Archive).ToList(new EagerLoadOptions().LoadWithViewProperty());

            if (parentLabels == null || parentLabels.Count <= 0)
                throw new ValidationException("没有找到主标签是[{0}]的物料标签。".L10nFormat(parentLabelNo));
            // Later steps read WorkOrderId.Value and ProcessId from every label, so labels without
            // them are rejected up front.
            if (parentLabels.Any(p => p.WorkOrderId == null || p.WorkOrderId <= 0))
                throw new ValidationException("主标签[{0}]的物料标签，有物料标签没关联工单。".L10nFormat(parentLabelNo));
            if (parentLabels.Any(p => p.ProcessId == null || p.ProcessId <= 0))
                throw new ValidationException("主标签[{0}]的物料标签，有物料标签工序为空。".L10nFormat(parentLabelNo));
            // Every label with a non-positive quantity is listed in a single error message, for
            // example "L1,L3".
            var errorLabel = parentLabels.Where(p => p.Qty <= 0).ToList();
            if (errorLabel.Count > 0)
            {
                var strLabel = errorLabel.Select(p => p.Label).Distinct().ToList();
                var str = string.Join(",", strLabel);
                throw new ValidationException("物料标签[{0}]的【数量】必须大于零".L10nFormat(str));
            }
            var labels = parentLabels.Select(p => p.Label).Distinct().ToList();
            //(四)生成物料标签
            labels.SplitDataExecute(HandleLabelBatch, 1000);
            //(五)单个报工信息
            ProductionWorkOrderDtl adhesiveBackWorkReportDetail = null;
            if (volumeDetails.Count > 0)
            {
                // This picks the work-order line with the largest area. Because rate is never
                // updated, ties on area go to the last tied entry whose AreaRate exceeds -2000.
                // Example: with areas 50, 80 and 80, the third line is chosen.
                decimal maxWorkArea = default(decimal);
                maxWorkArea = volumeDetails.Max(p => p.Area);
                var rate = -2000;
                foreach (var ent in volumeDetails)
                {
                    if (ent.Area == maxWorkArea && ent.AreaRate > rate)
                    {
                        adhesiveBackWorkReportDetail = ent;
                    }
                }
            }
            if (adhesiveBackWorkReportDetail == null)
                throw new ValidationException("生产通知单[{0}]的[卷号段][{1}]没有找到最大面积的工单信息".L10nFormat(productionNote.No, productNoteVolume.VolumeNo));
            // The chosen line's work order supplies the product, silk name and item model that go
            // into patrol-inspection events.
            var workOrderId = adhesiveBackWorkReportDetail.WorkOrderId;
            var workOrder = RF.GetById<WorkOrder>(workOrderId);
            if (workOrder == null)
                throw new ValidationException("没有找到Id:[{0}]的的工单".L10nFormat(workOrderId));
            var item = RF.GetById<Items.Item>(workOrder.ProductId);
            if (item == null)
                throw new ValidationException("没有找到Id:[{0}]的的物料".L10nFormat(workOrder.ProductId));
            List<WoReportDetailEvent> woReportDetailEvents = new List<WoReportDetailEvent>();
            List<GluePatrolInspEvent> gluePatrolInspEvents = new List<GluePatrolInspEvent>();
            // This is the theoretical area of every detail created in this call, added to the
            // report's stored Area inside the transaction.
            decimal sumTheoryFinishArea = 0;
            // One report detail is created per distinct parent label. A non-pre-cut segment
            // therefore yields one detail, and a pre-cut segment yields one per child parent
            // label.
            foreach (var group in parentLabels.GroupBy(p => p.ParentLabel))
            {
                //--(六)背胶报工详情
                var workReportDetail = new LawnWorkReportDetail();
                workReportDetail.GenerateId();
                workReportDetail.Shift = shift;
                workReportDetail.WorkGroupId = employee.WorkGroupId;
                workReportDetail.WipResourceId = currMachineId.Value;//机台号
                workReportDetail.LogTime = recordTime;
                workReportDetail.VolumeNo = productNoteVolume.VolumeNo;
                if (!adhesiveReportSeq.ReportVolumeNo.IsNullOrEmpty())
                    workReportDetail.StartBoxNum = Convert.ToDecimal(Regex.Replace(adhesiveReportSeq.ReportVolumeNo, "[^0-9]+", ""));//先拿到簇底布的箱号
                workReportDetail.EndBoxNum = workReportDetail.StartBoxNum;
                workReportDetail.Specs = productNoteVolume.LawnModel;
                workReportDetail.UnitName = "㎡";
                workReportDetail.ReportQty = meters;
                workReportDetail.PerSum = personQty;
                workReportDetail.MachHour = machineHours;
                workReportDetail.EleConsumption = 0;
                workReportDetail.Remark = remark;
                workReportDetail.TuftingMachineId = adhesiveReportSeq.TuftingMachineId;
                // Each call reports exactly one roll, so the theoretical meters equal one roll
                // length of the segment.
                workReportDetail.ReportVolumeQty = 1;
                workReportDetail.TheoryReportQty = workReportDetail.ReportVolumeQty * productNoteVolume.SingleRollLen;
                // The theoretical finished area is the sum of the label quantities in the group.
                // Example: labels of 40 and 60 give 100.
                workReportDetail.TheoryFinishArea = group.Sum(p => p.Qty);
                workReportDetail.WorkGuid = System.Guid.NewGuid().ToString("N");
                //箱数量要按照面积计算，标签数量没法计算
                workReportDetail.BoxQty = 0;
                // The actual area is the entered meters times the summed label widths, with a
                // missing width counting as 0. Example: 100 meters with widths 2 and 1.5 gives
                // 350.
                workReportDetail.Area = meters * group.Sum(p => p.VolumeWidth ?? 0);
                //成本减去理论成本，就是不合格
                var singleCost = productNoteVolume.SingleExtraCost;
                // BoxQty was set to 0 just above, so this product is 0 and the clamp below leaves
                // FailQty at 0.
                workReportDetail.FailQty = (singleCost - productNoteVolume.SingleTheoryCost) * workReportDetail.BoxQty;
                if (workReportDetail.FailQty <= 0)
                {
                    workReportDetail.FailQty = 0;
                }
                workReportDetail.ParentLabel = group.Key;
                workReportDetail.Label = string.Join(",", group.Select(p => p.Label));
                // The running total feeds the atomic Area increment after the report is saved.
                sumTheoryFinishArea = sumTheoryFinishArea + workReportDetail.TheoryFinishArea;
                workReportDetail.ReportType = ReportType;

                adhesiveBackWorkReport.LawnWorkReportDetailList.Add(workReportDetail);
                // Each label produces one work-order event that carries its own quantity and links
                // back to this detail's id.
                foreach (var itemLabel in group)
                {
                    var tempTuftingProdNoteWorkOrder = volumeDetails.FirstOrDefault(p => p.WorkOrderId == itemLabel.WorkOrderId.Value);
                    var woReportDetailEvent = new WoReportDetailEvent();
                    woReportDetailEvent.ProductionNoteId = productionNote.Id;
                    woReportDetailEvent.WorkOrderId = itemLabel.WorkOrderId.Value;
                    woReportDetailEvent.OrderNo = itemLabel.WorkOrder.No;
                    woReportDetailEvent.ProcessId = productionNote.ProcessId.Value;
                    woReportDetailEvent.ReportingQty = itemLabel.Qty;
                    woReportDetailEvent.WipResourceId = currMachineId;
                    woReportDetailEvent.ItemLabelId = itemLabel.Id;
                    woReportDetailEvent.LawnWorkReportDetailId = workReportDetail.Id;
                    woReportDetailEvent.InspectionResult = null;

                    // Hours, rest time, machine hours and electricity are the detail's values
                    // scaled by the AreaRate of the label's work-order line. Example: 8 machine
                    // hours with a rate of 0.25 give 2.
                    woReportDetailEvent.WorkingHours = workReportDetail.WorkHour * tempTuftingProdNoteWorkOrder.AreaRate;
                    woReportDetailEvent.PersonQty = (int)workReportDetail.PerSum;
                    woReportDetailEvent.RestingTime = workReportDetail.RestHour * tempTuftingProdNoteWorkOrder.AreaRate;
                    woReportDetailEvent.MachineHours = workReportDetail.MachHour * tempTuftingProdNoteWorkOrder.AreaRate;
                    woReportDetailEvent.Electricity = workReportDetail.EleConsumption * tempTuftingProdNoteWorkOrder.AreaRate;

                    woReportDetailEvent.RecordTime = recordTime;
                    woReportDetailEvents.Add(woReportDetailEvent);
                }
                // Patrol-inspection events are built only for a 后道 process flagged as an
                // inspection task.
                if (productionNote.Process != null && productionNote.Process.PrimaryName == ProcessNameEnum.后道 && productionNote.Process.IsInspectionTask)
                {
                    GluePatrolInspEvent gluePatrolInspEvent = new GluePatrolInspEvent();
                    gluePatrolInspEvent.WorkGuid = workReportDetail.WorkGuid;
                    gluePatrolInspEvent.ProductId = workOrder.ProductId;
                    gluePatrolInspEvent.SilkName = workOrder.SilkName;
                    gluePatrolInspEvent.InspectionType = InspectionType.背胶巡检;
                    gluePatrolInspEvent.SpecModel = item.SpecificationModel;  //物料型号
                    gluePatrolInspEvent.ProductModel = item.ProductType; //物料类型   
                    gluePatrolInspEvent.ProductionNoteId = productionNoteId;
                    gluePatrolInspEvent.ProductionVolumeId = productNoteVolume.ProductionVolumeId.Value;
                    gluePatrolInspEvent.Shift = shift;
                    gluePatrolInspEvent.ReportVolumeNo = adhesiveReportSeq.ReportVolumeNo;   //卷编号
                    gluePatrolInspEvent.Model = productNoteVolume.LawnModel; //通知单【绒面型号】
                    gluePatrolInspEvent.LineId = currMachineId;  //机台       
                    gluePatrolInspEvent.VolumeLong = meters;
                    gluePatrolInspEvent.VolumeLongStd = workReportDetail.TheoryReportQty;
                    gluePatrolInspEvent.LabelNo = workReportDetail.Label;
                    gluePatrolInspEvent.ParentLabel = group.Key;
                    gluePatrolInspEvent.TuftingMachine = adhesiveReportSeq.TuftingMachine?.Name;                   
                    gluePatrolInspEvent.InspType = GluePatrolInspType.成品;
                    // The report time comes from the database clock, not from the adjusted
                    // recordTime.
                    gluePatrolInspEvent.ReportTime = RepositoryFactory.Find<ProductionNote>().GetDbTime();  //业务时间： 报工时一样     
                    gluePatrolInspEvent.GrassVolumeType = (int)productNoteVolume.GrassVolumeType;


                    // These checks run before the transaction opens, so a failure here means no
                    // report rows are saved by this method.
                    if (gluePatrolInspEvent.ParentLabel.IsNullOrEmpty())
                    {
                        throw new ValidationException("存在[主标签]为空的[物料标签]".L10N());
                    }
                    if (productionNote.Machine.WorkShopId == null)
                    {
                        throw new ValidationException("当前生产资源[{0}]没有关联车间。".L10nFormat(productionNote.Machine.Name));
                    }
                    gluePatrolInspEvent.WorkShopId = productionNote.Machine.WorkShopId.Value;
                    gluePatrolInspEvent.WorkGroupId = employee.WorkGroupId.Value;
                    // Events are only collected here and are generated inside the transaction
                    // after the totals are updated.
                    gluePatrolInspEvents.Add(gluePatrolInspEvent);//置于事务後
                }
            }

            // Report totals are summed over all details of the report, including those from
            // earlier rolls when an existing report was reused.
            adhesiveBackWorkReport.BoxQty = adhesiveBackWorkReport.LawnWorkReportDetailList.Sum(p => p.BoxQty);
            adhesiveBackWorkReport.ReportQty = adhesiveBackWorkReport.LawnWorkReportDetailList.Sum(p => p.ReportQty);
            adhesiveBackWorkReport.FailQty = adhesiveBackWorkReport.LawnWorkReportDetailList.Sum(p => p.FailQty);
            //--报工提交事务
            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Saving first ensures the report row exists before the Area increment below runs
                // against it.
                RepositoryFactory.Save(adhesiveBackWorkReport);
                // The area is added in the database as Area + sum rather than written from memory,
                // so the stored value accumulates across rolls.
                DB.Update<LawnWorkReport>().Where(p => p.Id == adhesiveBackWorkReport.Id).Set(p => p.Area, p => p.Area + sumTheoryFinishArea).Execute();
                // Marking the sequence row Finish makes the earlier "already reported" check
                // reject a second report of the same roll.
                DB.Update<AdhesiveReportSeq>().Where(p => p.Id == adhesiveReportSeq.Id).Set(p => p.ReportState, ReportState.Finish).Execute();
                AppRuntime.Service.Resolve<IReportingDetail>().SaveReportingDetails(woReportDetailEvents);
                //生产通知单的实际数量 = 背胶报工详情的报工数量和 除以 背胶报工详情数量（因为每个机台会被分配到多个工单：多个最佳门幅）来汇总
                //汇总统计通知单（汇总对象：通知单对应的簇绒报工详情）：
                //实际完成码长：通知单的实际数量 = (每个背胶报工详情的理论码长之和 / 背胶报工详情数量) （不是理论生产数量）
                //实际完成箱数：通知单的实际箱数 = (每个背胶报工详情的理论箱数之和 / 背胶报工详情数量)
                //原片理论消耗(㎡)：通知单的原片理论消耗 = (每个背胶报工详情的理论完成面积之和)
                //原片实际消耗(㎡)：通知单的实际面积 = (每个背胶报工详情的实际面积之和)
                //PassQty 合格码长：（取Sum再除以工单数）
                //NgQty 不合格码长 （取Sum再除以工单数）
                decimal TotalTheoryMeter = 0;//累计计划码长（每次报工都累计）
                decimal TotalTheoryArea = 0;//累计理论完成面积（每次报工都累计）
                decimal TotalActualArea = 0;//累计实际报工面积（每次报工都累计）
                decimal finishOkQty = 0;
                decimal finishNgQty = 0;
                var tuftingProdNoteController = AppRuntime.Service.Resolve<TuftingProdNoteController>();
                // These segment details are read after the save inside the same transaction, and
                // the segment's totals are recomputed from them rather than added to.
                var woReportDetail = tuftingProdNoteController.GetLawnWorkReportDetails(productionNote.Id, productNoteVolume.Id);
                if (woReportDetail.Count > 0)
                {
                    TotalTheoryMeter = woReportDetail.Sum(p => p.TheoryReportQty);
                    TotalTheoryArea = woReportDetail.Sum(p => p.TheoryFinishArea);//移除不影响产出的数据
                    TotalActualArea = woReportDetail.Sum(p => p.Area);
                    // Pass and fail quantities count only details that have an inspection result,
                    // summing theoretical finished area. Uninspected details count toward neither.
                    var okVolumes = woReportDetail.Where(p => p.InspectionResult.HasValue && p.InspectionResult == InspectionResult.OK).ToList();
                    if (okVolumes.Count > 0)
                    {
                        finishOkQty = okVolumes.Sum(p => p.TheoryFinishArea);
                    }
                    var ngVolumes = woReportDetail.Where(p => p.InspectionResult.HasValue && p.InspectionResult == InspectionResult.NG).ToList();
                    if (ngVolumes.Count > 0)
                    {
                        finishNgQty = ngVolumes.Sum(p => p.TheoryFinishArea);
                    }
                }

                //更新卷号段数量
                DB.Update<ProductNoteVolume>().Set(p => p.TotalWorkMeter, p => p.TotalWorkMeter + meters).Set(p => p.WorkQty, p => p.WorkQty + 1).Set(p => p.TotalTheoryMeter, TotalTheoryMeter).Set(p => p.TotalTheoryArea, TotalTheoryArea).Set(p => p.TotalActualArea, TotalActualArea).Set(p => p.PassQty, finishOkQty).Set(p => p.NgQty, finishNgQty).Where(p => p.Id == productNoteVolume.Id).Execute();//更新卷号段箱数
                //更新生产通知单数量
                decimal finishQty = 0;//完成数量
                decimal finishTheoryQty = 0;//理论完成数量
                decimal finishBoxQty = 0;
                // Note totals are rebuilt from all report details of the note across every
                // segment.
                var LawnWorkReportDetailList = tuftingProdNoteController.GetLawnWorkReportDetails(productionNote.Id);
                if (LawnWorkReportDetailList.Count > 0)
                {
                    finishQty = LawnWorkReportDetailList.Sum(p => p.Area);
                    finishTheoryQty = LawnWorkReportDetailList.Sum(p => p.TheoryFinishArea);
                }
                var productNoteVolumes = this.Query<ProductNoteVolume>().Where(p => p.ProdNoteId == productionNote.Id).ToList();
                if (productNoteVolumes.Count > 0)
                {
                    // The note's finished box count is the number of reported rolls summed over
                    // all of its segments.
                    finishBoxQty = productNoteVolumes.Sum(p => p.WorkQty);
                }
                // GlueFinishQty receives the same theoretical total as TheoryFinishQty.
                DB.Update<ProductionNote>().Set(p => p.FinishQty, finishQty).Set(p => p.TheoryFinishQty, finishTheoryQty).Set(p => p.GlueFinishQty, finishTheoryQty).Set(p => p.FinishBoxQty, finishBoxQty).Where(p => p.Id == productionNote.Id).Execute();
                //生成巡检任务
                foreach (var gluePatrolInsp in gluePatrolInspEvents)
                {
                    AppRuntime.Service.Resolve<IGluePatrolInsp>().GenerateGluePatrolInsp(gluePatrolInsp);
                }
                // The segment is re-read so the WorkQty incremented above is compared with its
                // BoxQty. Example: with BoxQty 5, the fifth report sets WorkQty to 5 and the
                // segment state becomes Finish.
                var productNoteVolumeEntity = this.Query<ProductNoteVolume>().Where(p => p.Id == productNoteVolume.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (productNoteVolumeEntity != null && productNoteVolumeEntity.WorkQty >= productNoteVolumeEntity.BoxQty)
                {
                    DB.Update<ProductNoteVolume>().Set(p => p.State, ProdNoteVolumeState.Finish).Where(p => p.Id == productNoteVolume.Id).Execute();
                }
                //重新计算背胶报工详情单个总米数、总箱数、总面积
                UpdateLawnWorkReport(adhesiveBackWorkReport.Id);
                //生成物料堆栈
                foreach (ItemLabel itemLabel in parentLabels)
                {
                    // Every label, not just one per parent label, is passed to ProductStorage with
                    // its own work order.
                    ProductStorage(itemLabel.WorkOrderId.Value, itemLabel);
                }
                // The roll's sortie row, found by production volume and report roll number,
                // records which backing-glue machine processed it.
                DB.Update<VolumeNoSortie>().Where(p => p.VolumeId == productNoteVolume.ProductionVolumeId && p.No == adhesiveReportSeq.ReportVolumeNo).Set(p => p.BackGlueMachineId, currMachineId).Execute();
                // Complete must be the last step; an exception before it leaves the scope
                // uncompleted, so its database work is not committed.
                tran.Complete();
            }
            // After commit, event quantities are summed per work-order number and sent once per
            // order. Example: labels of 30 and 20 on the same order give one call with 50.
            var woReportItems = woReportDetailEvents.GroupBy(p => p.OrderNo).Select(p => new { OrderNo = p.Key, ReportingQty = p.Sum(t => t.ReportingQty) }).ToList();
            woReportItems.ForEach(reportItem => AppRuntime.Service.Resolve<CYVIVO.EventMessages.MES.IUpLoadInterfaseOA>().UpAdhesiveBacking(reportItem.OrderNo, reportItem.ReportingQty, 0));
            return true;
        }
      
    }
}
