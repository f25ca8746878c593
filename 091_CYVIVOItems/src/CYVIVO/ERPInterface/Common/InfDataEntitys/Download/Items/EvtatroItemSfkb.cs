/*
 * Names the two targets for an item's engraving flag: the marking room (0) or the production line
 * (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Items
{
    public enum EvtatroItemSfkb
    {
        /// <summary>
        /// 是否刻版
        /// </summary>
        [Label("发刻标室")]
        ToMarkRoom = 0,
        [Label("发产线")]
        ToResource = 1,
    }
}
