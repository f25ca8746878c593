/*
 * Reason a grass-silk quantity was scrapped, numbered 0 to 15 in declaration order; most members
 * use short codes, and their Labels carry the readable reason.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.QualityScrap.GrassSilks
{
    /// <summary>
    /// 草丝报废来源
    /// </summary>
    [Label("报废来源")]
    public enum GrassScrapSource
    {
        [Label("色差报废")]
        ColorDiffScrap,
        [Label("耐温报废")]
        NWBF,
        [Label("草坪追回（簇绒退纱色差、耐温）报废")]
        CPZHBF,
        [Label("大灯报警报废")]
        DDBJBF,
        [Label("开机、换产色差报废")]
        KJHCBF,
        [Label("收缩率回缩率报废")]
        SSLHSLBF,
        [Label("克重报废")]
        KZBF,
        [Label("竹节丝报废")]
        ZJSBF,
        [Label("粗细纱报废")]
        CXSBF,
        [Label("料子用错报废")]
        LZYCBF,
        [Label("其他报废")]
        QTBF,
        [Label("样品新品报废")]
        YPXPBF,
        [Label("配色报废")]
        PSBF,
        [Label("外卖草报废")]
        WMCBF,
        [Label("调拨越南报废")]
        DBYNBF,
        /// <summary>
        /// The last member (15) is labelled as a correction to the monthly cumulative scrap
        /// quantity rather than as a scrap cause.
        /// </summary>
        [Label("月度累计报废数量修正")]
        YDLJBFSLXZ
    }
}
