/*
 * Holds custom input UI hint strings. Audit's handler input uses OrgTree.
 */
namespace CYVIVO.WorkFlow.Core
{
    public static class CustomActivityInputUIHintsExt
    {
        /// <summary>
        /// 组织树
        /// </summary>
        public const string OrgTree = "org-tree";
    }
}
