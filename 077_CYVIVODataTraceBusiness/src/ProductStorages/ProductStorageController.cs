using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.ProductIntfc.ProductStorages
{
    /// <summary>
    /// 成品入库控制器
    /// </summary>
    public class ProductStorageController : DomainController
    {
        /// <summary>
        /// 获取工单的待入库条码
        /// </summary>
        /// <param name="woId">工单Id</param>
        /// <param name="isStored">true: 已入库的条码；false: 尚未入库的条码</param>
        public virtual EntityList<ToStorageBarcode> GetToStoreBarcode(double woId, bool isStored = false)
        {
            var query = Query<ToStorageBarcode>().Where(p => p.StorageWorkOrderId == woId);
            if (isStored)
            {
                query = query.Where(p => p.InStorageBillId != null);
            }
            else
            {
                query = query.Where(p => p.InStorageBillId == null);
            }
            return query.ToList();
        }
    }
}
