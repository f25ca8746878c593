/*
 * Looks up the schedule record of one ASN through BaseDao<AsnSchedule>.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System;

namespace CYVIVO.WMS.Receipt
{
    public class AsnScheduleDao : BaseDao<AsnSchedule>
    {
        /// <summary>
        /// 获取送货单提前预约记录
        /// </summary>
        /// <param name="asnId"></param>
        /// <returns></returns>
        public virtual AsnSchedule GetAsnSchedule(Double asnId)
        {
            var ext = this.Query();
            ext.Where(p => p.AsnId == asnId);
            // View properties are eager-loaded. When no record exists, the default value is
            // returned.
            return ext.FirstOrDefault(elo: (new EagerLoadOptions()).LoadWithViewProperty());

        }
    }
}
