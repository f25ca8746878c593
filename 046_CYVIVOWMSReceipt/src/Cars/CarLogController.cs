/*
 * Builds and runs the paged, ordered car log query behind CarLogCriteria.Fetch, adding one filter
 * for each criterion that is set.
 */
using CYVIVO;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.Cars
{
    public class CarLogController:DomainController {
         /// <summary>
         /// Each Where narrows the same queryer, so all set filters combine with AND. An empty
         /// plate and null range bounds add no filter, which returns every car log, paged.
         /// </summary>
         public virtual  EntityList<CarLog> GetArrivalPlan(CarLogCriteria criteria)
        {
            var queryer = this.Query<CarLog>();

            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWithViewProperty();

            if (!string.IsNullOrEmpty(criteria.CarNumber))
            {
                // This is a substring match: the criterion "A1" matches the plate "XA123".
                queryer.Where(p => p.CarNumber.Contains(criteria.CarNumber));
            }
            // Both bounds are inclusive, and either one may be given alone to leave that side of
            // the range open.
            if (criteria.EnteringTime.BeginValue != null)
            {
                queryer.Where(p => p.EnteringTime >= criteria.EnteringTime.BeginValue);
            }
            if (criteria.EnteringTime.EndValue != null)
            {
                queryer.Where(p => p.EnteringTime <= criteria.EnteringTime.EndValue);
            }
            if (criteria.LeavingTime.BeginValue != null)
            {
                queryer.Where(p => p.LeavingTime >= criteria.LeavingTime.BeginValue);
            }
            if (criteria.LeavingTime.EndValue != null)
            {
                queryer.Where(p => p.LeavingTime <= criteria.LeavingTime.EndValue);
            }
           
            // Ordering is applied after the filters. ToList then applies PagingInfo and the
            // eager-load options that include view properties.
            queryer.OrderBy(criteria.OrderInfoList);
            return queryer.ToList(criteria.PagingInfo,eagerLoad);
        }
    }
}
