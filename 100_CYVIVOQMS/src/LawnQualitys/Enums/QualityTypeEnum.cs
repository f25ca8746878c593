/*
 * Lawn quality assessment indicators numbered 0 to 4: internal price decline, complaint count,
 * complaint compensation, and past-year and current-year production compensation. Each member
 * carries a Category equal to its own name as well as a display label.
 */
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.QMS.LawnQualitys.Enums
{
    [Label("评估指标")]
    public enum QualityTypeEnum
    {
        [Label("内部跌价")]
        [Category("InternalPriceDecline")]
        InternalPriceDecline,
        [Label("客诉次数")]
        [Category("CustomerComplaintsQty")]
        CustomerComplaintsQty,
        [Label("客诉赔偿")]
        [Category("CustomerComplaintsAmount")]
        CustomerComplaintsAmount,
        [Label("客户往年生产赔偿")]
        [Category("CustomerPastComplaintsAmount")]
        CustomerPastComplaintsAmount,
        [Label("客户当年生产赔偿")]
        [Category("CustomerNowComplaintsAmount")]
        CustomerNowComplaintsAmount
    }
}
