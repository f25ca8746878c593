/*
 * Creates product feed records for scanned labels from the PDA side. The two-argument overload
 * hands the call straight to LoadingCollectionController, which it resolves from the service
 * container. The three-argument overload uses a given silk work-order note when one is present.
 * Otherwise it finds the work order linked to the production note and creates a feed record in the
 * waiting-for-check state.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.LoadingCollections.Datas;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.LoadingCollections
{
    public partial class PdaCollectionController
    {
        /// <summary>
        /// 草丝工单通知单上料：批次校验后生成投料记录（同上料采集）
        /// </summary>
        public virtual void GenerateProductFeedRecord(SilkWOProdNote silkWOProdNote, LabelData labelData)
        {
            AppRuntime.Service.Resolve<LoadingCollectionController>().GenerateProductFeedRecord(silkWOProdNote, labelData);
        }

        /// <summary>
        /// 直接上料：有草丝工单通知单时按它上料；否则按通知单关联的工单生成待审核的投料记录
        /// </summary>
        public virtual void GenerateProductFeedRecord(SilkWOProdNote silkWOProdNote, LabelData labelData, ProductionNote productionNote)
        {
            // When a silk note is present, the production note is ignored.
            if (silkWOProdNote != null)
            {
                GenerateProductFeedRecord(silkWOProdNote, labelData);
                return;
            }
            var wo = GetProdNoteWorkOrder(productionNote);
            GenerateProductFeedRecord(productionNote, wo, labelData, CheckStateEnum.WaitCheck);
        }

        /// <summary>
        /// 通知单关联的工单（草丝工单关系优先，其次草坪工单关系）
        /// </summary>
        private WorkOrder GetProdNoteWorkOrder(ProductionNote productionNote)
        {
            // Checked first so the relation queries never run on a null note.
            if (productionNote == null) throw new ValidationException("【通知单】为空".L10N());
            // The silk relation is tried before the lawn relation, and only the first matching row
            // of each is read, so a note with several links uses whichever row comes first.
            double? woId = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).FirstOrDefault()?.WorkOrderId;
            if (woId == null)
                woId = Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).FirstOrDefault()?.LawnWorkOrderId;
            var wo = woId == null ? null : Query<WorkOrder>().Where(p => p.Id == woId.Value).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // Thrown both when neither relation exists and when the linked id matches no work
            // order.
            if (wo == null) throw new ValidationException("通知单[{0}]没有关联工单".L10nFormat(productionNote.No));
            return wo;
        }
    }
}
