/*
 * Defines stock-age bands, each valued at the band's starting month; for example, StockDay3 = 3
 * labels the 3-6 month band.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Statistics.StockAge
{
    public enum StockAgeEnum
    {
        [Label("0-1月库龄")]
        StockDay0 = 0,
        [Label("1-3月库龄")]
        StockDay1 = 1,
        [Label("3-6月库龄")]
        StockDay3 = 3,
        [Label("6-9月库龄")]
        StockDay6 = 6,
        [Label("9-12月库龄")]
        StockDay9 = 9,
        [Label("12-18月库龄")]
        StockDay12 = 12,
        [Label("18以上月库龄")]
        StockDay18 = 18,
    }
}
