/*
 * Choices for returning counted stock: location tidy, original location, automatic recommendation,
 * or removal, numbered 1 to 4.
 */
using CYVIVO.ObjectModel;
using CYVIVO.LES;
using CYVIVO.Resources;

namespace CYVIVO.WMS.INV.Count
{
    public enum BackLibraryClaim
    {

        [Label("回库库位整理")]
        LocTidy = 1,


        [Label("按原库位回库 ")]
        OriginalLoc = 2,

        [Label("自动推荐")]
        AutoRecommend = 3,

        [Label("移出")]
        Remove = 4,
    }
}
