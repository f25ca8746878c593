/*
 * Carries a receipt ASN detail id and an optional sale area, and AreaType maps that area onto the
 * extended SaleAreaTypeExtendAnd enum.
 */
using CYVIVO.Core.Items;
using CYVIVO.Items.Items;

namespace CYVIVO.WMS.Receipt.FinReceipt
{
    /// <summary>
    /// 收货ASN明细销售区域
    /// </summary>
    public class AreaFinAsnDtlDto
    {
        /// <summary>
        /// 收货ASN明细Id
        /// </summary>
        public double FinAsnDetailId { get; set; }

        /// <summary>
        /// 销售区域类型
        /// </summary>
        public SaleAreaType? SaleArea { get; set; }

        /// <summary>
        /// 销售区域类型
        /// </summary>
        public SaleAreaTypeExtendAnd AreaType
        {
            get
            {
                // If no sale area is set, the result is notAnd rather than an exception.
                if (SaleArea == null)
                {
                    return SaleAreaTypeExtendAnd.notAnd;
                }

                // Only Export and Domestic have direct counterparts, so any other area value also
                // yields notAnd.
                switch (SaleArea.Value)
                {
                    case SaleAreaType.Export: return SaleAreaTypeExtendAnd.Export;
                    case SaleAreaType.Domestic: return SaleAreaTypeExtendAnd.Domestic;
                    default: return SaleAreaTypeExtendAnd.notAnd;
                }
            }
        }
    }
}
