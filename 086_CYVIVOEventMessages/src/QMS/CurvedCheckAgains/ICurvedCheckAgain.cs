/*
 * Declares curved recheck queries. One returns a nullable completion flag for an onhand move line;
 * the other returns nullable recheck dates keyed by string for a source note.
 */
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.QMS.CurvedCheckAgains
{
    [Service(FallbackType = typeof(DefalitICurvedCheckAgain))]
    public interface ICurvedCheckAgain
    {
       bool? IsFinishCurvedCheckAgain(string onhandMoveNo, string onhandMoveLineNo);
        Dictionary<string, DateTime?>  GetRecheckDateDict(double sourceNoteId);
    }
}
