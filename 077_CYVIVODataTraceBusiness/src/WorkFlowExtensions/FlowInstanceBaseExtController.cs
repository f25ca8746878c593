/*
 * Extends the base flow instance controller with a duplicate check for flow definitions. The
 * module registers it in place of FlowInstanceBaseController.
 */
using System.Linq;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    public class FlowInstanceBaseExtController : FlowInstanceBaseController
    {
        /// <summary>
        /// 是否已有相同工作流分类+配置+语言的有效流程定义
        /// </summary>
        public virtual bool ValidateFlowDefinitionDuplicate(FlowDefinition source)
        {
            // 配置为大字段，取出同分类的有效定义后在内存中比较
            var entities = Query<FlowDefinition>()
                .Where(c => c.CategoryName == source.CategoryName)
                .Where(p => !p.IsCancel)
                .ToList();
            var language = source.GetLanguage();
            // Example: two non-cancelled definitions in one category, with equal config and
            // language but different ids, return true.
            return entities.Any(p => p.Id != source.Id && p.CategoryConfig == source.CategoryConfig && p.GetLanguage() == language);
        }
    }
}
