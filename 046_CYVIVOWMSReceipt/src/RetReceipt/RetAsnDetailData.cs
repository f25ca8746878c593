/*
 * Holds the data for one detail line of a return receipt: the item and its description, expected
 * quantity and lot, receiving storage location, package rule and detail quantity, volume, weight
 * and reservation numbers. It has no logic or validation.
 */
using System;

namespace CYVIVO.WMS.Receipt.RetReceipt
{
    /// <summary>
    /// Makes every auto-property's value part of the runtime-serialized form, so renaming or
    /// retyping a property changes that shape.
    /// </summary>
    [Serializable]
    public class RetAsnDetailData
    {
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemSpecificationModel { get; set; }
        public string ItemUnitName { get; set; }
        public bool ItemEnableExtendProperty { get; set; }
        public string ItemExtPropName { get; set; }
        public decimal ExpectQty { get; set; }
        public string Lot { get; set; }

        /// <summary>
        /// This is the only nullable id, so a line can carry no receiving location and readers must
        /// handle null.
        /// </summary>
        public double? ReceiveStorageLocationId { get; set; }
        public string ReceiveStorageLocationName { get; set; }

        public double ItemPackageRuleId { get; set; }
        public string ItemPackageRuleName { get; set; }

        public decimal Volume { get; set; }
        public decimal Weight { get; set; }

        public double ItemPackageRuleDetailId { get; set; }
        public string ItemPackageRuleDetailName { get; set; }
        public decimal ItemPackageRuleDetailQty { get; set; }

        public string ReserveNo { get; set; }

        public string ReserveLineNo { get; set; }


    }
}
