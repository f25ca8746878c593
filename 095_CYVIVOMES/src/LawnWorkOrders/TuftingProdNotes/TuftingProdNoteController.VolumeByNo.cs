/*
 * Looks up the volume records of one production note whose linked production volume carries a
 * given roll number, and loads that linked volume with each result.
 */
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    public partial class TuftingProdNoteController
    {
        /// <summary>
        /// 按通知单和卷号获取通知单卷号信息（含卷号段）
        /// </summary>
        /// <param name="noteId">生产通知单id</param>
        /// <param name="volumeNo">卷号</param>
        public virtual EntityList<ProductNoteVolume> GetVolumesByVo(double noteId, string volumeNo)
        {
            // Both conditions must hold, and the roll number is matched through the
            // ProductionVolume reference, the same reference passed to LoadWith.
            return Query<ProductNoteVolume>()
                .Where(p => p.ProdNoteId == noteId && p.ProductionVolume.VolumeNo == volumeNo)
                .ToList(null, new EagerLoadOptions().LoadWith(ProductNoteVolume.ProductionVolumeProperty));
        }
    }
}
