/*
 * Saves a list of entities in one call, using either a validating batch save or a save that skips
 * entity validation.
 */
using CYVIVO.Domain;

namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 通用工具控制器
    /// </summary>
    public class ToolController : DomainController
    {
        /// <summary>
        /// 批量保存实体列表；validate 为 false 时保存前不做实体验证
        /// </summary>
        public virtual void CustomBatchSave(EntityList entityList, bool validate = true)
        {
            // A null or empty list returns without touching the repository.
            if (entityList == null || entityList.Count == 0) return;
            if (validate)
            {
                RepositoryFactory.BatchSave(entityList);
            }
            else
            {
                RepositoryFactory.SaveIngoreValidations(entityList);
            }
        }
    }
}
