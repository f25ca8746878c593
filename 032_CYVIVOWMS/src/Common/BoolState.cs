using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 以数值记的是否（0 否，1 是）
    /// </summary>
    public enum BoolState
    {
        [Label("否")]
        False = 0,
        [Label("是")]
        True = 1,
    }
}
