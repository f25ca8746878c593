/*
 * Sale area values. Empty, Export and Internal are aliases that share the numbers of None, Abroad
 * and Domestic, and notAnd is 3.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Items.Items
{
    public enum SaleAreaTypeExtendAnd
    {
        [Label("国内")]
        Domestic = 0,
        [Label("国外")]
        Abroad = 1,
        [Label("空")]
        None = 2,
        // 调用方使用的值
        Empty = None,
        Export = Abroad,
        Internal = Domestic,
        notAnd = 3,
    }
}
