/*
 * Handles three actions on a lawn plan sign-off: cancelling a finished one, rejecting one back to
 * an earlier submit state, and flagging a finished one for re-signing. Cancel and reject share a
 * pattern. They load the `LawnFacProdNote`, read the database time, and open a "MES" transaction
 * scope. In that scope they first write `UpdateDate`, then check the other lawn-workshop
 * `ProductionNote` rows that carry the same number, and only then change the submit state. Cancel
 * also deletes those sibling notes, clears scheduling locks through `UnlockSchedulings`, and sends
 * scheduling messages once the scope has completed. Reject relies on
 * `ValidateRejectLawnFacProdNote` for its allowed-transition rules.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Diagnostics;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.Log;
using CYVIVO.MES.Configs;
using CYVIVO.MES.LawnWorkOrders.ViewModels;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        /// <summary>
        /// Reverts a note from Finished to ToBeFinished. Any failure inside the scope leaves it
        /// without reaching `Complete`. External messages are sent only after the scope has
        /// completed.
        /// </summary>
        public virtual void CancelLawnFacProdNote(System.Double noteId)
        {
            // `LoadWithViewProperty` eager-loads view properties for this single note. The loaded
            // object supplies `No` and `IsSampleOrderNew` after the transaction ends.
            var prodNote = Query<LawnFacProdNote>().Where(p => p.Id == noteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (prodNote == null)
            {
                throw new ValidationException("没有找到Id:[{0}]的【计划签单-草坪】数据".L10nFormat(noteId));
            }
            if (prodNote.SubmitState != ProdNoteSubmitState.Finished)
            {
                throw new ValidationException("通知单[{0}]的【提交状态】是【{1}】,只有【签单完成】时才允许取消签单".L10nFormat(prodNote.No, prodNote.SubmitState.ToLabel()));
            }

            // The stamp comes from the database clock, not the application server, and is read
            // before the scope opens.
            var updateTime = RepositoryFactory.Find<LawnFacProdNote>().GetDbTime();
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // This write comes before the sibling check, so a failing check at `L50` ends the
                // scope with this update uncompleted as well.
                DB.Update<LawnFacProdNote>().Set(p => p.UpdateDate, updateTime).Where(p => p.Id == noteId).Execute();
                var oldNoteNo = prodNote.No;
                // Sibling notes share this note's number and the `LawnWorkShop` type but have a
                // different `Id`, so the note itself is never counted.
                var notesTemp = Query<CYVIVO.MES.ProductionNotes.ProductionNote>().Where(p => p.No == oldNoteNo && p.NoteType == ProdNoteType.LawnWorkShop && p.Id != prodNote.Id).ToList();
                if (notesTemp.Count > 0)
                {
                    // Every sibling must still be Open. For example, with three siblings of which
                    // one is not Open, cancellation throws and nothing is deleted.
                    var firstNoteTemp = notesTemp.Where(p => p.State != ProdNoteState.Open).FirstOrDefault();
                    if (firstNoteTemp != null)
                    {
                        throw new ValidationException("已经存在草坪通知单【{0}】状态为【{1}】，无法取消【计划签单】".L10nFormat(firstNoteTemp.No, firstNoteTemp.State.ToLabel()));
                    }
                }
                if (notesTemp.Count > 0)
                {
                    // Link rows are deleted before the notes they point to. Only sibling ids are
                    // used, so this note's own links survive and are read again at `L77`.
                    var noteIds = notesTemp.Select(p => p.Id).Distinct().ToList();
                    DB.Delete<LawnWOProdNote>().Where(s => noteIds.Contains(s.ProductionNoteId)).Execute();
                    DB.Delete<CYVIVO.MES.ProductionNotes.ProductionNote>().Where(s => noteIds.Contains(s.Id)).Execute();
                }
                // A typed null variable lets the `Set` call bind to a nullable `DateTime`,
                // clearing `AuditFinishDate`.
                DateTime? nullDatetme = null;
                DB.Update<LawnFacProdNote>().Set(p => p.SubmitState, ProdNoteSubmitState.ToBeFinished).Set(p => p.AuditFinishDate, nullDatetme).Where(p => p.Id == noteId).Execute();
                // Runs inside the same scope, so unlocking commits or fails together with the
                // state change.
                UnlockSchedulings(noteId);
                scope.Complete();
            }
            // Built after the scope has completed, so no message is sent for a cancellation that
            // threw.
            var upMessages = new List<CYVIVO.EventMessages.MES.UpSchedulingData>();
            // A sample order produces exactly one message, keyed by the note number for every
            // field, with `SourceType` "MesDoc".
            if (prodNote.IsSampleOrderNew == YesNo.Yes)
            {
                var data = new CYVIVO.EventMessages.MES.UpSchedulingData();
                data.ID = prodNote.No;
                data.WorkOrderNo = prodNote.No;
                data.MOReleaseShop = null;
                data.SourceMesDoc = prodNote.No;
                data.SourceType = "MesDoc";
                upMessages.Add(data);
            }
            else
            {
                // Otherwise the message set comes from this note's work-order links. Those links
                // still exist because only sibling links were deleted.
                var woProdNotes = Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == noteId).Select(p => new { WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No, PRODUCTION_NOTE_ID = p.ProductionNoteId }).ToList();
                var workOrderNos = woProdNotes.Where(p => p.ProductionNoteId == noteId).Select(p => p.WorkOrderNoView).Distinct().ToList();
                foreach (var workOrderNo in workOrderNos)
                {
                    // Skipping null or empty numbers keeps `Substring(2)` below from throwing on
                    // them.
                    if (workOrderNo.IsNullOrEmpty())
                    {
                        continue;
                    }
                    var data = new CYVIVO.EventMessages.MES.UpSchedulingData();
                    data.ID = prodNote.No;
                    // The first two characters of the work-order number are dropped. For example,
                    // "AB1234" is sent as "1234".
                    data.WorkOrderNo = workOrderNo.Substring(2);
                    data.MOReleaseShop = null;
                    data.SourceMesDoc = prodNote.No;
                    data.SourceType = "MoDocNo";
                    upMessages.Add(data);
                }
            }
            // The external service is called only when at least one message was built.
            if (upMessages.Count > 0)
            {
                AppRuntime.Service.Resolve<CYVIVO.EventMessages.MES.IUpLoadInterfaseOA>().UpScheduleReleaseShopDate(upMessages);
            }
        }

        /// <summary>
        /// Collects the note's work orders, looks up scheduling rows whose `OrderNo` matches any of
        /// their numbers, and sets `OrderLocked` to false on those rows. `CancelLawnFacProdNote`
        /// calls it inside its open scope.
        /// </summary>
        public virtual void UnlockSchedulings(System.Double noteId)
        {
            // The work orders are obtained through an instance resolved from `AppRuntime.Service`,
            // not through `this`.
            var workOrders = AppRuntime.Service.Resolve<LawnProdNoteController>().GetWorkOrdersByProductionNoteId(noteId);
            var workOrderNos = workOrders.Select(p => p.No).Distinct().ToList();
            // `SplitContains` runs the `Contains` query over the work-order numbers piece by piece
            // and gathers the results into one list.
            var schedulings = workOrderNos.SplitContains(orderNos => Query<SchedulingBase>().Where(t => orderNos.Contains(t.OrderNo)).ToList());
            var ids = schedulings.Select(p => p.Id).Distinct().ToList();
            // No update is issued when no scheduling row matches.
            if (ids.Count > 0)
            {
                // The ids are passed with a size argument of 1000, and each call receives a subset
                // of them as `splitIds`.
                DataProcessEx.SplitDataExecute(ids, splitIds =>
                {
                    DB.Update<SchedulingBase>().Set(p => p.OrderLocked, false).Where(p => splitIds.Contains(p.Id)).Execute();
                }, 1000);
            }
        }

        /// <summary>
        /// Moves a note back to a chosen earlier submit state. Confirmation flags are reset only
        /// for the three earliest target states.
        /// </summary>
        public virtual void RejectLawnFacProdNoteSubmitState(RejectLawnFacProdNoteViewModel model)
        {
            // Both model checks run before any database access.
            if (model == null)
            {
                throw new ValidationException("驳回ViewModel为空".L10N());
            }
            if (model.RejectSubmitState == null)
            {
                throw new ValidationException("请选择【驳回状态】".L10N());
            }
            var prodNote = Query<LawnFacProdNote>().Where(p => p.Id == model.LawnFacProdNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (prodNote == null)
            {
                throw new ValidationException("没有找到Id:[{0}]的【计划签单-草坪】数据".L10nFormat(model.LawnFacProdNoteId));
            }
            var updateTime = RepositoryFactory.Find<LawnFacProdNote>().GetDbTime();
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                DB.Update<LawnFacProdNote>().Set(p => p.UpdateDate, updateTime).Where(p => p.Id == model.LawnFacProdNoteId).Execute();
                var rejectSubmitState = model.RejectSubmitState.Value;
                // Validation runs after the `UpdateDate` write but inside the scope, so a rejected
                // transition leaves the scope uncompleted.
                ValidateRejectLawnFacProdNote(prodNote, rejectSubmitState);
                var oldNote = prodNote;
                // The current confirmation values are carried over unchanged unless the branch at
                // `L150` resets them.
                var flatBatchConfirm = oldNote.FlatBatchConfirm;
                var curveBatchConfirm = oldNote.CurveBatchConfirm;
                var lawnTechConfirm = oldNote.LawnTechConfirm;
                var oldNoteNo = prodNote.No;
                // Uses the same sibling rule as cancel: any non-Open sibling blocks the reject.
                // Unlike cancel, siblings are not deleted here.
                var notesTemp = Query<CYVIVO.MES.ProductionNotes.ProductionNote>().Where(p => p.No == oldNoteNo && p.NoteType == ProdNoteType.LawnWorkShop && p.Id != prodNote.Id).ToList();
                if (notesTemp.Count > 0)
                {
                    var firstNoteTemp = notesTemp.Where(p => p.State != ProdNoteState.Open).FirstOrDefault();
                    if (firstNoteTemp != null)
                    {
                        throw new ValidationException("已经存在草坪通知单【{0}】状态为【{1}】，无法驳回【计划签单】".L10nFormat(firstNoteTemp.No, firstNoteTemp.State.ToLabel()));
                    }
                }
                // For example, rejecting to `ToBeSilkTechAudit` keeps all three confirmations as
                // they were, while rejecting to `ToBeSubmit` sets all three to `UnConfirm`.
                if (model.RejectSubmitState == ProdNoteSubmitState.New || model.RejectSubmitState == ProdNoteSubmitState.ToBeSubmit || model.RejectSubmitState == ProdNoteSubmitState.ToBeAppointLot)
                {
                    //如果是直接驳回为 【新建】、【待提交】、【待指派批号】状态，要把各个确认信息中的状态重置为未确认
                    flatBatchConfirm = ConfirmState.UnConfirm;
                    curveBatchConfirm = ConfirmState.UnConfirm;
                    lawnTechConfirm = ConfirmState.UnConfirm;
                }
                DB.Update<LawnFacProdNote>()
                    .Set(p => p.SubmitState, model.RejectSubmitState)
                    .Set(p => p.FlatBatchConfirm, flatBatchConfirm)
                    .Set(p => p.CurveBatchConfirm, curveBatchConfirm)
                    .Set(p => p.LawnTechConfirm, lawnTechConfirm)
                    .Where(p => p.Id == model.LawnFacProdNoteId)
                    .Execute();

                // Only for `ToBeAppointLot`: the `ProductionNote` with the same id is resubmitted
                // inside this scope, and this step is skipped when none is found.
                if (model.RejectSubmitState == ProdNoteSubmitState.ToBeAppointLot)
                {
                    var lawnNote = Query<CYVIVO.MES.ProductionNotes.ProductionNote>().Where(p => p.Id == model.LawnFacProdNoteId).FirstOrDefault();
                    if (lawnNote != null)
                    {
                        Submit(lawnNote, false);
                    }
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// Checks run in order and the first match throws. For example, current `ToBeSilkTechAudit`
        /// to target `New` passes, current `ToBeSubmit` to `ToBeAppointLot` fails at `L204`, and
        /// current `ToBeAppointLot` to `ToBeSilkTechAudit` fails at `L221`.
        /// </summary>
        public virtual void ValidateRejectLawnFacProdNote(LawnFacProdNote lawnFacProdNote, ProdNoteSubmitState submitState)
        {
            if (lawnFacProdNote.SubmitState == submitState)
            {
                throw new ValidationException("通知单号【{0}】当前【提交状态】与选择的【驳回状态】不能相同".L10nFormat(lawnFacProdNote.No));
            }
            // 驳回状态禁止选择 【待签单确认】、【签单完成-批次】状态
            if (submitState == ProdNoteSubmitState.Finished || submitState == ProdNoteSubmitState.ToBeFinished)
            {
                throw new ValidationException("【驳回状态】不能为【{0}】".L10nFormat(submitState.ToLabel()));
            }

            // 通知单的当前【提交状态】为【新建】，不允许驳回。请到【草坪-订单计划签单】界面修改通知单
            if (lawnFacProdNote.SubmitState == ProdNoteSubmitState.New)
            {
                throw new ValidationException("通知单号【{0}】的【提交状态】是【新建】,无需驳回".L10nFormat(lawnFacProdNote.No));
            }

            //通知单的当前【提交状态】为【签单完成】，不允许修改【提交状态】。请使用【取消签单】功能
            if (lawnFacProdNote.SubmitState == ProdNoteSubmitState.Finished)
            {
                throw new ValidationException("通知单号【{0}】的【提交状态】是【签单完成】,请使用【取消签单】功能".L10nFormat(lawnFacProdNote.No));
            }

            //【新建】和【待提交】的限制功能
            if ((lawnFacProdNote.SubmitState == ProdNoteSubmitState.New || lawnFacProdNote.SubmitState == ProdNoteSubmitState.ToBeSubmit) && submitState == ProdNoteSubmitState.ToBeAppointLot)
            {
                throw new ValidationException("通知单号【{0}】的【提交状态】是【{1}】,不能驳回为【{2}】".L10nFormat(lawnFacProdNote.No, lawnFacProdNote.SubmitState.ToLabel(), submitState.ToLabel()));
            }

            //【待签单状态】的验证
            if (lawnFacProdNote.SubmitState == ProdNoteSubmitState.ToBeFinished)
            {
                if (submitState == ProdNoteSubmitState.Finished || submitState == ProdNoteSubmitState.ToBeFinished)
                {
                    throw new ValidationException("通知单号【{0}】的【提交状态】是【{1}】,不能驳回为【{2}】".L10nFormat(lawnFacProdNote.No, lawnFacProdNote.SubmitState.ToLabel(), submitState.ToLabel()));
                }
            }

            //【待技术网印校验】和【待指派批号后】状态不能驳回到【签单完成-批次】状态
            if (lawnFacProdNote.SubmitState == ProdNoteSubmitState.ToBeSilkTechAudit || lawnFacProdNote.SubmitState == ProdNoteSubmitState.ToBeAppointLot)
            {
                if (submitState == ProdNoteSubmitState.Finished || submitState == ProdNoteSubmitState.ToBeFinished || submitState == ProdNoteSubmitState.ToBeSilkTechAudit || submitState == ProdNoteSubmitState.ToBeAppointLot)
                {
                    throw new ValidationException("通知单号【{0}】的【提交状态】是【{1}】,不能驳回为【{2}】".L10nFormat(lawnFacProdNote.No, lawnFacProdNote.SubmitState.ToLabel(), submitState.ToLabel()));
                }
            }

            //【新建】和【待提交】的限制功能
            if (lawnFacProdNote.SubmitState == ProdNoteSubmitState.ToBeSubmit && submitState != ProdNoteSubmitState.New)
            {
                // From `ToBeSubmit` the only target that gets past this check is `New`.
                throw new ValidationException("通知单号【{0}】的【提交状态】是【{1}】,不能驳回为【{2}】".L10nFormat(lawnFacProdNote.No, lawnFacProdNote.SubmitState.ToLabel(), submitState.ToLabel()));
            }
        }

        /// <summary>
        /// Loads the note as a `ProductionNote`, requires submit state Finished and a work state
        /// other than Finish or Close, then sets `ResignState` to `ReSigning` on the
        /// `LawnFacProdNote` with the same id. This is a single update with no transaction scope.
        /// </summary>
        public virtual void ProdNoteResign(System.Double noteId)
        {
            var lawnNote = this.GetById<CYVIVO.MES.ProductionNotes.ProductionNote>(noteId);
            if (lawnNote == null)
            {
                throw new ValidationException("找不到Id为[{0}]的【计划签单-草坪】".L10nFormat(noteId));
            }
            if (lawnNote.SubmitState != ProdNoteSubmitState.Finished)
            {
                throw new ValidationException("该生产通知单的【提交状态】不是【签单完成】，不允许重签".L10N());
            }
            if (lawnNote.State == ProdNoteState.Finish || lawnNote.State == ProdNoteState.Close)
            {
                // Finish and Close both count as completed for this check; any other state passes.
                throw new ValidationException("该生产通知单已完工，不允许重签".L10N());
            }
            DB.Update<LawnFacProdNote>().Set(p => p.ResignState, ResignState.ReSigning).Where(p => p.Id == noteId).Execute();
        }
    }
}
