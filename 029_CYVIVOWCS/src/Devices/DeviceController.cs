/*
 * Pages and filters NextAddress rows and supports clearing them, checking whether any exist and
 * finding station-group addresses for a set of devices.
 */
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using System.Collections.Generic;

namespace CYVIVO.WCS.Devices
{
    public class DeviceController : DomainController
    {
        public virtual EntityList<NextAddress> GetNextAddress(NextAddressCriteria criteria)
        {
            // Filters are added only for criteria fields that are set; with no filters the query
            // covers every NextAddress row.
            var entityQueryer = Query<NextAddress>();
            if (criteria != null)
            {
                if (!string.IsNullOrEmpty(criteria.DeviceCode))
                    entityQueryer.Where(p => p.DeviceCode.Contains(criteria.DeviceCode));
                if (criteria.NextAddr.IsNotEmpty())
                    entityQueryer.Where(p => p.NextAddr.Contains(criteria.NextAddr));
                if (criteria.TargetAddr.IsNotEmpty())
                    entityQueryer.Where(p => p.TargetAddr.Contains("%" + criteria.TargetAddr.Trim() + "%"));
                if (criteria.CreateDate.BeginValue.HasValue)
                    entityQueryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
                if (criteria.CreateDate.EndValue.HasValue)
                    entityQueryer.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            }
            // Ordering and paging come from criteria even after the null check above, so the
            // results follow the caller's OrderInfoList and PagingInfo.
            entityQueryer.OrderBy(criteria.OrderInfoList);
            return entityQueryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual void ClearAddress()
        {
            // Deletes every NextAddress row, since the delete has no filter.
            DB.Delete<NextAddress>().Execute();
        }

        /// <summary>
        /// Returns true as soon as at least one NextAddress row exists.
        /// </summary>
        public virtual bool CheckIsEixstAddress()
        {
            return Query<NextAddress>().Count() > 0;
        }

        /// <summary>
        /// Keeps rows whose DeviceCode is in deviceCodes and whose NextAddr passes the text match
        /// below.
        /// </summary>
        public virtual EntityList<NextAddress> GetNextAddressContainStation(List<string> deviceCodes)
        {
            return Query<NextAddress>().Where(p=> deviceCodes.Contains(p.DeviceCode) && p.NextAddr.Contains("StationGroup%")).ToList();
        }
    }
}
