/*
 * Whether a plan has a remark; note that Yes is 0 and No is 1.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 是否有备注
    /// </summary>
    public enum HasPlanRemark
    {
        [Label("有")]
        Yes,

        [Label("无")]
        No,
    }
}
