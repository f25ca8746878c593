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
            if (list == null || list.Count == 0) return;
            RepositoryFactory.BatchInsert(list);
        }
    }
}
