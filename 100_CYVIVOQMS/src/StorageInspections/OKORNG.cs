/*
 * Pass or fail result whose labels match the member names; OK is 0, so it is the enum's default
 * value.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.StorageInspections
{
    /// <summary>
    /// 出货检验结果
    /// </summary>
    public enum OKORNG
    {
        [Label("OK")]
        OK = 0,

        [Label("NG")]
        NG = 1
    }
}
