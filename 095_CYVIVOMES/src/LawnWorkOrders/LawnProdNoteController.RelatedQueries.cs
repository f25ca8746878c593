/*
 * Loads records linked to production notices: volume rows for a set of notices, sortie rows for a
 * set of volumes, lawn work orders reached through the notice/work-order link table, and the
 * latest special contract review for a notice.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.SpecialContracts;

namespace CYVIVO.MES.LawnWorkOrders
{
    public partial class LawnProdNoteController
    {
        /// <summary>
        /// 通知单的卷号段（含视图属性），供批量赋值关联字段
        /// </summary>
        protected virtual EntityList<ProductNoteVolume> QueryProductNoteVolumes<T>(List<double> noteIds) where T : ProductionNote
        {
            // All volume rows of the given notices come back in one unpaged list, with view
            // properties loaded.
            return Query<ProductNoteVolume>().Where(p => noteIds.Contains(p.ProdNoteId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 卷号段的出次（含簇绒/背胶机台视图属性）
        /// </summary>
        protected virtual EntityList<VolumeNoSortie> QueryVolumeNoSorties<T>(List<double?> volumeIds) where T : ProductionNote
        {
            return Query<VolumeNoSortie>().Where(p => volumeIds.Contains(p.VolumeId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通知单关联的草坪工单（按通知单Id）
        /// </summary>
        protected virtual EntityList<LawnWorkOrder> QueryNoteLawnWorkOrders(List<double> noteIds)
        {
            // Link rows supply the work order ids, de-duplicated so an order shared by several
            // notices appears once. When there are none, the second query is not run.
            var woIds = Query<LawnWOProdNote>().Where(p => noteIds.Contains(p.ProductionNoteId)).ToList()
                .Select(p => p.LawnWorkOrderId).Distinct().ToList();
            if (woIds.Count == 0) return new EntityList<LawnWorkOrder>();
            return Query<LawnWorkOrder>().Where(p => woIds.Contains(p.Id)).ToList();
        }

        /// <summary>
        /// 通知单合同的特殊合同评审（同合同取最新发起的一张）；onlyAdopt 为 "1" 时只取已采纳的
        /// </summary>
        public virtual SpecialContract GetSpecialContract(double noteId, string onlyAdopt)
        {
            var note = Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault();
            if (note == null || note.ContractNo.IsNullOrEmpty()) return null;
            // ContractNo may list several contracts separated by commas, so "C1, C2,,C1" gives
            // ["C1", "C2"].
            var contractNos = note.ContractNo.Split(',').Select(p => p.Trim()).Where(p => p != "").Distinct().ToList();
            var query = Query<SpecialContract>().Where(p => contractNos.Contains(p.ContractNo));
            // Any other onlyAdopt, including null, keeps every review. The one with the latest
            // OriginationDate is returned, or null if none match.
            if (onlyAdopt == "1") query.Where(p => p.IsAdopt == true);
            return query.OrderByDescending(p => p.OriginationDate).FirstOrDefault();
        }
    }
}
