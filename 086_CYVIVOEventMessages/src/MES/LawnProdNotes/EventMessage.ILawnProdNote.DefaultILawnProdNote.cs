/*
 * Provides a no-op ILawnProdNote that accepts delivery-date updates and discards them.
 */
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.LawnProdNotes
{
    public class DefaultILawnProdNoteInterface : ILawnProdNote
    {
        public void UpdateNoteDeliveryDate(List<Models.LawnProdNoteWoInfo> infos)
        {
        }
    }
}
