/*
 * Validates and dispatches a tufting work report for one production note. ReportingTuftingWork
 * checks the input ranges, that the note exists in an allowed state, that the current user's
 * employee record has a work group, and that every first-article confirmation for this note,
 * process and machine is complete. It then hands the report to StandardTuftingReportWork or
 * PatternGrassTuftingReportWork, depending on IsPatternGrass. When the chosen volume segment
 * belongs to a merge group, the report is repeated for each other segment in that group, all
 * sharing one generated volume number.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.Datas;
using CYVIVO.MES.ProduceConfirms;
using CYVIVO.MES.ProduceConfirms.Enum;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.RBAC;
using CYVIVO.Resources.Employees;
using System;
using System.Data;
using System.Linq;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    /// <summary>
    /// 簇绒制令单Controller
    /// </summary>
    public partial class TuftingProdNoteController : DomainController
    {
        /// <summary>
        /// 剪毛条草坪报工
        /// </summary>
        public virtual bool ReportingTuftingWork(ReportingWorkData reportingWorkData)
        {
            // Input checks run before any query, so bad data is rejected without touching the
            // database.
            if (reportingWorkData == null) throw new ValidationException("报工数据为空".L10N());
            if (reportingWorkData.ProductVolumeId == null || reportingWorkData.ProductVolumeId <= 0) throw new ValidationException("请选择[卷号段]".L10N());
            if (reportingWorkData.StartBoxNum <= 0) throw new ValidationException("[开始卷号]应该大于零".L10N());
            if (reportingWorkData.EndBoxNum <= 0) throw new ValidationException("[结束卷号]应该大于零".L10N());
            // An equal start and end is allowed, meaning a single roll.
            if (reportingWorkData.StartBoxNum > reportingWorkData.EndBoxNum) throw new ValidationException("[开始卷号]不能大于[结束卷号]".L10N());
            if (reportingWorkData.Meters <= 0) throw new ValidationException("[米数]应该大于零".L10N());
            // Machine hours and person count must both be positive or both be non-positive; for
            // example, MachineHours 2 with PersonQty 0 fails here, and 0 with 0 passes.
            if (reportingWorkData.MachineHours > 0 && reportingWorkData.PersonQty <= 0) throw new ValidationException("[台时]大于零时，报工人数必填！".L10N());
            if (reportingWorkData.PersonQty > 0 && reportingWorkData.MachineHours <= 0) throw new ValidationException("[报工人数]大于零时，台时必填！".L10N());

            // ProductionNoteId is not range-checked above, so an unknown or zero id ends in the
            // not-found error below.
            var productionNote = this.Query<ProductionNote>().Where(p => p.Id == reportingWorkData.ProductionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productionNote == null) throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(reportingWorkData.ProductionNoteId));

            // Only Sended, Producing and Finish notes accept reports, so a finished note can still
            // take further reports.
            if (productionNote.State != ProdNoteState.Sended && productionNote.State != ProdNoteState.Producing && productionNote.State != ProdNoteState.Finish)
                throw new ValidationException("生产通知单[{0}]的状态为[{1}]，不能进行报工".L10nFormat(productionNote.No, productionNote.State.ToLabel()));
            // The work group is read from the employee whose id is the current identity.
            if (!RF.GetById<Employee>(AppRuntime.IdentityId).WorkGroupId.HasValue)
            {
                throw new ValidationException("请先配置班组后再进行报工！".L10N());
            }

            // Confirmations are matched on the note, the note's own process and the machine from
            // the request.
            var produceConfirms = this.Query<ProduceConfirm>().Where(p => p.ProductionNoteId == reportingWorkData.ProductionNoteId && p.ProcessId == productionNote.ProcessId && p.MachineId == reportingWorkData.CurrMachineId).ToList();
            // No match means first-article confirmation was never started; any single match that
            // is not Completion blocks the report.
            if (produceConfirms == null || produceConfirms.Count() == 0)
            {
                throw new ValidationException("当前通知单和机台号未触发首件确认！".L10N());
            }
            else
            {
                foreach (var pro in produceConfirms)
                {
                    if (pro.ConfirmState != ProConfirmState.Completion)
                    {
                        throw new ValidationException("当前通知单和机台号未完成首件确认！".L10N());
                    }
                }
            }

            // Pattern grass and standard notes use separate report methods but the same merge
            // handling.
            if (!productionNote.IsPatternGrass)
            {
                var productVolume = this.Query<ProductNoteVolume>().Where(p => p.Id == reportingWorkData.ProductVolumeId.Value).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

                // A non-empty MergeVolumeNo means this segment is merged with other segments of
                // the same note.
                if (!productVolume.MergeVolumeNo.IsNullOrEmpty())//合并卷号段
                {
                    // A new GUID string is passed to the main report and to every merged report so
                    // they share one volume number; unmerged reports pass an empty string instead.
                    var volumeNo = Guid.NewGuid().ToString();
                    //主线半成品条形码
                    StandardTuftingReportWork(reportingWorkData, productionNote, volumeNo);
                    //合并卷
                    var productVolumes = this.Query<ProductNoteVolume>().Where(n => n.ProdNoteId == reportingWorkData.ProductionNoteId && n.Id != productVolume.Id && n.ProductionVolume.MergeVolumeNo == productVolume.MergeVolumeNo).ToList(new EagerLoadOptions().LoadWithViewProperty());
                    // The chosen segment is excluded, so it is reported only once, by the call
                    // above.
                    foreach (var item in productVolumes)
                    {
                        var mergeReportingWorkData = reportingWorkData.Copy();
                        mergeReportingWorkData.ProductVolumeId = item.Id;
                        // Roll numbers keep the same offset from each segment's bounds; for
                        // example, reported start 5 on a segment starting at 1 gives 15 for a
                        // segment starting at 11.
                        mergeReportingWorkData.StartBoxNum = reportingWorkData.StartBoxNum - productVolume.StartBoxNum + item.StartBoxNum;
                        mergeReportingWorkData.EndBoxNum = reportingWorkData.EndBoxNum - productVolume.EndBoxNum + item.EndBoxNum;
                        // People, working hours, machine hours and resting time are zeroed, so
                        // only the main report carries them.
                        mergeReportingWorkData.PersonQty = 0;
                        mergeReportingWorkData.WorkingHours = 0;
                        mergeReportingWorkData.MachineHours = 0;
                        mergeReportingWorkData.RestingTime = 0;

                        StandardTuftingReportWork(mergeReportingWorkData, productionNote, volumeNo);
                    }
                }
                else
                {
                    // An empty volume number marks a report with no merge group.
                    StandardTuftingReportWork(reportingWorkData, productionNote, "");
                }
            }
            else
            {
                // Mirrors the standard branch, calling PatternGrassTuftingReportWork instead.
                var productVolume = this.Query<ProductNoteVolume>().Where(p => p.Id == reportingWorkData.ProductVolumeId.Value).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (!productVolume.MergeVolumeNo.IsNullOrEmpty())//合并卷号段
                {
                    var volumeNo = Guid.NewGuid().ToString();
                    // The MES accessor scope stays open around the main report and all merged
                    // reports.
                    using (DbAccesserFactory.Create("MES"))
                    {
                        //主线半成品条形码
                        PatternGrassTuftingReportWork(reportingWorkData, productionNote, volumeNo);
                        //合并卷
                        var productVolumes = this.Query<ProductNoteVolume>().Where(n => n.ProdNoteId == reportingWorkData.ProductionNoteId && n.Id != productVolume.Id && n.ProductionVolume.MergeVolumeNo == productVolume.MergeVolumeNo).ToList(new EagerLoadOptions().LoadWithViewProperty());
                        foreach (var item in productVolumes)
                        {
                            var mergeReportingWorkData = reportingWorkData.Copy();
                            mergeReportingWorkData.ProductVolumeId = item.Id;
                            mergeReportingWorkData.StartBoxNum = reportingWorkData.StartBoxNum - productVolume.StartBoxNum + item.StartBoxNum;
                            mergeReportingWorkData.EndBoxNum = reportingWorkData.EndBoxNum - productVolume.EndBoxNum + item.EndBoxNum;
                            mergeReportingWorkData.PersonQty = 0;
                            mergeReportingWorkData.WorkingHours = 0;
                            mergeReportingWorkData.MachineHours = 0;
                            mergeReportingWorkData.RestingTime = 0;

                            PatternGrassTuftingReportWork(mergeReportingWorkData, productionNote, volumeNo);
                        }
                    }
                }
                else
                {
                    // Unmerged pattern grass report, with an empty volume number.
                    PatternGrassTuftingReportWork(reportingWorkData, productionNote, "");
                }
            }
            // Failures surface only as exceptions, so a normal return is always true.
            return true;
        }
    }
}
