/*
 * Merge state of a bill with values 0 to 2 and many aliases; Normal and Merged carry Category
 * CriteriaEntity, and FromMerge does not.
 */
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 合并状态
    /// </summary>
    [Label("合并状态")]
    public enum MergeState
    {
        [Category("CriteriaEntity")]
        [Label("未合并")]
        Normal = 0,
        [Label("合并行")]
        FromMerge = 1,
        [Category("CriteriaEntity")]
        [Label("已合并")]
        Merged = 2,
        /// <summary>
        /// Add and the MainBill-style names alias FromMerge (1); Merge, SlaveBill and Children
        /// alias Merged (2).
        /// </summary>
        None = Normal, NotMerge = Normal, UnMerged = Normal, Add = FromMerge, Merge = Merged,
        none = Normal, NotMerged = Normal, Default = Normal,
        MainBill = FromMerge, MergeBill = FromMerge, RemergeBill = FromMerge, Parent = FromMerge,
        merged = Merged, SlaveBill = Merged, HasMerged = Merged, HaveMerged = Merged, Children = Merged, DisAgglomeration = Merged, InMerging = Merged

    }
}
