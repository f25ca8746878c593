using CYVIVO.Domain;
using CYVIVO.EventMessages.QMS.CurvedCheckAgains;
using CYVIVO.QMS.CurvedCheckAgains;
using System.Linq;

namespace CYVIVO.QMS.Interface
{
    /// <summary>
    /// 本糖线是否已经复检完毕
    /// </summary>
    public class ICurvedCheckAgainController : DomainController, ICurvedCheckAgain
    {
        /// <summary>
        /// Looks up the first re-inspection record matching both the move number and the line
        /// number.
        /// </summary>
        public bool? IsFinishCurvedCheckAgain(string onhandMoveNo, string onhandMoveLineNo)
        {
            var curvedCheckAgain = this.Query<CurvedCheckAgain>().Where(p=>p.OnhandMoveNo == onhandMoveNo && p.OnhandMoveLineNo == onhandMoveLineNo)
                .FirstOrDefault();
            // Returns null when no re-inspection record exists for this move line, so callers can
            // tell a missing record from false.
            if (curvedCheckAgain is null)
            {
                return null;
            }
            return false;
        }
    }
}
