/*
 * Attaches one production volume segment to the current production note. It appends a note-volume
 * row with the next line number, queues a link between the note and each work order on the segment
 * unless that pair is already queued, copies the segment's product type if none is set yet, and
 * marks the segment as created. prodNode must be set before the call, and the lists and counters
 * it updates are shared across calls.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductionVolumes.Enums;

namespace CYVIVO.MES.ProductionDesigns
{
    public partial class ProductionDesignController
    {
        /// <summary>
        /// 逐段生成：卷号段挂到当前通知单（通知单卷、草坪工单关系），卷号段置为已创建
        /// </summary>
        protected virtual void CreateLawnProdNote(ProductionVolume volume)
        {
            var noteVolume = new ProductNoteVolume();
            noteVolume.GenerateId();
            noteVolume.ProdNoteId = prodNode.Id;
            noteVolume.ProductionVolumeId = volume.Id;
            // lineNo is post-incremented, so successive segments on one note get consecutive line
            // numbers.
            noteVolume.LineNo = lineNo++;
            noteVolume.State = ProdNoteVolumeState.Created;
            nodeVolumes.Add(noteVolume);

            // 每个工单与通知单只建一条关系
            foreach (var dtl in volume.ProductionWorkOrderDtlList)
            {
                // Checks links already queued in this list, so a work order shared by several
                // segments gets a single link.
                if (lawnProdNotes.Any(p => p.ProductionNoteId == prodNode.Id && p.LawnWorkOrderId == dtl.WorkOrderId)) continue;
                var woNote = new LawnWOProdNote();
                woNote.GenerateId();
                woNote.ProductionDesignId = volume.ProductionDesignId;
                woNote.ProductionNoteId = prodNode.Id;
                woNote.LawnWorkOrderId = dtl.WorkOrderId;
                lawnProdNotes.Add(woNote);
            }

            // Only the first non-empty product type is kept, and later segments do not overwrite
            // it.
            if (ProductType.IsNullOrEmpty() && volume.ProductType.IsNotEmpty())
                ProductType = volume.ProductType;
            volume.VolumeState = ProductionVolumeState.Created;
        }
    }
}
