using System.Collections.Generic;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Common.Organizations.Models;

namespace CYVIVO.Common.Organizations.Interface
{
    /// <summary>
    /// 默认工作流组织树架构信息
    /// </summary>
    internal class DefautWorkFlowOrgTree : IWorkFlowOrgTree
    {
        /// <summary>
        /// 获取树数据
        /// </summary>
        /// <param name="orgTreeEventBase"></param>
        /// <returns></returns>
        public WorkflowOrganization GetOrgTree(OrgTreeEventBase orgTreeEventBase)
        {
            // The default implementation returns no tree; callers must handle null.
            return null;
        }

        /// <summary>
        /// 获取流程分类
        /// </summary>
        /// <param name="defineId"></param>
        /// <returns></returns>
        public string GetFlowDefCategoryName(string defineId)
        {
            // Returns null for every definition id.
            return null;
        }

        /// <summary>
        /// 获取所有流程分类
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllFlowDefCategoryName()
        {
            // Returns null, not an empty list.
            return null;
        }
    }
}
