using System;

namespace CYVIVO.Common.Organizations.Models
{
    /// <summary>
    /// 通用组织树参数类
    /// </summary>
    [Serializable]
    public class OrgTreeEventBase
    {
        /// <summary>
        /// 关键字，为空则查询整棵树
        /// </summary>
        public string keyWord
        {
            // Empty means the whole tree is returned.
            get;
            set;
        }

        /// <summary>
        /// 是否异步，是则展开树时，再查询
        /// </summary>
        public bool asyncQuery
        {
            // When true, children are loaded only as a node is expanded.
            get;
            set;
        }

        /// <summary>
        /// 选中的节点ids 使用逗号隔开
        /// </summary>
        public string checkedNodes
        {
            // Comma-separated ids of the nodes that start checked.
            get;
            set;
        }

        /// <summary>
        /// 定义配置内码，用于工作流定制树
        /// </summary>
        public string definitionId
        {
            get;
            set;
        }
    }
}
