/*
 * A serializable node of the tree that GetOrgTree returns. Each node carries a global tree id, its
 * parent's tree id, a code that may repeat across trees, display text, flags for department, leaf,
 * checkbox and expanded state, an icon class and its child nodes. Nodes nest downward through
 * children and point upward through pId, so code that builds a tree must keep the two links
 * consistent.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.Common.Organizations.Models
{
    [Serializable]
    public class WorkflowOrganization
    {
        public WorkflowOrganization()
        {
            // children starts as an empty list, so callers can add nodes to a leaf or iterate over
            // one without a null check.
            children = new List<WorkflowOrganization>();
        }
        /// <summary>
        /// 树编码，全局唯一
        /// </summary>
        public string treeId
        {
            get;
            set;
        }

        /// <summary>
        /// 父树编码
        /// </summary>
        public string pId
        {
            get;
            set;
        }

        /// <summary>
        /// 节点编码，不同树之间可能重复
        /// </summary>
        public string code
        {
            get;
            set;
        }

        /// <summary>
        /// 节点显示文字
        /// </summary>
        public string text
        {
            get;
            set;
        }

        /// <summary>
        /// 节点是否为部门
        /// </summary>
        public bool isDepart
        {
            get;
            set;
        }

        /// <summary>
        /// 是否叶子节点
        /// </summary>
        public bool leaf
        {
            get;
            set;
        }

        /// <summary>
        /// 节点是否复选框
        /// </summary>
        public bool isChecked
        {
            get;
            set;
        }

        /// <summary>
        /// 节点是否展开
        /// </summary>
        public bool expanded
        {
            get;
            set;
        }

        /// <summary>
        /// 节点CSS ICON s样式
        /// </summary>
        public string iconCls
        {
            get;
            set;
        }

        /// <summary>
        /// 子节点
        /// </summary>
        public List<WorkflowOrganization> children
        {
            get;
            set;
        }
    }
}
