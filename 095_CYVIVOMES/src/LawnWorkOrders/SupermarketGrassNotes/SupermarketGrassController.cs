/*
 * Finds, creates and reports work on supermarket grass notes, which are tied to work orders
 * through LawnWOProdNote link rows. Searches by product code or work order id first read those
 * link rows to collect distinct note ids, then load the notes with those ids. Creating a note
 * takes a number from LawnProdNoteController, saves the note and then saves its link row.
 * Reporting adds to a note's finished quantity and moves its state forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.PrenatalPreparas;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CoreWorkOrder = CYVIVO.Core.WorkOrders.WorkOrder;
using GrassVolumeType = CYVIVO.Items.Items.Enums.GrassVolumeType;

namespace CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes
{
    /// <summary>
    /// 超市草通知单控制器
    /// </summary>
    public class SupermarketGrassController : DomainController
    {
        /// <summary>
        /// 超市草通知单查询：草坪通知单条件 + 产品编码（经工单关联的产品）
        /// </summary>
        public virtual EntityList CriteriaSupermarketGrass(SupermarketGrassCriteria criteria)
        {
            var lawnCtrl = AppRuntime.Service.Resolve<LawnProdNoteController>();
            // The base query comes from the lawn note controller's criteria handling, typed to
            // SupermarketGrassNote.
            var query = lawnCtrl.CreateListQuery<SupermarketGrassNote>(criteria);
            if (criteria.ProductCode.IsNotEmpty())
            {
                var code = criteria.ProductCode;
                // The product code is matched as a substring through the linked work order's
                // product. The link rows are loaded first and their note ids are deduplicated in
                // memory. If no link matches, noteIds is empty and the filter below returns no
                // notes.
                var noteIds = Query<LawnWOProdNote>().Where(p => p.LawnWorkOrder.Product.Code.Contains(code))
                    .ToList().Select(p => p.ProductionNoteId).Distinct().ToList();
                query.Where(p => noteIds.Contains(p.Id));
            }
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按合同号、合同行号获取超市草通知单（最新的一张）
        /// </summary>
        public virtual SupermarketGrassNote GetSupermarketGrassNote(string contractNo, string contractLineNo)
        {
            // Several notes can share a contract and line, so the one with the latest CreateDate
            // is returned, or null if none exists.
            return Query<SupermarketGrassNote>()
                .Where(p => p.ContractNo == contractNo && p.ContractLineNo == contractLineNo)
                .OrderByDescending(p => p.CreateDate)
                .FirstOrDefault();
        }

        /// <summary>
        /// 按合同号 + 工单号查工单号，没有返回空串
        /// </summary>
        public virtual string GetWorkNoByOrderNo(string saleOrderNo, string workOrderNo)
        {
            var wo = Query<CoreWorkOrder>().Where(p => p.SaleOrderNo == saleOrderNo && p.No == workOrderNo).FirstOrDefault();
            // On a match this returns workOrderNo itself, so the method only confirms that the
            // pair exists.
            return wo?.No ?? string.Empty;
        }

        /// <summary>
        /// 按合同号 + 合同行号查工单号（MRP控制者A01），没有返回空串
        /// </summary>
        public virtual string GetWorkNoByLineNo(string saleOrderNo, string saleOrderLineNo)
        {
            var wo = Query<CoreWorkOrder>().Where(p => p.SaleOrderNo == saleOrderNo && p.SaleOrderLineNo == saleOrderLineNo && p.MRP == "A01")
                .FirstOrDefault();
            return wo?.No ?? string.Empty;
        }

        /// <summary>
        /// 工单关联的超市草通知单
        /// </summary>
        public virtual EntityList<SupermarketGrassNote> GetNotesByWoId(double workOrderId)
        {
            var noteIds = Query<LawnWOProdNote>().Where(p => p.LawnWorkOrderId == workOrderId)
                .ToList().Select(p => p.ProductionNoteId).Distinct().ToList();
            // A work order with no links returns an empty list without a second query.
            if (noteIds.Count == 0) return new EntityList<SupermarketGrassNote>();
            return Query<SupermarketGrassNote>().Where(p => noteIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 由工单新建超市草通知单，并保存工单与通知单的关联
        /// </summary>
        public virtual SupermarketGrassNote CreateSupGrassNote(CoreWorkOrder workOrder)
        {
            if (workOrder == null) throw new ValidationException("生产订单不存在".L10N());
            // One number is requested, and only the first element of the result is used.
            var no = AppRuntime.Service.Resolve<LawnProdNoteController>().GetNo(1);
            var note = new SupermarketGrassNote();
            // The id is generated before saving so that the link row below can refer to note.Id.
            note.GenerateId();
            note.No = no[0];
            note.NoteType = ProdNoteType.LawnFactory;
            note.GrassVolumeType = GrassVolumeType.SuperMarket;
            note.ContractNo = workOrder.SaleOrderNo;
            note.ContractLineNo = workOrder.SaleOrderLineNo;
            note.Qty = workOrder.PlanQty;
            note.State = ProdNoteState.New;
            note.ScheduleState = ScheduleState.New;
            note.SubmitState = ProdNoteSubmitState.New;
            note.ResignState = ResignState.No;
            note.IsSampleOrderNew = YesNo.No;
            note.IsMesh = YesNo.No;
            note.IsPatternGrass = false;
            note.IsInventory = false;
            RF.Save(note);

            var link = new LawnWOProdNote();
            link.GenerateId();
            link.LawnWorkOrderId = workOrder.Id;
            link.ProductionNoteId = note.Id;
            // The link is saved after the note, so it points at a note that is already stored.
            RF.Save(link);
            return note;
        }

        /// <summary>
        /// 工序的产前准备清单
        /// </summary>
        public virtual EntityList<PrenatalPrepara> GetProcessPreparas(List<double> processIds)
        {
            // A null or empty id list returns an empty list without querying.
            if (processIds == null || processIds.Count == 0) return new EntityList<PrenatalPrepara>();
            return Query<PrenatalPrepara>().Where(p => processIds.Contains(p.ProcessId)).ToList();
        }

        /// <summary>
        /// 背胶巡检一步成型：超市草通知单自动报工（累加完工数，满数则完工）
        /// </summary>
        public virtual void GluePatrolInspSupGrassNoteWork(double noteId, decimal qty, CutType cutType)
        {
            var note = GetById<SupermarketGrassNote>(noteId);
            if (note == null) throw new ValidationException("没有找到Id:[{0}]的超市草通知单".L10nFormat(noteId));
            // CutType is overwritten on every call.
            note.CutType = cutType;
            note.FinishQty += qty;
            // When Qty is zero or less, the note never finishes. For example, Qty 100 and
            // FinishQty 60 plus qty 40 gives 100, so the state becomes Finish. Otherwise any state
            // below Producing is raised to Producing, and higher states are left as they are.
            if (note.Qty > 0 && note.FinishQty >= note.Qty)
                note.State = ProdNoteState.Finish;
            else if (note.State < ProdNoteState.Producing)
                note.State = ProdNoteState.Producing;
            RF.Save(note);
        }
    }
}
