/*
 * Saves lawn production notes, their auxiliary items and batch selections, and voids lawn factory
 * notes. Every write runs inside an "MES" transaction scope that commits only if no validation
 * throws. Auxiliary item saves end by rebuilding the owning note's AuxiliaryMaterial text from all
 * of its items. Save compares the incoming note with the stored copy and runs the machine-change
 * and split checks before saving. It then refreshes batch info and, after commit, copies changed
 * scheduling results back onto the note.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Data;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.WorkOrders;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.Items;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionNotes.ProductNoteAuxiliaryItems;
using CYVIVO.MES.ProductionNotes.ProductNoteBatchs;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using Newtonsoft.Json;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using CYVIVO.MES.LawnWorkOrders.Datas;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController:DomainController,EventMessages.MES.LawnProdNotes.ILawnProdNote
    {
        public virtual void SelectProductNoteBatches(EntityList<ProductNoteBatch> items)
        {
            // Rows without an AssignQty are ignored, not rejected; e.g. {null, 5, 0} keeps {5, 0},
            // passes the "any" check, then fails the non-positive check because of the 0.
            var batchs = items.Where(p=>p.AssignQty.HasValue == true).ToList();
            if (!batchs.Any()) throw new ValidationException("需要存在任一行的分配数量大于0".L10N());
            if (batchs.Any(p => p.AssignQty <=0 )) throw new ValidationException("分配数量不能小于0".L10N());
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                batchs.ForEach(x =>
                {
                });
                scope.Complete();
            }
        }

        public virtual void AddAuxiliaryItems(List<ProductNoteAuxiliaryItem> items)
        {
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                items.ForEach(x =>
                {
                    // Forcing New status and a fresh id makes the repository insert each item,
                    // whatever status or id it arrived with.
                    x.PersistenceStatus = PersistenceStatus.New;
                    x.GenerateId();
                    RepositoryFactory.Save(x);
                });
                // Runs after all inserts in the same transaction so the summary includes the new
                // rows; the first item's note id is used for the whole list.
                this.UpdateAuxiliaryMaterial(items.FirstOrDefault().ProductionNoteId);
                scope.Complete();
            }
        }

        public virtual void SaveAuxiliaryItems(EntityList<ProductNoteAuxiliaryItem> items)
        {
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // Taken before Save; when every live row was removed, a deleted row still supplies
                // the note id.
                var item = (items.FirstOrDefault() ?? items.DeletedList.FirstOrDefault());
                RepositoryFactory.Save(items);

                // The pattern match skips the summary update when neither list holds an item.
                if (item is ProductNoteAuxiliaryItem noteItem)
                {
                    UpdateAuxiliaryMaterial(noteItem.ProductionNoteId);
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// 更新生产通知单的辅助材料信息
        /// </summary>
        /// <param name="noteId"></param>
        private void UpdateAuxiliaryMaterial(double noteId)
        {
            // Eager-loading Item lets the codes be read without a query per row.
            var options = new EagerLoadOptions().LoadWith(ProductNoteAuxiliaryItem.ItemProperty);
            var items = Query<ProductNoteAuxiliaryItem>().Where(p => p.ProductionNoteId == noteId).ToList(options: options);
            // Codes " A1" and "B2 " give "A1,B2"; a note with no items gets an empty string.
            var result = string.Join(",", items.Select(p => p.Item).ToList().Select(p => p.Code.Trim()));
            DB.Update<ProductionNote>()
            .Set(p => p.AuxiliaryMaterial, result)
            .Where(p => p.Id == noteId)
            .Execute();
        }

        public virtual void Save(ProductionNote note)
        {
            // Null or No means a normal order; only then do the machine-change split handling and
            // the batch refresh run.
            var subType = note.IsSampleOrderNew;
            // The stored copy is the baseline for detecting what the caller changed.
            var oldNote = GetById<ProductionNote>(note.Id);
            if (oldNote.NoteType == ProdNoteType.LawnFactory)
            {
                if (oldNote.SubmitState == ProdNoteSubmitState.Finished)
                    throw new ValidationException("该生产通知单已{0}，不允许保存".L10nFormat(ProdNoteSubmitState.Finished.ToLabel()));

                // The first save of a New lawn factory note moves it to ToBeSubmit.
                if (oldNote.SubmitState == ProdNoteSubmitState.New)
                    note.SubmitState = ProdNoteSubmitState.ToBeSubmit;
            }

            // 下达机台号变更处理
            var changeVolume = note.VolumeList.Where(p => p.PersistenceStatus == PersistenceStatus.Modified).FirstOrDefault();


            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                if (subType == YesNo.No || subType == null)
                {
                    // Only workshop notes qualify, and only when the main machine differs or a
                    // volume row is Modified; only the first modified row is considered.
                    if (note.NoteType == ProdNoteType.LawnWorkShop && (oldNote.MachineId != note.MachineId || changeVolume != null))
                    {
                        // 判断是否需要拆单
                        UpdateReleaseMachine(oldNote, note, changeVolume);
                        // Reached only if the split checks did not throw; these flags are
                        // persisted by the Save below.
                        note.SplitOrderById = AppRuntime.IdentityId;
                        note.IsSplitOrder = true;
                    }
                }

                // Saving inside the scope means any later exception before Complete discards this
                // save too.
                RepositoryFactory.Save(note);

                #region 明细清空变更点位
                // Batch info is rebuilt from the saved note id, so it must follow the Save.
                if (subType == YesNo.No || subType == null)
                {
                    // 更新批次信息
                    ServiceResolver.Resolve<ProductionNoteController>().UpdateNoteBatchInfo(note.Id);
                }
                #endregion

                scope.Complete();
            }


            //通知排程，计算通知单是否有变（开工、完工），任一变更自动重算。
            if (note.State == ProdNoteState.Sended || note.State == ProdNoteState.Producing)
            {
                // Runs after commit, so scheduling sees the saved data; when IsChanged is true,
                // plan dates, sort index and OverProductionNo are written straight to the note
                // row.
                var ZennotiaProductionNote = ServiceResolver.Resolve<ProductionNoteController>().GetLatestSchedulingValidateMachine(note.Id);
                if (ZennotiaProductionNote != null && ZennotiaProductionNote.IsChanged == true)
                {
                    ((IEntityUpdate)DB.Update<ProductionNote>().Where(p => p.Id == note.Id).Set(p => p.PlanBeginDate, ZennotiaProductionNote.PlanBeginDate).Set(p => p.PlanEndDate, ZennotiaProductionNote.PlanEndDate).Set(p => p.SortIndex, ZennotiaProductionNote.SortIndex).Set(p => p.OverProductionNo, ZennotiaProductionNote.OverProductionNo)).Execute();
                }
            }

        }

        /// <summary>
        /// 需求计划备注保存。
        /// </summary>
        /// <param name="note"></param>
        public virtual void RequirementSave(ProductionNote note)
        {
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(note);
                // Copies PlanRemark to every note whose SourceId is this note's id; if note 10 has
                // remark "R", all notes with SourceId 10 get "R".
                DB.Update<ProductionNote>()
                    .Set(p => p.PlanRemark, note.PlanRemark)
                    .Where(p => p.SourceId == note.Id).Execute();
                scope.Complete();
            }
        }

        /// <summary>
        /// 作废要求
        /// 排产已作废，或排产订单状态为[订单取消]或[排产取消]时才允许作废；
        /// 作废成功后通知单提交状态改为[作废]。
        /// </summary>
        /// <param name="note"></param>
        /// <exception cref="ValidationException"></exception>
        public virtual void ScrappedLawnProdNote(LawnFacProdNote note)
        {
            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {

                // The schedule is looked up using the note's No as its code.
                SchedulingBase schedule = ServiceResolver.Resolve<SchedulingController>().GetScheduleByCode(note.No);

                // A missing schedule falls to the else branch and throws, so Complete is skipped
                // and nothing is written.
                if (null != schedule && (schedule.State == SchedulingState.Disable || schedule.BillState == BillState.OrderCancel || schedule.BillState == BillState.Cancelled))
                {
                    ((IEntityUpdate)DB.Update<LawnFacProdNote>().Set(p => p.SubmitState, ProdNoteSubmitState.Scrapped).Where(p => p.Id == note.Id)).Execute();
                }
                else
                {
                    throw new ValidationException("未获取到簇绒排产或排产订单状态不是【排产取消】或【订单取消】且数据状态不是【作废】。".L10N());
                }
                scope.Complete();
            }
        }

        #region 私有方法
        // 更新下达机台
        private void UpdateReleaseMachine(ProductionNote dbNote, ProductionNote note, ProductNoteVolume changeVolume)
        {
            // 判断拆单卷明细
            var volumeNoSortie = changeVolume?.VolumeNoSortiesAttachList?.FirstOrDefault();

            // 在此次修改下达机台号之前进行每种可能进来的判断
            ValidationSplit(dbNote, changeVolume, volumeNoSortie);

            // A main machine change is only allowed while the stored note is New or ToBeSend.
            if (dbNote.MachineId != note.MachineId)
            {
                // 通知单拆单判断
                if (!dbNote.State.Belongs(ProdNoteState.New, ProdNoteState.ToBeSend))
                    throw new ValidationException("当前通知单为[{0}]状态，不允许修改主机台号。".L10nFormat(dbNote.State.ToLabel()));

                UpdateReleaseMachineFormNoteChange(note);
            }

            // A modified volume with no attached sortie detail is a volume-level split, allowed
            // only while Sended or Producing.
            if (changeVolume != null && volumeNoSortie == null)
            {
                // 卷段拆单判断
                if (!dbNote.State.Belongs(ProdNoteState.Sended, ProdNoteState.Producing))
                    throw new ValidationException("当前通知单为[{0}]状态，不允许拆单。".L10nFormat(dbNote.State.ToLabel()));
                // The process name decides which machine column the volume change targets.
                UpdateReleaseMachineFormVolChange(changeVolume, note.Process.PrimaryName, note.Id);
            }

            // 卷段拆单判断
            if (volumeNoSortie != null)
            {
                // 通知单拆单判断
                if (!dbNote.State.Belongs(ProdNoteState.Sended, ProdNoteState.Producing))
                    throw new ValidationException("当前通知单为[{0}]状态，不允许拆单。".L10nFormat(dbNote.State.ToLabel()));

                // Only the column for the note's process is written: Tufting sets TuftingMachineId
                // and Backglue sets BackGlueMachineId; any other process leaves the detail
                // unchanged.
                if (note.Process.PrimaryName == ProcessNameEnum.Tufting)
                    DB.Update<VolumeNoSortie>().Where(p => p.Id == volumeNoSortie.Id).Set(p => p.TuftingMachineId, volumeNoSortie.TuftingMachineId).Execute();

                if (note.Process.PrimaryName == ProcessNameEnum.Backglue)
                    DB.Update<VolumeNoSortie>().Where(p => p.Id == volumeNoSortie.Id).Set(p => p.BackGlueMachineId, volumeNoSortie.BackGlueMachineId).Execute();
            }

        }

        // 拆单判断
        private void ValidationSplit(ProductionNote dbNote, ProductNoteVolume changeVolume, VolumeNoSortie volumeNoSortie)
        {
            // Finished or closed notes block every change path, including main machine changes.
            if (dbNote.State.Belongs(ProdNoteState.Finish, ProdNoteState.Close)) throw new ValidationException("当前通知单状态为[{0}]，无法拆单。".L10nFormat(dbNote.State.ToLabel()));
            // Without a changed volume only the state check applies.
            if (changeVolume == null) return;

            #region 变更前
            List<ProductNoteVolume> dbPvList = dbNote.VolumeList.ToList();
            // 存在被变更数据被异步修改为已完工状态。
            var finishList = dbPvList
                .Where(p => p.Id == changeVolume.Id && p.State == ProdNoteVolumeState.Finish)
                .ToList();
            // Guards against the stored row reaching Finish after the caller loaded it.
            if (finishList.Count > 0) throw new ValidationException("存在变更的卷段号被异步修改为完工状态，无法拆单，请刷新界面数据重新提交。".L10N());
            // 组合数据，减轻后续运算
            var changeVolumeList = new List<ProductNoteVolume>() { changeVolume };
            // The edited row replaces its stored version, giving the post-edit list; e.g. note
            // machine M1 and stored volumes [M1, M2], editing the first to M3 yields [M3, M2],
            // which fails the Backglue check below.
            changeVolumeList.AddRange(dbPvList.Where(p => p.Id != changeVolume.Id));

            // 背胶通知单，验证卷段号下达机台号至少一条与通知单机台号一致
            if (dbNote.Process.PrimaryName == ProcessNameEnum.Backglue && changeVolumeList.All(p => p.ReleaseMachineId != dbNote.MachineId)) throw new ValidationException("修改失败，[卷段号]下达机台号至少需保留一条与通知单机台号一致。".L10N());
            #endregion

            #region 变更后
            // The remaining checks apply only to a detail-level change.
            if (volumeNoSortie == null) return;

            // Loads the sibling details of the same production volume with their machine ids.
            var volumeIdList = Query<VolumeNoSortie>()
                .Where(p => p.VolumeId == changeVolume.ProductionVolumeId)
                .Select(p => new
                {
                    ID = p.Id,
                    TUFTING_MACHINE_ID = p.TuftingMachineId,
                    BACK_GLUE_MACHINE_ID = p.BackGlueMachineId
                }).ToList();
            var volumeSortieList = new List<VolumeNoSortie>() { volumeNoSortie };
            // The edited detail goes first and its stored version is excluded, mirroring the
            // volume list built above.
            volumeSortieList.AddRange(volumeIdList.Where(p => p.Id != volumeNoSortie.Id));


            // At least one detail must still match the volume's ReleaseMachineId in the column for
            // the note's process.
            if (dbNote.Process.PrimaryName == ProcessNameEnum.Backglue && volumeSortieList.All(p => p.BackGlueMachineId != changeVolume.ReleaseMachineId)) throw new ValidationException("修改失败，[卷段号明细]下达机台号至少需保留一条与[卷段号]下达机台号一致。".L10N());
            if (dbNote.Process.PrimaryName == ProcessNameEnum.Tufting && volumeSortieList.All(p => p.TuftingMachineId != changeVolume.ReleaseMachineId)) throw new ValidationException("修改失败，[卷段号明细]下达机台号至少需保留一条与[卷段号]下达机台号一致。".L10N());

            // 拆分后卷段号明细是否存在存在报工。
            if (dbNote.Process.PrimaryName == ProcessNameEnum.Tufting)
            {
                // Work report details for this note decide whether the edited detail already has
                // reported output.
                var list = ServiceResolver.Resolve<TuftingProdNoteController>().GetLawnWorkReportDetails(dbNote.Id, null, new List<OrderInfo>());
                // The detail No is passed through RemoveLetters and the result is converted to a
                // decimal box number.
                decimal volNo = Convert.ToDecimal(RemoveLetters(volumeNoSortie.No));
                // A report blocks the change when it has the same VolumeNoSeg and its box range
                // covers that number; e.g. box 12 falls inside StartBoxNum 10 to EndBoxNum 15.
                var reportDetail = list.Where(p => p.VolumeNo == volumeNoSortie.VolumeNoSeg && p.StartBoxNum <= volNo && p.EndBoxNum >= volNo)
                                  .FirstOrDefault();
                if (reportDetail != null) throw new ValidationException("[卷号]已存在报工明细，不允许调整对应的机台号".L10N());
            }

            #endregion
        }

        #endregion

    }


}
