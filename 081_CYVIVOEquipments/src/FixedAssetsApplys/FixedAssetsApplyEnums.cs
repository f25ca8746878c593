/*
 * Approval states for fixed-asset applications, and the asset actions they can request: transfer,
 * scrap, idle, sale or borrowing.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.FixedAssetsApplys
{
    public enum StateEnum
    {
        [Label("待提交")]
        Submiting,

        [Label("待审核")]
        Auditing,

        [Label("已审核")]
        Audited,

        [Label("已驳回")]
        Reject,
    }

    /// <summary>
    /// The values count up from 0 in the order declared, so adding or moving a member changes the
    /// numbers.
    /// </summary>
    public enum AssetsTypeEnum
    {
        [Label("调拨")]
        Allocate,

        [Label("报废")]
        Scrap,

        [Label("闲置")]
        Idle,

        [Label("变卖")]
        Sell,

        [Label("借用")]
        Borrow
    }
}
