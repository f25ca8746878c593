/*
 * Carries the search filters for the workflow definition list: a name and a category. Fetch hands
 * the criteria to FlowDefinitionController.QueryFlowDefinitions, which also uses its ordering and
 * paging info.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions
{
    [QueryEntity]
    [Label("工作流定义查询实体")]
    [Serializable]
    public class FlowDefinitionCriteria : Criteria
    {
        /// <summary>
        /// 流程名称
        /// </summary>
        [Label("流程名称")]
        public static readonly Property<string> NameProperty = P<FlowDefinitionCriteria>.Register(e => e.Name);
        /// <summary>
        /// 流程名称
        /// </summary>
        [Label("流程名称")]
        public string Name
        {
            // An empty value means no name filter; otherwise the name is matched as a substring.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 流程分类
        /// </summary>
        [Label("流程分类")]
        public static readonly Property<string> CategoryNameProperty = P<FlowDefinitionCriteria>.Register(e => e.CategoryName);
        /// <summary>
        /// 流程分类
        /// </summary>
        [Label("流程分类")]
        public string CategoryName
        {
            // An empty value means no category filter; otherwise the category must match exactly.
            get { return GetProperty(CategoryNameProperty); }
            set { SetProperty(CategoryNameProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // The controller comes from the service container, so whichever
            // FlowDefinitionController is registered there handles the query.
            var controller = AppRuntime.Service.Resolve<FlowDefinitionController>();
            return controller.QueryFlowDefinitions(this);
        }
    }
}
