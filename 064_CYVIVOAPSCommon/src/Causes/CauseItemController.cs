/*
 * Queries cause items either by a substring of their content text or by the exact id of their
 * cause category.
 */
using CYVIVO.Domain;

namespace CYVIVO.APS.Common.Causes
{
    public class CauseItemController : DomainController
    {
        public virtual EntityList<CauseItem> GetCauseItem(string keyword)
        {
            var queryer = Query<CauseItem>();
            // A null or empty keyword adds no filter, so every cause item is returned.
            if(!keyword.IsNullOrEmpty())
            {
                queryer.Where(x => x.ContentReasons.Contains(keyword));
            }
            return queryer.ToList();
        }
		public virtual EntityList<CauseItem> GetCauseItem(double typeid)
		{
			var queryer = Query<CauseItem>().Where(x => x.CausesTypeId == typeid); 
			return queryer.ToList();
		}
    }
}
