/*
 * Handles the audit-stage state changes of production notes: resign approval, audit, reject,
 * cancel, restore and assigning over-production numbers. Most methods first load the notes by id
 * and check every one of them, throwing a ValidationException if any fails. They then write their
 * changes inside an MES transaction scope. Audit also looks up the latest tufting scheduling
 * machine for each qualifying note and pushes it to the note's volume rows. ResignAudit copies the
 * resigned fields to workshop notes that share the same number. OverProduct takes its numbers from
 * GetOverProductionNo.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items.Items.Enums;
using CYVIVO.MES.LawnWorkOrders.Configs;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.Services;
using System.Data;
using System.Linq;
using CYVIVO.EventMessages.MES.LawnProdNotes;
using System;
using CYVIVO.MES.LawnWorkOrders.Datas;
using System.Collections.Generic;
using CYVIVO.DataAuth;
using CYVIVO.WMS;
namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController : DomainController, ILawnProdNote
    {
        /// <summary>
        /// 重签审批
        /// </summary>
        /// <param name="id"></param>
        public virtual void ResignAudit(double id)
        {
            // The counter increment runs before the state check. When a check throws, Complete at
            // the end is never reached, so the increment is not committed with this scope.
            using (var transctionscope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified)) {
                // The note is reloaded after this update, so its ResignTimes and ResignDate
                // already hold the new values. For example, a count of 2 becomes 3, and 3 is what
                // the workshop notes receive below.
                DB.Update<ProductionNote>().Where(p => p.Id == id)
                    .Set(p => p.ResignTimes, p => p.ResignTimes + 1)
                    .Set(p => p.ResignDate, DateTime.Now)
                    .Execute();
                //查询最新数据 开启重签后可能重新改了数据  审批的时候再校验下
                ProductionNote note = RF.GetById<ProductionNote>(id, new EagerLoadOptions().LoadWithViewProperty());
                // Resign approval is only valid while the note is in the ReSigning state, and this
                // is checked against freshly loaded data.
                if(note.ResignState != ResignState.ReSigning) throw new ValidationException("只有重签中，才允许重签审批。");
                // Only normal production notes that are not new-style sample orders must have
                // FlipCarpetType and LawnTech. Sample orders and other production types skip both
                // checks.
                if (note.IsSampleOrderNew != YesNo.Yes && note.ProductionType == ProductionType.Normal)
                {
                    if (note.FlipCarpetType == null) throw new ValidationException("【生产要求】页签中【翻毯】不能为空");
                    if (note.LawnTech.IsNullOrEmpty()) throw new ValidationException("【生产要求】页签中【草坪工艺】不能为空");
                }
                // The in-memory note keeps its old ResignState, so the workshop update below sets
                // ReSignConfirm explicitly instead of copying it from note.
                DB.Update<ProductionNote>().Where(p => p.Id == id).Set(p => p.ResignState, ResignState.ReSignConfirm).Execute();
                // 同单号的车间通知单同步更新这些字段
                var workShopNoteIds = this.Query<ProductionNote>().Where(p => p.No == note.No && p.NoteType == ProdNoteType.LawnWorkShop).Select(p => p.Id).ToList().Select(p => p.Id).ToList();
                // When no workshop note exists, only the source note's counter, date and state
                // change.
                if (workShopNoteIds.Count > 0)
                {
                    var SilkCost = note.SilkCost;
                    var LabelRequirement = note.LabelRequirement;
                    var PackageFilm = note.PackageFilm;
                    var Pullout = note.Pullout;
                    var Salesman = note.Salesman;
                    var RegionManager = note.RegionManager;
                    var LawnTech = note.LawnTech;
                    var SilkTech =note.SilkTech;
                    var StraightSilkBatch = note.StraightSilkBatch;
                    var StraightProdBatch = note.StraightProdBatch;
                    var CurveSilkBatch = note.CurveSilkBatch;
                    var CurveProdBatch =  note.CurveProdBatch;
                    var StraightSilkRequirement = note.StraightSilkRequirement;
                    var CurveSilkRequirement = note.CurveSilkRequirement;
                    var StraightSilkCancelBatch =note.StraightSilkCancelBatch;
                    var CurveSilkCancelBatch =  note.CurveSilkCancelBatch;
                    var NoRollVolumeNo = note.NoRollVolumeNo;
                    var Styrofoam = note.Styrofoam;
                    var AuxiliaryMaterial =note.AuxiliaryMaterial;
                    var FlipCarpetType = note.FlipCarpetType;
                    var SpecialRequirement = note.SpecialRequirement;
                    var PlanRemark= note.PlanRemark;

                    // Workshop notes get the source note's ResignTimes and ResignDate copied over,
                    // so they mirror its counter rather than keeping their own.
                    DB.Update<ProductionNote>()
                    .Set(p => p.SilkCost, SilkCost)
                    .Set(p => p.LabelRequirement, LabelRequirement).Set(p => p.PackageFilm, PackageFilm).Set(p => p.Pullout, Pullout)
                    .Set(p => p.Salesman, Salesman).Set(p => p.RegionManager, RegionManager).Set(p => p.LawnTech, LawnTech).Set(p => p.SilkTech, SilkTech)
                    .Set(p => p.StraightSilkBatch, StraightSilkBatch).Set(p => p.StraightProdBatch, StraightProdBatch).Set(p => p.CurveSilkBatch, CurveSilkBatch)
                    .Set(p => p.CurveProdBatch, CurveProdBatch).Set(p => p.StraightSilkRequirement, StraightSilkRequirement).Set(p => p.CurveSilkRequirement, CurveSilkRequirement)
                    .Set(p => p.StraightSilkCancelBatch, StraightSilkCancelBatch).Set(p => p.CurveSilkCancelBatch, CurveSilkCancelBatch).Set(p => p.NoRollVolumeNo, NoRollVolumeNo)
                    .Set(p => p.Styrofoam, Styrofoam).Set(p => p.AuxiliaryMaterial, AuxiliaryMaterial).Set(p => p.FlipCarpetType, FlipCarpetType)
                    .Set(p => p.ResignTimes, note.ResignTimes).Set(p => p.ResignDate, note.ResignDate).Set(p => p.SpecialRequirement, SpecialRequirement).Set(p => p.PlanRemark, PlanRemark)
                    .Set(p => p.ResignState, ResignState.ReSignConfirm)
                    .Where(p => workShopNoteIds.Contains(p.Id))
                    .Execute();
                }
                // All of the updates above commit together only when this line is reached.
                transctionscope.Complete();
            }
        }

        /// <summary>
        /// 审核
        /// </summary>
        public virtual void Audit(List<double> ids)
        {
            // Ids that match no note are ignored. An empty id list passes every check and saves
            // nothing.
            var data = this.Query<ProductionNote>().Where(p => ids.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            // Validation is all-or-nothing: a single note that is not New rejects the whole batch.
            if (data.Any(p => p.State != ProdNoteState.New))
                throw new ValidationException("只有【新建】状态，才允许审核");

            // A null AuditState is read as the enum default and so counts as not audited.
            if (data.Any(p => p.AuditState.GetValueOrDefault() == ProdNoteAuditState.Audited))
                throw new ValidationException("只有未审核，才允许审核");

            // One database timestamp and one identity are taken up front, so every note in the
            // batch gets the same audit time and auditor.
            var now = RF.Find<ProductionNote>().GetDbTime();
            var empId = AppRuntime.IdentityId;
            using (var transctionscope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // The check above guarantees every note is New, so each note moves to ToBeSend
                // here.
                data.ForEach(x =>
                {
                    x.AuditState = ProdNoteAuditState.Audited;
                    x.AuditDate = now;
                    x.AuditEmployeeId = empId; 

                    //审核通过自动更新状态为待下发
                    if(x.State==ProdNoteState.New) x.State = ProdNoteState.ToBeSend;
                });
                // The audit fields are saved before the machine sync. Both belong to the same
                // transaction.
                RF.Save(data);
                //工位的機台需要跟随工单的机台走 
                foreach (var note in data)
                {
                    //主工序名称不为空 不处理
                    if (note.PrimaryName != ProcessNameEnum.None) continue;
                    //返工的或者试样的单 直接过掉
                    if (note.ProductionType == ProductionType.Rework && (note.GrassVolumeType == GrassVolumeType.Normal || note.GrassVolumeType == GrassVolumeType.SampleOrder)) continue;
                    //获取簇绒工单通知单的
                    var data2 = AppRuntime.Service.Resolve<ProductionNoteController>().GetLatestSchedulingValidateMachine(note.Id);
                    // Only notes whose latest scheduling reports a changed machine get their
                    // machine, plan dates, sort index and over-production number overwritten.
                    if (data2 != null &&data2.IsChanged)
                    {
                        //修改工单通知单信息  
                        DB.Update<ProductionNote>().Where(p => p.Id == note.Id)
                        .Set(p => p.MachineId, data2.MachineId).Set(p => p.PlanBeginDate, data2.PlanBeginDate)
                        .Set(p => p.PlanEndDate, data2.PlanEndDate).Set(p => p.SortIndex, data2.SortIndex).Set(p => p.OverProductionNo, data2.OverProductionNo)
                        .Execute();
                        // The list holds nullable ids because ProductionVolumeId on
                        // ProductNoteVolume is nullable.
                        List<double?> volumeIds = new List<double?>();
                        //修改收发单
                        //通知单生产工艺信息
                        var lists = this.Query<ProductNoteVolume>().Where(n => n.ProdNoteId == note.Id).ToList();
                        if (lists.Count > 0)
                        {
                            // All volume rows of the note get the new release machine in one
                            // update, even though the list was loaded just to collect ids.
                            DB.Update<ProductNoteVolume>().Where(p => p.ProdNoteId == note.Id).Set(p => p.ReleaseMachineId, data2.MachineId).Execute();
                            volumeIds = lists.Select(p => p.ProductionVolumeId).ToList();
                            // SplitDataExecute passes the ids to the callback in portions. Each
                            // portion updates the tufting machine of matching VolumeNoSortie rows.
                            volumeIds.SplitDataExecute(splitids =>
                            {
                                DB.Update<VolumeNoSortie>().Where(p => splitids.Contains(p.VolumeId))
                                .Set(p => p.TuftingMachineId, data2.MachineId).Execute();
                            });
                        }                        
                    }
                }
                transctionscope.Complete();
            }
        }

        /// <summary>
        /// 驳回
        /// </summary>
        public virtual void Reject(List<double> ids)
        {
            // Reject loads without view properties because only state and audit fields are checked
            // and changed.
            var data = this.Query<ProductionNote>().Where(p => ids.Contains(p.Id))
                .ToList();

            // Both conditions must hold for every note: the state is ToBeSend and the note is
            // audited.
            if (data.Any(p => p.State != ProdNoteState.ToBeSend))
                throw new ValidationException("只有【待下发】，才允许驳回");

            if (data.Any(p => p.AuditState.GetValueOrDefault() != ProdNoteAuditState.Audited))
                throw new ValidationException("只有已审核，才允许驳回");

            using (var transctionscope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                data.ForEach(x =>
                {
                    // These assignments reverse what Audit set, returning each note to New and
                    // unaudited.
                    x.State = ProdNoteState.New;
                    x.AuditState = ProdNoteAuditState.NoAudit;
                    x.AuditDate = null;
                    x.AuditEmployeeId = null;
                });
                RF.Save(data);
                transctionscope.Complete();
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public virtual void Cancel(List<double> ids)
        {

            // Every matching note is loaded and checked before any of them is closed.
            var notes = this.Query<ProductionNote>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Ids of notes that passed all checks are collected here. A throw on any note leaves
            // every note unchanged.
            var closeIds = new List<double>();
            foreach (var list in notes)
            {
            //如果工序不是 簇绒和背胶
            if(list.ProcessCode!="CR"&&list.ProcessCode!="BJ") throw new ValidationException("非簇绒和背胶通知单不可以订单取消");

            // Only the New, PendingReview and ToBeSend states can be cancelled. The process code
            // must also be CR or BJ, as checked just above.
            if (list.State != ProdNoteState.New && list.State != ProdNoteState.PendingReview && list.State != ProdNoteState.ToBeSend)
                throw new ValidationException("只有新建或者待工艺审核或者待下发状态才可以取消");
            //取出做取消的工单的簇绒排产
            var workOrderdata = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == list.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            List<string> WorkNos = workOrderdata.Select(p => p.WorkOrderNoView).ToList();

            // Tufting schedulings are found through the order numbers of the work orders linked to
            // the note. A note with no linked work orders has nothing to block it.
            var schedulingData = this.Query<SchedulingBase>().Where(p => p.Process == SchedulingProcess.Tufting && WorkNos.Contains(p.OrderNo)).ToList();
            //如果簇绒排产的状态不是排产取消 则不允许取消
            foreach (var scheduling in schedulingData)
            {
                // A scheduling blocks cancellation only if it is not Disable and its BillState is
                // neither OrderCancel nor Cancelled. For example, a Disable scheduling passes
                // whatever its BillState is.
                if (scheduling.State != SchedulingState.Disable && scheduling.BillState != BillState.OrderCancel && scheduling.BillState != BillState.Cancelled)
                {
                    throw new ValidationException("排产" + scheduling.No + "不是排产取消、订单取消、数据作废状态！");
                }

            }
                // A note is added only after all of its schedulings have passed.
                closeIds.Add(list.Id);
            }
                // Closing is a single direct update with no transaction scope, covering every
                // checked note.
                if (closeIds.Count > 0)
                DB.Update<ProductionNote>().Set(p => p.State, ProdNoteState.Close).Where(p=>closeIds.Contains(p.Id)).Execute();
            
        }
        /// <summary>
        /// 恢复
        /// </summary>
        public virtual void Restore(List<double> ids)
        {
            // Restore loads without view properties because only PlanState is read and cleared.
            var data = this.Query<ProductionNote>().Where(p => ids.Contains(p.Id))
                .ToList();

            // A null PlanState also fails this check, so only notes whose plan was explicitly
            // cancelled can be restored.
            if (data.Any(p => p.PlanState !=  ProdNotePlanState.Cancel))
                throw new ValidationException("只有计划取消，才允许恢复");

            using (var transctionscope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                data.ForEach(x =>
                {
                    // Clearing PlanState to null is what restores the note. No other field
                    // changes.
                    x.PlanState = null;
                });
                RF.Save(data);
                transctionscope.Complete();
            }
        }


        #region 套产
        /// <summary>
        /// 套产单号
        /// </summary>
        /// <param name="qty">生成套产单号的数量</param>
        /// <returns></returns>
        public virtual List<string> GetOverProductionNo(int qty)
        {
            // The numbering rule comes from the over-production config registered for the
            // Scheduling type.
            var config = ConfigService.GetConfig(new OverProductionConfig(), typeof(Scheduling));
            if (config == null || config.OverProductionBarcodeRule == null) throw new ValidationException("未找到簇绒排产套产单号生成规则,请检查配置项");
            // GenerateSegment is asked for qty numbers from the configured rule in one call.
            var noList = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.OverProductionBarcodeRule.Id, qty).ToList();
            return noList;
        }
        /// <summary>
        /// 套产
        /// </summary>        
        public virtual void OverProduct(List<double> ids)
        {

            var data = this.Query<ProductionNote>().Where(p => ids.Contains(p.Id))
                .ToList();

            // A note that already has a number blocks the whole batch, so numbers are never
            // overwritten.
            if (data.Any(p => p.OverProductionNo.IsNotEmpty()))
                throw new ValidationException("只有未套产，才允许套产");
            // One number is requested per loaded note. The numbers are generated before the
            // transaction opens.
            var noList = GetOverProductionNo(data.Count);
            using (var transctionscope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // The i-th generated number goes to the i-th loaded note. This requires noList to
                // hold at least data.Count entries.
                for (var i = 0; i < data.Count; i++)
                {
                    data[i].OverProductionNo = noList[i];
                }
                RF.Save(data);
                transctionscope.Complete();
            }
        }
        #endregion
    }
}
