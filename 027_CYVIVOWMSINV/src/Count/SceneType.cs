/*
 * Names the count scenarios. Each alias shares its main value, and Recheck is a separate value of
 * 3.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点场景
    /// 各处叫法不一，别名与主值取同一个数值。
    /// </summary>
    public enum SceneType
    {
        [Label("人工盘点")]
        Artificial = 0,
        NotAsrsScene = Artificial,

        [Label("立库盘点")]
        AsrsScene = 1,
        VerticalStoreCount = AsrsScene,

        [Label("站台拣选位盘点")]
        StationPickingPosition = 2,

        [Label("复盘")]
        Recheck = 3,
    }
}
