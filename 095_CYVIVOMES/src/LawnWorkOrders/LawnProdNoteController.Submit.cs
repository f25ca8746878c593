/*
 * Submits lawn production notes and keeps machine assignments on volume strip records
 * (VolumeNoSortie) in step with note or segment changes. Submit checks the note's stored submit
 * state, the required production fields and any special contract. Then, inside one MES
 * transaction, it stamps database time, generates strips and saves the note. In the same
 * transaction it refreshes batch, routing, label and inspection data and sets the flat/curve batch
 * confirmation flags. After the transaction it sends each linked lawn work order's release-factory
 * date to OA, and UpScheduleReleaseFactoryDateByTime resends that data for every lawn-factory note
 * with a wait-check date.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.SpecialContracts;
using CYVIVO.MES.WorkOrders;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    ///     生产通知单
    /// </summary>
    public partial class LawnProdNoteController : DomainController, EventMessages.MES.LawnProdNotes.ILawnProdNote
    {

        #region 更新机台 辅助方法
        /// <summary>
        ///     更新机台 辅助方法
        /// </summary>
        /// <param name="note"></param>
        private void UpdateReleaseMachineFormNoteChange(ProductionNote note)
        {
            // 修改通知单上分段[释放机器]
            DB.Update<ProductNoteVolume>().Where(p => p.ProdNoteId == note.Id && p.State != ProdNoteVolumeState.Finish).Set(p => p.ReleaseMachineId, note.MachineId).Execute();
            // The segment update above runs first. This query then takes the same unfinished
            // segments that have a production volume, so finished segments keep their old release
            // machine and their strips are not touched.
            var proVolIds = this.Query<ProductNoteVolume>().Where(p => p.ProdNoteId == note.Id && p.State != ProdNoteVolumeState.Finish && p.ProductionVolumeId != null).Select(p => new { PRODUCTION_VOLUME_ID = p.ProductionVolumeId }).ToList().Select(p => p.ProductionVolumeId).ToList();
            // Strips are updated per slice of ids from SplitDataExecute, with 1000 as its size
            // argument. Card writes only TuftingMachineId and Glue writes only BackGlueMachineId,
            // so any other process name changes segments but no strip.
            proVolIds.SplitDataExecute(splitProdVolIds =>
            {
                // 修改分束纸上[仿形机编号]
                if (note.Process.PrimaryName == ProcessNameEnum.Card)
                    DB.Update<VolumeNoSortie>().Where(p => splitProdVolIds.Contains(p.VolumeId)).Set(p => p.TuftingMachineId, note.MachineId).Execute();
                // 修改分束纸上[涂胶机编号]
                if (note.Process.PrimaryName == ProcessNameEnum.Glue)
                    DB.Update<VolumeNoSortie>().Where(p => splitProdVolIds.Contains(p.VolumeId)).Set(p => p.BackGlueMachineId, note.MachineId).Execute();
            }, 1000);
        }

        /// <summary>
        ///     更新机台 辅助方法
        /// </summary>
        /// <param name="changeVolume"></param>
        /// <param name="processName"></param>
        /// <param name="noteId"></param>
        private void UpdateReleaseMachineFormVolChange(ProductNoteVolume changeVolume, ProcessNameEnum processName, double noteId)
        {
            //修改分段条纸上[仿型机编号]
            if (processName == ProcessNameEnum.Card)
            {
                // For Card, the changed volume's strips are narrowed to the box ranges already
                // reported on this note's lawn work reports, so strips outside those ranges keep
                // their tufting machine.
                var list = Query<VolumeNoSortie>().Where(p => p.VolumeId == changeVolume.ProductionVolumeId).ToList();
                var lawnList = Query<LawnWorkReport>().Where(p => p.ProductionNoteId == noteId).ToList();
                var lawnWorkReportIdList = lawnList.Select(p => p.Id).Distinct().ToList();
                // An empty details list sends control to the else branch, where every strip of the
                // volume is selected.
                var lawnDetailList = Query<LawnWorkReportDetail>().Where(x => lawnWorkReportIdList.Contains(x.LawnWorkReportId)).ToList();
                var Ids = new List<double>();

                if (lawnDetailList.Count > 0)
                {
                    foreach (var VN in list)
                    {
                        // Letters are stripped before conversion, so "C015" becomes "015" and then
                        // 15. A number that still holds other non-digit characters would make
                        // Convert.ToDecimal throw.
                        var No = Convert.ToDecimal(RemoveLetters(VN.No));
                        // A strip matches when some detail has the same volume segment and its
                        // number lies inside that detail's inclusive box range. With No 15, a
                        // range of 10 to 20 matches, while No 21 would not.
                        if (lawnDetailList.Any(p => p.VolumeNo == VN.VolumeNoSeg && (No >= p.StartBoxNum && No <= p.EndBoxNum)))
                        {
                            Ids.Add(VN.Id);
                        }
                    }
                }
                else
                {
                    Ids = list.Select(p => p.Id).Distinct().ToList();
                }

                // The update runs only when at least one strip was selected.
                if (Ids.Count > 0)
                {
                    // Filtering again by VolumeId keeps the write inside the changed volume, even
                    // though Ids already came from it.
                    DB.Update<VolumeNoSortie>().Where(p => p.VolumeId == changeVolume.ProductionVolumeId && Ids.Contains(p.Id)).Set(p => p.TuftingMachineId, changeVolume.ReleaseMachineId).Execute();
                }
            }
            //修改分段条纸上[涂胶机编号]
            if (processName == ProcessNameEnum.Glue)
                DB.Update<VolumeNoSortie>().Where(p => p.VolumeId == changeVolume.ProductionVolumeId).Set(p => p.BackGlueMachineId, changeVolume.ReleaseMachineId).Execute();
        }
        #endregion

        #region 辅助方法

        /// <summary>
        /// 拆分箱号
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string RemoveLetters(string input)
        {
            // Keeps every character for which char.IsLetter is false, in their original order, so
            // digits, signs and spaces survive: "A1B2" yields "12".
            var output = new StringBuilder();
            foreach (char c in input)
            {
                if (!char.IsLetter(c))
                {
                    output.Append(c);
                }
            }
            return output.ToString();
        }
        #endregion

        #region 提交
        /// <summary>
        ///     提交 [生产通知单] 
        /// </summary>
        /// <param name="note"></param>
        public virtual void Submit(ProductionNote note, bool isJudgeState = true)
        {
            #region 验证状态，防止已提交的数据再次进入弄脏数据
            // Reloads the stored note and compares its submit state with the caller's copy. A note
            // whose state changed after it was loaded is rejected before anything is written.
            var inStateNote = GetById<ProductionNote>(note.Id);
            if (note.SubmitState != inStateNote.SubmitState)
                throw new ValidationException("该生产通知单的提交状态是【{0}】，已发生变化，请刷新后再操作".L10nFormat(inStateNote.SubmitState.ToLabel()));
            // Passing isJudgeState false skips only the allowed-state rule; the stale-state
            // comparison above still applies.
            if (isJudgeState == true)
            {
                if (inStateNote.SubmitState != ProdNoteSubmitState.NotSubmit && inStateNote.SubmitState != ProdNoteSubmitState.ToBeSubmit)
                    throw new ValidationException("该生产通知单的提交状态是【{0}】，只有【{1}】才能进行【提交】".L10nFormat(inStateNote.SubmitState.ToLabel(), ProdNoteSubmitState.ToBeSubmit.ToLabel()));
            }
            #endregion
            #region 验证【草丝方耗】、【标签要求】、【包装膜】、【拔脱力】、【特殊要求】不能为空
            // Rework notes are exempt from all five required-field checks. Other types fail at the
            // first empty field, in this order.
            if (note.SilkCost.IsNullOrEmpty() && note.ProductionType != ProductionType.Rework)
                throw new ValidationException("【生产要求】页签中【草丝放耗】不能为空".L10N());
            if (note.LabelRequirement.IsNullOrEmpty() && note.ProductionType != ProductionType.Rework)
                throw new ValidationException("【生产要求】页签中【标签要求】不能为空".L10N());
            if (note.PackageFilm.IsNullOrEmpty() && note.ProductionType != ProductionType.Rework)
                throw new ValidationException("【生产要求】页签中【包装膜】不能为空".L10N());
            if (note.Pullout.IsNullOrEmpty() && note.ProductionType != ProductionType.Rework)
                throw new ValidationException("【生产要求】页签中【拔脱力】不能为空".L10N());
            if (note.SpecialRequirement.IsNullOrEmpty() && note.ProductionType != ProductionType.Rework)
                throw new ValidationException("【生产要求】页签中【特殊要求】不能为空".L10N());
            #endregion
            #region 专项合同判定
            // 当前只判断[分切前段]的专项合同
            SpecialContract conList = null;
            var spclEnum = SpclContractEnum.No;
            string specialContractNo = null;
            // The special-contract lookup runs only when the stored note's IsSampleOrderNew is No
            // or null. Otherwise the note keeps SpclContractEnum.No and a null contract number.
            if (inStateNote.IsSampleOrderNew == YesNo.No || inStateNote.IsSampleOrderNew == null)
                conList = GetSpecialContract(note.Id, "1");
            if (conList != null)
            {
                spclEnum = SpclContractEnum.Has;
                specialContractNo = conList.ContractId;
            }
            #endregion
            #region 提交
            // Rework notes move to SubmitForUpload and all others to WaitCheck. These values are
            // set on the in-memory note and persisted by the Save inside the transaction.
            note.SubmitState = note.ProductionType == ProductionType.Rework ? ProdNoteSubmitState.SubmitForUpload : ProdNoteSubmitState.WaitCheck;
            note.HasSpclContract = spclEnum;
            note.SpecialContract = specialContractNo;
            var noteId = note.Id;
            // Every write from here to Complete shares one MES transaction, so an exception before
            // Complete leaves none of them committed.
            using (var tran = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // One database timestamp feeds both UpdateDate and WaitCheckDate, so the two
                // values agree.
                var dBTime = RepositoryFactory.Find<ProductionNote>().GetDbTime();
                DB.Update<ProductionNote>().Set(p => p.UpdateDate, dBTime).Where(p => p.Id == noteId).Execute();
                GenerateVolumeNoSortie(note.Id);
                note.WaitCheckDate = dBTime;
                RepositoryFactory.Save(note);
                AppRuntime.Service.Resolve<ProductionNoteController>().UpdateNoteBatchInfo(note.Id);
                SetWoRoutingVersion(note);
                #region 生成成品标签
                GenerateItemLabel(note);
                #endregion

                #region 交片入库任务判断 查询是否含有直丝和弧丝
                // Both flags start as No and stay No when there are no positive volume ids or no
                // work order details for them. If the work orders have no matching BOM items, both
                // become Yes.
                var p_fLat = ConfirmState.No; var p_Curve = ConfirmState.No;
                var allVolList = this.Query<ProductNoteVolume>().Where(n => n.ProdNoteId == note.Id).Select(p => new { PRODUCTION_VOLUME_ID = p.ProductionVolumeId, PRODUCT_TYPE_VIEW = p.ProductionVolume.ProductType }).ToList();// 获取所有段头列表
                // Distinct and the greater-than-zero filter drop repeated and unset volume ids
                // before they reach the Contains query.
                var proVolIds = allVolList.Select(p => p.ProductionVolumeId).Distinct().Where(p => p > 0).ToList(); //获取所有大于0的段头ID

                if (proVolIds.Count > 0)
                {
                    var proWos = Query<ProductionWorkOrderDtl>().Where(n => proVolIds.Contains(n.ProductionVolumeId)).ToList(); // 获取生产通知单段头关联的段头生产工单列表
                    if (proWos.Count > 0)
                    {
                        var woIds = proWos.Where(p => p.WorkOrderId > 0).Select(p => p.WorkOrderId).Distinct().ToList();
                        // Work order BOM lines are joined to items whose MrpPerson matches the
                        // filter text; only their item ids are used below.
                        var itemIds = Query<WorkOrderBom>().Join<Item>((b, w) => b.ItemId == w.Id && w.MrpPerson.Contains("B%") && woIds.Contains(b.WorkOrderId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()); // 通过工单Bom和料品表连接 关联料品信息
                        if (itemIds.Count > 0)
                        {
                            var itemId = itemIds.Select(p => p.ItemId).Distinct().ToList();
                            var items = Query<Item>().Where(p => itemId.Contains(p.Id)).ToList();
                            var item_p = items.Where(p => p.Curvature.Contains("直丝")).FirstOrDefault();//获取直丝料品
                            var item_r = items.Where(p => !p.Curvature.Contains("直丝")).FirstOrDefault();//获取弧丝料品
                            // A flag is set to Yes when no item of that kind exists. If every
                            // item's Curvature contains the straight-yarn text, p_Curve becomes
                            // Yes and p_fLat stays No.
                            if (item_p == null)
                                p_fLat = ConfirmState.Yes;
                            if (item_r == null)
                                p_Curve = ConfirmState.Yes;
                        }
                        else
                        {
                            p_fLat = ConfirmState.Yes;
                            p_Curve = ConfirmState.Yes;
                        }
                    }
                }
                #endregion

                // ValidateInspStds receives the full segment list inside the transaction, so an
                // exception there rolls back every write above.
                ValidateInspStds(allVolList);
                // Writes the two flags together with the special-contract values computed before
                // the transaction, in one update of the note row.
                DB.Update<ProductionNote>().Set(p => p.HasSpclContract, spclEnum).Set(p => p.SpecialContract, specialContractNo).Set(p => p.FlatBatchConfirm, p_fLat).Set(p => p.CurveBatchConfirm, p_Curve).Where(p => p.Id == note.Id).Execute();
                tran.Complete();
            }
            #endregion

            #region OA发送 调整交片入库时间
            var scheduleList = new List<CYVIVO.EventMessages.MES.UpSchedulingData>();
            // The OA push runs after the transaction block, so a failure from here on does not
            // undo the submission.
            var noteList = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == noteId).Select(p => new { WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No, PRODUCTION_NOTE_ID = p.ProductionNoteId }).ToList();
            List<string> woNoList = noteList.Where(p => p.ProductionNoteId == noteId).Select(p => p.WorkOrderNoView).Distinct().ToList();
            // WaitCheckDate is sent as a date-only "yyyy-MM-dd" string, or null when it has no
            // value.
            string moreleasedate = note.WaitCheckDate.HasValue ? note.WaitCheckDate.Value.ToString("yyyy-MM-dd") : null;
            foreach (var orderNo in woNoList)
            {
                // Empty work order numbers are skipped. The rest drop their first two characters,
                // so "AB1234" is sent as "1234".
                if (orderNo.IsNullOrEmpty()) { continue; }
                var scheduleData = new CYVIVO.EventMessages.MES.UpSchedulingData
                {
                    ID = note.No,
                    WorkOrderNo = orderNo.Substring(2),
                    MOReleaseFactory = moreleasedate,
                    SourceMesDoc = note.No,
                    SourceType = "MoDocNo",
                };
                scheduleList.Add(scheduleData);
            }

            // All entries go out in one call, and the call is made even when the list is empty.
            AppRuntime.Service.Resolve<CYVIVO.EventMessages.MES.IUpLoadInterfaseOA>().UpScheduleReleaseFactoryDate(scheduleList);
            #endregion
        }
        /// <summary>
        /// 手動重傳OA調整交片時間
        /// </summary>
        public virtual void UpScheduleReleaseFactoryDateByTime()
        {
            // Builds the same schedule entries as Submit for every lawn-factory note that has a
            // wait-check date, using each note's stored date.
            var scheduleList = new List<CYVIVO.EventMessages.MES.UpSchedulingData>();
            // All work order links are loaded once and then filtered in memory for each note.
            var noteList = this.Query<LawnWOProdNote>().Select(p => new { WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No, PRODUCTION_NOTE_ID = p.ProductionNoteId }).ToList();
            List<string> woNoList = noteList.Select(p => p.WorkOrderNoView).Distinct().ToList();
            var noteLists = this.Query<LawnFacProdNote>().Where(p => p.WaitCheckDate != null && p.NoteType == ProdNoteType.LawnFactory).ToList();
            foreach (var item in noteLists)
            {
                var orders = noteList.Where(p => p.ProductionNoteId == item.Id).ToList();
                List<string> woNoLists = orders.Select(p => p.WorkOrderNoView).Distinct().ToList();
                string moreleasedate = item.WaitCheckDate == null ? null : item.WaitCheckDate.Value.ToString("yyyy-MM-dd");
                foreach (var orderNo in woNoLists)
                {
                    if (orderNo.IsNullOrEmpty()) { continue; }
                    var scheduleData = new CYVIVO.EventMessages.MES.UpSchedulingData
                    {
                        ID = item.No,
                        WorkOrderNo = orderNo.Substring(2),
                        MOReleaseFactory = moreleasedate,
                        SourceMesDoc = item.No,
                        SourceType = "MoDocNo",
                    };
                    scheduleList.Add(scheduleData);
                }
            }
            // Entries for all notes are sent to OA in a single call.
            AppRuntime.Service.Resolve<CYVIVO.EventMessages.MES.IUpLoadInterfaseOA>().UpScheduleReleaseFactoryDate(scheduleList);
        }
        #endregion
    }
}
