/*
 * Writes metadata entity lists in one batch, and finds a controller's metadata record by its Type
 * string.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Mda.Metadatas.Controllers
{
    /// <summary>
    /// 元数据的批量维护：更新元数据时新增的属性、规则等一次批量写入
    /// </summary>
    public class ControllerMetadataController : DomainController
    {
        /// <summary>
        /// 批量新增元数据实体
        /// </summary>
        public virtual void BatchInsert<T>(EntityList<T> list) where T : Entity
        {
            // Null or empty lists return early, so the repository is never asked to batch-insert
            // nothing.
            if (list == null || list.Count == 0) return;
            RepositoryFactory.BatchInsert(list);
        }

        /// <summary>
        /// 按控制器类型（限定名）取控制器元数据，没有时返回 null
        /// </summary>
        public virtual ControllerMetadata GetControllerMetadatas(string type)
        {
            // If several records share the Type, all of them are loaded and the first is returned.
            return this.Query<ControllerMetadata>().Where(p => p.Type == type).ToList().FirstOrDefault();
        }
    }
}
