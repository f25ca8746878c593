/*
 * Looks up demand management records by id for the forecast side and returns a summary of each,
 * including customer code and name, keyed by record id.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages.APS.Forecasts;

namespace CYVIVO.APS.MRP.DemandManagements
{
    public class DemandMngmApiControllerForForecast :DomainController, IDemandManagement
    {
        public Dictionary<double, DemandManegementInfo> GetDemandManagementIdAndInfoDic(List<double> demandIds)
        {
            List<DemandManagement> demandManagements = new List<DemandManagement>();
            // The id list goes through SplitContains with a query that matches the ids in each
            // part and loads the customer eagerly, so the mapping below can read Customer on each
            // record.
            demandManagements.AddRange(demandIds.SplitContains(ids =>
                this.Query<DemandManagement>().
                    Where(
                        p => ids.Contains(p.Id)).ToList(
                        null, new EagerLoadOptions().LoadWith(DemandManagement.CustomerProperty))));
            return demandManagements.Select(e => new DemandManegementInfo()
            {
                Id = e.Id,
                Code = e.Code,
                LineNo = e.LineNo,
                ItemId = e.ItemId,
                Qty = e.Qty,
                RequireDelivery = e.RequireDelivery,
                CustomerCode = e.Customer.Code,
                CustomerName = e.Customer.Name,
            }).ToDictionary(p => p.Id);
        }
    }
}
