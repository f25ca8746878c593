/*
 * Declares ILawnProdNote, which takes work order ids paired with delivery dates;
 * DefaultILawnProdNoteInterface is the fallback named in its Service attribute.
 */
using CYVIVO.Services;
using CYVIVO.EventMessages.MES.LawnProdNotes.Models;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.LawnProdNotes
{
    [Service(FallbackType = typeof(DefaultILawnProdNoteInterface))]
    public interface ILawnProdNote
    {
        /// <summary>
        /// 第一次下达工单更新交货期
        /// </summary>
        void UpdateNoteDeliveryDate(List<LawnProdNoteWoInfo> infos);
    }
}
