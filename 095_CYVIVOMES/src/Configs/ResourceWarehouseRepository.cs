/*
 * Builds ResourceWarehouse objects on demand from WipResource records, without a table of their
 * own.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using WipResource = CYVIVO.Resources.WipResources.WipResource;

namespace CYVIVO.MES.Configs
{
    /// <summary>
    /// 资源仓库的仓库：数据不单独存表，每次由全部WIP资源生成（每个资源一条）
    /// </summary>
    public class ResourceWarehouseRepository : EntityRepository<ResourceWarehouse>
    {
        /// <summary>
        /// 全部资源仓库
        /// </summary>
        public virtual List<ResourceWarehouse> AllData
        {
            // Every read queries all WIP resources again and returns a new list, so results are
            // not cached between reads.
            get { return Find<WipResource>().ToList().Select(r => new ResourceWarehouse(r)).ToList(); }
        }
    }
}
