using CYVIVO.EventMessages.MES.LawnProdNotes.Models;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.LawnProdNotes
{
    [Service(FallbackType = typeof(DefaultILawnProdNoteInterface))]
    public interface ILawnProdNote
    {
        /// <summary>
        /// Delivery dates are updated for all the work order infos passed, in one call.
        /// </summary>
        void UpdateNoteDeliveryDate(List<LawnProdNoteWoInfo> infos);
    }
}
