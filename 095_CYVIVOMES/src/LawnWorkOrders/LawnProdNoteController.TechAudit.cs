/*
 * Runs the review steps of a lawn production note and looks up item labels for it. While a note is
 * in ToBeAppointLot, three confirmations (lawn tech, flat batch, curve batch) can be done in any
 * order. Each one sets its own flag in an MES transaction, then rereads the note and moves
 * SubmitState to ToBeSilkTechAudit once all three flags are Yes. SilkTechAudit then moves the note
 * on to ToBeFinished. CancelSubmit returns a ToBeAppointLot note to ToBeSubmit, clears the three
 * flags and the wait-check date, and sends the linked work orders to an OA upload service. Most
 * state-changing methods compare the caller's SubmitState with the stored one, so a note that
 * changed since the client loaded it is rejected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.EventMessages.QMS.InspectionStandards;
using CYVIVO.EventMessages.QMS.InspectionStandards.Models;
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.INV;
using CYVIVO.Core.Lib;
using CYVIVO.LogData;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using CYVIVO.Services;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// 草坪生产通知单支持的业务功能
    /// </summary>
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        #region 标签延长使用
        /// <summary>
        /// 根据标签包装号获取标签
        /// </summary>
        public virtual EntityList<ItemLabel> GetItemLabelByVolume(List<double> volumeIds, double productNoteId)
        {
            // The note is loaded only to supply the customer short name copied onto each label,
            // and a missing note stops the lookup before any label query.
            var note = RF.GetById<ProductionNote>(productNoteId);
            if (note == null)
            {
                throw new ValidationException("【没有找到Id为[{0}]通知单".L10nFormat(productNoteId));
            }

            string productionNoteNo = note.No;

            // Duplicate ids are dropped, so a label asked for twice comes back once.
            volumeIds = volumeIds.Distinct().ToList();

            List<double?> nullableVolumeIds = new List<double?>();

            foreach (double volumeId in volumeIds)
            {
                nullableVolumeIds.Add(volumeId);
            }

            // The query lambda gets a list p of ids and returns labels whose Id is in it; ids with
            // no label are simply absent. Results are ordered by Prefix, then VolumeSeqNo; e.g.
            // labels (B,1), (A,2), (A,1) come back as (A,1), (A,2), (B,1).
            var sortList = nullableVolumeIds.SplitContains(p => this.Query<ItemLabel>().Where(c => p.Contains(c.Id)).ToList())
                .OrderBy(p => p.Prefix).ThenBy(p => p.VolumeSeqNo);

            EntityList<ItemLabel> entityList = new EntityList<ItemLabel>();

            foreach (var item in sortList)
            {
                // Remark is overwritten on the loaded labels with the note's customer short name,
                // replacing whatever Remark they held.
                item.Remark = note?.CustShortName;
                entityList.Add(item);
            }

            return entityList;
        }
        #endregion

        #region 取消提交
        public virtual void CancelSubmit(ProductionNote note)
        {
            // The state check reads the stored note, but the save below writes the caller's note
            // object, so any other edits the caller made to it are persisted too.
            ProductionNote noteEntity = this.GetById<ProductionNote>(note.Id);
            if (noteEntity.SubmitState != ProdNoteSubmitState.ToBeAppointLot)
            {
                throw new ValidationException("只有【{0}】的生产通知单才允许取消提交".L10nFormat(ProdNoteSubmitState.ToBeAppointLot.ToLabel()));
            }

            // The transaction wraps only the save; the OA upload further down runs after commit,
            // so an upload failure does not undo the cancellation.
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // All three confirmation flags are reset, so after resubmission lawn tech, flat
                // batch and curve batch must each be confirmed again before the note can reach
                // ToBeSilkTechAudit.
                note.SubmitState = ProdNoteSubmitState.ToBeSubmit;
                note.FlatBatchConfirm = ConfirmState.No;
                note.CurveBatchConfirm = ConfirmState.No;
                note.LawnTechConfirm = ConfirmState.No;
                note.WaitCheckDate = null;

                RF.Save(note);

                scope.Complete();
            }


            #region 取消提交时，发送MO信息
            List<UpSchedulingData> upDataList = new List<UpSchedulingData>();
            // Work orders are found through the LawnWOProdNote link rows that point at this note.
            var woProdNoteRelations = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == note.Id).Select(p => new
            {
                WORK_ORDER_NO_VIEW = p.LawnWorkOrder.No,
                PRODUCTION_NOTE_ID = p.ProductionNoteId
            }).ToList();
            var workOrders = woProdNoteRelations.Where(p => p.ProductionNoteId == note.Id)
                .Select(p => p.WorkOrderNoView)
                .Distinct().ToList();
            // Each distinct, non-blank work order number yields one upload record; blank numbers
            // are skipped.
            foreach (var w in workOrders)
            {
                if (w.IsNullOrEmpty())
                {
                    continue;
                }

                UpSchedulingData upData = new UpSchedulingData();
                upData.ID = note.No;
                // The first two characters of the work order number are dropped, e.g. "XY1234" is
                // sent as "1234"; a number shorter than two characters makes Substring throw.
                upData.WorkOrderNo = w.Substring(2);
                upData.MOReleaseFactory = null;
                upData.SourceMesDoc = note.No;
                upData.SourceType = "MoDocNo";

                upDataList.Add(upData);
            }

            // The OA service is called only when at least one work order produced a record.
            if (upDataList.Count > 0)
            {
                AppRuntime.Service.Resolve<IUpLoadInterfaseOA>().UpScheduleReleaseFactoryDate(upDataList);
            }
            #endregion
        }
        #endregion

        #region OA抄送审批
        public virtual void OAAudit(ProductionNote note)
        {
        }
        #endregion

        #region OA审批完成
        public virtual void OAAuditFinish(ProductionNote note)
        {
        }
        #endregion

        #region 草坪工艺审核
        public virtual void LawnTechAudit(ProductionNote note)
        {
            // The stored note is loaded with its view properties, and the state checks and the
            // machine check below use it.
            ProductionNote noteEntity = Query<ProductionNote>().Where(p => p.Id == note.Id)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            if (noteEntity == null)
            {
                throw new ValidationException("没有找到Id是{0}的通知单".L10nFormat(note.Id));
            }

            // Rejects the request when the caller's copy is stale, e.g. the caller still sees
            // ToBeAppointLot but another user has already moved the note to ToBeSilkTechAudit.
            if (note.SubmitState != noteEntity.SubmitState)
            {
                throw new ValidationException("该生产通知单的提交状态是【{0}】，已发生变化，请刷新后再操作".L10nFormat(noteEntity.SubmitState.ToLabel()));
            }

            if (noteEntity.SubmitState != ProdNoteSubmitState.ToBeAppointLot)
            {
                throw new ValidationException("该生产通知单的提交状态是【{0}】，只有【{1}】才能进行【草坪工艺审核】".L10nFormat(noteEntity.SubmitState.ToLabel(), ProdNoteSubmitState.ToBeAppointLot.ToLabel()));
            }

            // Flip carpet, styrofoam and lawn tech are checked on the caller's note rather than
            // the stored one, because the caller's note is what gets saved.
            if (!note.FlipCarpetType.HasValue)
            {
                throw new ValidationException("【生产要求】页签中【翻毯】不能为空".L10N());
            }

            if (!note.Styrofoam.HasValue)
            {
                throw new ValidationException("【生产要求】页签中【发泡胶】不能为空".L10N());
            }

            if (note.LawnTech.IsNullOrEmpty())
            {
                throw new ValidationException("【生产要求】页签中【草坪工艺】不能为空".L10N());
            }

            if (noteEntity.MachineId == null)
            {
                throw new ValidationException("通知单[{0}]的机台号不能为空".L10nFormat(noteEntity.No));
            }

            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Unlike the flat and curve confirmations, this saves the whole caller's note, and
                // it has no guard against being confirmed twice.
                note.LawnTechConfirm = ConfirmState.Yes;
                RF.Save(note);

                // Rereading inside the transaction picks up flags stored by the other
                // confirmations. E.g. with flat and curve already Yes in the database, setting
                // lawn tech Yes here makes all three Yes and advances the note.
                noteEntity = this.GetById<ProductionNote>(note.Id);
                if ((noteEntity != null) && (noteEntity.FlatBatchConfirm == ConfirmState.Yes) &&
                    (noteEntity.CurveBatchConfirm == ConfirmState.Yes) && (noteEntity.LawnTechConfirm == ConfirmState.Yes))
                {
                    DB.Update<ProductionNote>()
                        .Set(p => p.SubmitState, ProdNoteSubmitState.ToBeSilkTechAudit)
                        .Where(p => p.Id == note.Id)
                        .Execute();
                }

                scope.Complete();
            }
        }
        #endregion

        #region 草坪工艺审核-检验标准校验
        /// <summary>
        /// Checks that every distinct product type among the volumes has both a model inspection
        /// standard and a pullout standard. A missing inspection standard is reported first, so
        /// missing pullout standards only show up once those are maintained; each message lists all
        /// models missing that standard, comma-separated.
        /// </summary>
        private void ValidateInspStds(EntityList<ProductNoteVolume> productNoteVolumes)
        {
            List<string> productTypeViews = productNoteVolumes.Select(p => p.ProductTypeView).Distinct().ToList();

            List<ModelInspStdModel> lawnInspStds = AppRuntime.Service.Resolve<IModelInspectionStandard>().GetIsModelInspStdExist(productTypeViews);
            var modelNotExist = lawnInspStds.Where(p => !p.IsExist).Select(p => p.Model).Distinct().ToList();
            if (modelNotExist.Count > 0)
            {
                throw new ValidationException("未维护当前产品型号[{0}]的型号检验标准。".L10nFormat(string.Join(",", modelNotExist)));
            }

            List<PulloutModel> pulloutModels = AppRuntime.Service.Resolve<IPulloutStandard>().GetIsPulloutStandardExist(productTypeViews);
            modelNotExist = pulloutModels.Where(p => !p.IsExist).Select(p => p.Model).Distinct().ToList();
            if (modelNotExist.Count > 0)
            {
                throw new ValidationException("未维护当前产品型号[{0}]的拔脱力标准。".L10nFormat(string.Join(",", modelNotExist)));
            }
        }
        #endregion

        #region 直丝批次确认
        public virtual void FlatTechAudit(ProductionNote note)
        {
            ProductionNote noteEntity = this.GetById<ProductionNote>(note.Id);
            if (noteEntity == null)
            {
                throw new ValidationException("没有找到Id是{0}的通知单".L10nFormat(note.Id));
            }

            if (note.SubmitState != noteEntity.SubmitState)
            {
                throw new ValidationException("该生产通知单的提交状态是【{0}】，已发生变化，请刷新后再操作".L10nFormat(noteEntity.SubmitState.ToLabel()));
            }

            if (noteEntity.SubmitState != ProdNoteSubmitState.ToBeAppointLot)
            {
                throw new ValidationException("该生产通知单的提交状态是【{0}】，只有【{1}】才能进行【直丝批次确认】".L10nFormat(noteEntity.SubmitState.ToLabel(), ProdNoteSubmitState.ToBeAppointLot.ToLabel()));
            }

            // A second flat batch confirmation is rejected, so the flag only ever goes from No to
            // Yes here, until CancelSubmit clears it.
            if (noteEntity.FlatBatchConfirm == ConfirmState.Yes)
            {
                throw new ValidationException("该生产通知单已经【直丝批次确认】过，不能再次进行【直丝批次确认】".L10N());
            }

            // The batch is read from the stored note, so it must already be saved before
            // confirming.
            if (noteEntity.StraightSilkBatch.IsNullOrEmpty())
            {
                throw new ValidationException("【生产要求】页签中【直丝批次】不能为空".L10N());
            }

            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Only the FlatBatchConfirm column is updated, so other unsaved edits on the
                // caller's note are not written.
                DB.Update<ProductionNote>().Set(p => p.FlatBatchConfirm, ConfirmState.Yes).Where(p => p.Id == note.Id).Execute();

                // Same reread-and-advance step as the other two confirmations; whichever of the
                // three finishes last moves the note to ToBeSilkTechAudit.
                noteEntity = this.GetById<ProductionNote>(note.Id);
                if ((noteEntity != null) && (noteEntity.FlatBatchConfirm == ConfirmState.Yes) &&
                    (noteEntity.CurveBatchConfirm == ConfirmState.Yes) && (noteEntity.LawnTechConfirm == ConfirmState.Yes))
                {
                    DB.Update<ProductionNote>()
                        .Set(p => p.SubmitState, ProdNoteSubmitState.ToBeSilkTechAudit)
                        .Where(p => p.Id == note.Id)
                        .Execute();
                }

                scope.Complete();
            }
        }
        #endregion

        #region 曲丝批次确认
        public virtual void CurveTechAudit(ProductionNote note)
        {
            ProductionNote noteEntity = this.GetById<ProductionNote>(note.Id);
            if (noteEntity == null)
            {
                throw new ValidationException("没有找到Id是{0}的通知单".L10nFormat(note.Id));
            }

            if (note.SubmitState != noteEntity.SubmitState)
            {
                throw new ValidationException("该生产通知单的提交状态是【{0}】，已发生变化，请刷新后再操作".L10nFormat(noteEntity.SubmitState.ToLabel()));
            }

            if (noteEntity.SubmitState != ProdNoteSubmitState.ToBeAppointLot)
            {
                throw new ValidationException("该生产通知单的提交状态是【{0}】，只有【{1}】才能进行【曲丝批次确认】".L10nFormat(noteEntity.SubmitState.ToLabel(), ProdNoteSubmitState.ToBeAppointLot.ToLabel()));
            }

            // As with the flat batch, a repeated curve batch confirmation is rejected.
            if (noteEntity.CurveBatchConfirm == ConfirmState.Yes)
            {
                throw new ValidationException("该生产通知单已经【曲丝批次确认】过，不能再次进行【曲丝批次确认】".L10N());
            }

            if (noteEntity.CurveSilkBatch.IsNullOrEmpty())
            {
                throw new ValidationException("【生产要求】页签中【曲丝批次】不能为空".L10N());
            }

            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Only the CurveBatchConfirm column is written, leaving the caller's other fields
                // untouched.
                DB.Update<ProductionNote>().Set(p => p.CurveBatchConfirm, ConfirmState.Yes).Where(p => p.Id == note.Id).Execute();

                noteEntity = this.GetById<ProductionNote>(note.Id);
                if ((noteEntity != null) && (noteEntity.FlatBatchConfirm == ConfirmState.Yes) &&
                    (noteEntity.CurveBatchConfirm == ConfirmState.Yes) && (noteEntity.LawnTechConfirm == ConfirmState.Yes))
                {
                    DB.Update<ProductionNote>()
                        .Set(p => p.SubmitState, ProdNoteSubmitState.ToBeSilkTechAudit)
                        .Where(p => p.Id == note.Id)
                        .Execute();
                }

                scope.Complete();
            }
        }
        #endregion

        #region 草丝工艺审核
        public virtual void SilkTechAudit(ProductionNote note)
        {
            ProductionNote noteEntity = this.GetById<ProductionNote>(note.Id);
            if (noteEntity == null)
            {
                throw new ValidationException("没有找到Id是{0}的通知单".L10nFormat(note.Id));
            }

            if (note.SubmitState != noteEntity.SubmitState)
            {
                throw new ValidationException("该生产通知单的提交状态是【{0}】，已发生变化，请刷新后再操作".L10nFormat(noteEntity.SubmitState.ToLabel()));
            }

            // ToBeSilkTechAudit is reached only after all three confirmations, so this step cannot
            // run before them.
            if (noteEntity.SubmitState != ProdNoteSubmitState.ToBeSilkTechAudit)
            {
                throw new ValidationException("该生产通知单的提交状态是【{0}】，只有【{1}】才能进行【草丝工艺审核】".L10nFormat(noteEntity.SubmitState.ToLabel(), ProdNoteSubmitState.ToBeSilkTechAudit.ToLabel()));
            }

            // Silk tech is checked on the caller's note, which is the object saved below.
            if (note.SilkTech.IsNullOrEmpty())
            {
                throw new ValidationException("【生产要求】页签中【草丝工艺】不能为空".L10N());
            }

            //自动进行【完成批次】
            note.SubmitState = ProdNoteSubmitState.ToBeFinished;

            // The save runs without an explicit transaction scope and writes the caller's whole
            // note, including the ToBeFinished state just set.
            RF.Save(note);
        }
        #endregion
    }
}
