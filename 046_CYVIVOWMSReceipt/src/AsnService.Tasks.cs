/*
 * Gives AsnService a constructor that creates each DAO directly, and loads the ASNs that tasks
 * refer to by id.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService
    {
        /// <summary>
        /// 不经服务容器直接创建（各 Dao 自行实例化）
        /// </summary>
        public AsnService()
            : this(new AsnDao(), new AsnDetailDao(), new AsnSnDao(), new AsnDiskDao(), new AsnDeliveryDetailDao(), new AsnScheduleDao())
        {
        }

        /// <summary>
        /// 任务所属的ASN（按Id，含视图属性）
        /// </summary>
        public virtual EntityList<Asn> GetAsnForTask(IEnumerable<double?> asnIds)
        {
            // Null input, null ids and duplicates are dropped, e.g. {3, null, 3} becomes [3].
            var ids = (asnIds ?? Enumerable.Empty<double?>()).Where(p => p.HasValue).Select(p => p.Value).Distinct().ToList();
            // With no ids left, an empty list is returned without querying.
            if (ids.Count == 0) return new EntityList<Asn>();
            return _asnDao.GetAsnList(ids);
        }
    }
}
