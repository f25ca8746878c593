/*
 * Finds the work order for a direct feed from a production note, then passes the note, work order
 * and label to the overload that writes the feed records.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.LoadingCollections.Datas;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using WorkOrder = CYVIVO.Core.WorkOrders.WorkOrder;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    public partial class AdhesiveBackNoteController
    {
        /// <summary>
        /// 直接上料：按草丝工单通知单（为空时按通知单关联的工单）生成投料记录
        /// </summary>
        private void GenerateProductFeedRecord(SilkWOProdNote silkWOProdNote, LabelData labelData, ProductionNote productionNote)
        {
            if (productionNote == null) throw new ValidationException("【通知单】为空".L10N());
            // The first non-null id is used: the passed silk note's WorkOrderId, then the first
            // silk note linked to this production note, then the first lawn note's
            // LawnWorkOrderId.
            double? woId = silkWOProdNote?.WorkOrderId
                ?? Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).FirstOrDefault()?.WorkOrderId
                ?? Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).FirstOrDefault()?.LawnWorkOrderId;
            // A null id skips the query, so a note with no linked work order and an id with no
            // matching work order both reach the same error.
            var wo = woId == null ? null : Query<WorkOrder>().Where(p => p.Id == woId.Value).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (wo == null) throw new ValidationException("通知单[{0}]没有关联工单".L10nFormat(productionNote.No));
            GenerateProductFeedRecord(productionNote, wo, labelData);
        }
    }
}
