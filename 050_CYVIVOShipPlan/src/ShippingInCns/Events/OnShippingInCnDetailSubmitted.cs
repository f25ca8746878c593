/*
 * Handles the submitted event for a shipping notice detail line, where Invoke itself takes no
 * action. SetRequireDate moves a detail's required date forward to the latest required date among
 * its linked repacking lists that are not yet shipped. SetState works out the parent notice's
 * shipping, completeness and kitting states from its non-cancelled detail lines and writes all
 * three in one update.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.WMS.Shipment;
using System;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.ShipPlan.ShippingNoticePlans;

using CYVIVO.ShipPlan.ShippingInCns.ViewModels;

using CYVIVO.EventMessages.WMS.Shipment.Data;
namespace CYVIVO.ShipPlan.ShippingInCns.Events
{
    public class OnShippingInCnDetailSubmitted : OnSubmitted<ShippingInCnDetail>
    {
        protected override void Invoke(ShippingInCnDetail entity, EntitySubmittedEventArgs e)
        {
        }

        private void SetRequireDate(ShippingInCnDetail entity)
        {
            // Only records with no shipping time and a repacking id count, and Distinct means each
            // repacking list is fetched once even when several records share it.
            var rePackingIds = entity.ShippingInCnRecordList.Where(t => t.ShippingTime == null).Where(t => t.RePackingId != null).Select(t => t.RePackingId.Value).Distinct();

            if (rePackingIds.Any())
            {
                var rePackingService = AppRuntime.Service.Resolve<IRePackingListService>();

                // Lists without a required date are dropped, so reading RequireDate.Value when
                // ordering cannot hit a null.
                var rePackings = rePackingService.GetPackingListById(rePackingIds.ToArray()).Where(t => t.RequireDate != null).ToList();
                if (rePackings.Any())
                {
                    var rePacking = rePackings.OrderByDescending(t => t.RequireDate.Value).First(); //时间取最大的

                    DateTime? requireData = rePacking.RequireDate;
                    
                    if (requireData.HasValue)
                    {
                      
                        // canSetTime is the later of the two dates, e.g. a repacking date of day 5
                        // against a detail date of day 3 gives day 5.
                        var canSetTime = requireData.Value > entity.RequireDate? requireData.Value: entity.RequireDate;
                       
                        // The update is sent only when the repacking date is strictly later; with
                        // day 2 against day 3, nothing changes.
                        if (rePacking.RequireDate > entity.RequireDate)//更新自己的日期
                        {

                            AppRuntime.Service.Resolve<ShippingInCnController>().UpdateRequireDate(new UpdateRequireDateViewModel
                            {
                                Ids = entity.Id.ToString(),
                                Time = canSetTime
                            });
                        }
                    }
                }
            }
        }
        static void SetState(ShippingInCnDetail entity)
        {
            // Cancelled lines are left out so they do not count toward the parent's aggregated
            // state.
            var details = DB.Query<ShippingInCnDetail>()
                 .Where(t => t.ShippingInCnId == entity.ShippingInCnId)
                 .Where(t => t.LineState != LineState.Cancel).ToList();
            // If no lines remain after the filter, the parent notice is left as it was.
            if (details.Any())
            {
                // The tuple is read as shipping state, complete state and kitting flag, in that
                // order, matching the three Set calls below.
                var sStatesObj = AppRuntime.Service.Resolve<ShippingInCnController>().CaculParentShippingState(details);
                DB.Update<ShippingInCn>().Set(t => t.ShippingState, sStatesObj.Item1)
                    .Set(t => t.CompleteState, sStatesObj.Item2)
                    .Set(t => t.IsKitting, sStatesObj.Item3)
    .Where(t => t.Id == entity.ShippingInCnId)
.Execute();
            }
        }
    }
}
