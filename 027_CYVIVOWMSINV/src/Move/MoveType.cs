using CYVIVO.ObjectModel;
using CYVIVO.LES;

namespace CYVIVO.WMS.INV.Move
{
    /// <summary>
    /// 移动单类型。
    /// </summary>
    public enum MoveType
    {
        /// <summary>
        /// 直接移动
        /// </summary>
        [Label("直接移动")]
        DirectMove = 0

        
    }
}
