/*
 * States of a direct onhand adjustment, 10 and 20; Created is an alias that shares the value 10.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 直接
    /// </summary>
    public enum OnhandAdjustState
    {
        [Label("创建")]
        Create = 10,

        [Label("完工")]
        Finish = 20,

        Created = Create,
    }
}
