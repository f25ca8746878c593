/*
 * Passes an entity or entity list to the repository factory for saving; subclasses may override
 * it.
 */
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService
    {
        /// <summary>
        /// 保存实体或实体列表
        /// </summary>
        protected virtual void Save(object entityOrList)
        {
            // Single entities and whole lists both go through this one call.
            RepositoryFactory.Save(entityOrList);
        }
    }
}
