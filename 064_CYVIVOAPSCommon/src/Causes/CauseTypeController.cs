/*
 * Lists cause categories, keeping only those whose code contains the keyword. A null or empty
 * keyword returns all of them.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Core;

namespace CYVIVO.APS.Common.Causes
{
    public class CauseTypeController : DomainController
    {
        public virtual EntityList<CauseType> GetCauseType(string keyword)
        {
            var queryer = Query<CauseType>();
            if(!keyword.IsNullOrEmpty())
            {                
                // Only Code is matched; Name and Remark are not searched.
                queryer.Where(x => x.Code.Contains(keyword));
            }
            return queryer.ToList();
        }
    }
}
