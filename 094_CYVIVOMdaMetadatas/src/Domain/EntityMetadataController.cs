/*
 * Read-only query service over the metadata tables. Three methods return every rule, submitting
 * event or submitted event whose parent EntityMetadata has exactly the given Type string. The
 * fourth returns a single EntityMetadata for a type.
 */
using System;
using System.Linq;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Serialization;
using CYVIVO.Domain;

namespace CYVIVO.Mda.Metadatas.Domain
{
    /// <summary>
    /// 实体元数据查询服务
    /// </summary>
    public class EntityMetadataController : DomainController
    {
        /// <summary>
        /// 获取实体类型的业务规则
        /// </summary>
        /// <param name="entityType">实体类型</param>
        /// <returns>实体类型的业务规则</returns>
        public virtual EntityList<EntityRule> GetRules(string entityType)
        {
            // The filter walks the parent reference and compares its Type by exact equality. An
            // unknown type gives an empty list rather than null. The same pattern is used for both
            // event queries below.
            return this.Query<EntityRule>().Where(p => p.EntityMetadata.Type == entityType).ToList();
        }

        /// <summary>
        /// 获取实体类型的提交中挂载事件
        /// </summary>
        /// <param name="entityType">实体类型</param>
        /// <returns>实体类型的提交中挂载事件</returns>
        public virtual EntityList<SubmittingEvent> GetSubmittingEvents(string entityType)
        {
            return this.Query<SubmittingEvent>().Where(p => p.EntityMetadata.Type == entityType).ToList();
        }

        /// <summary>
        /// 获取实体类型的提交后挂载事件
        /// </summary>
        /// <param name="entityType">实体类型</param>
        /// <returns>实体类型的提交后挂载事件</returns>
        public virtual EntityList<SubmittedEvent> GetSubmittedEvents(string entityType)
        {
            return this.Query<SubmittedEvent>().Where(p => p.EntityMetadata.Type == entityType).ToList();
        }

        /// <summary>
        /// 获取实体元数据
        /// </summary>
        /// <param name="type">实体类型</param>
        /// <returns>实体元数据</returns>
        public virtual EntityMetadata GetEntityMetadata(string type)
        {
            IEntityQueryer<EntityMetadata> query = this.Query<EntityMetadata>();

            // When type is null or empty, no filter is added. The method then returns the first
            // EntityMetadata of the unfiltered query, not null.
            if (!type.IsNullOrEmpty())
                query.Where(p => p.Type == type);

            // The full result is materialised before the first item is taken. If several records
            // share one Type (the uniqueness rule only blocks a repeated Name and Type pair),
            // whichever comes first in query order wins. No match gives null.
            return query.ToList().FirstOrDefault();
        }
    }
}
