using System.Collections.Generic;
using CYVIVO.Common.Organizations.Models;

namespace CYVIVO.Common.Organizations.Interface
{
    /// <summary>
    /// 工作流组织树架构信息
    /// </summary>
    public interface IWorkFlowOrgTree
    {
        /// <summary>
        /// 获取树数据
        /// </summary>
        WorkflowOrganization GetOrgTree(OrgTreeEventBase orgTreeEventBase);

        /// <summary>
        /// 获取流程分类
        /// </summary>
        string GetFlowDefCategoryName(string defineId);

        /// <summary>
        /// 获取所有流程分类
        /// </summary>
        List<string> GetAllFlowDefCategoryName();
    }
}
