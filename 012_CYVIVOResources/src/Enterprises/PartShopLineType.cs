/*
 * Lists three organizational levels numbered 4 to 6, so the default value 0 matches no member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Enterprises
{
    /// <summary>
    /// 部门与成本中心关系
    /// </summary>
    public enum PartShopLineType
    {
        [CYVIVO.ObjectModel.Label("部门")]
        Department = 4,
        [CYVIVO.ObjectModel.Label("车间")]
        Shop = 5,
        [CYVIVO.ObjectModel.Label("线体")]
        Line = 6,
    }

   
}
