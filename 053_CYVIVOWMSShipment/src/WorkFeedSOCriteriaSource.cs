/*
 * Lists criteria sources; WavePlan (0) is the only value.
 */
using CYVIVO;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    #region 枚举类型
    public enum WorkFeedSOCriteriaSource
    {
        [Label("波次计划")]
        WavePlan = 0,
    } 
    #endregion
}
