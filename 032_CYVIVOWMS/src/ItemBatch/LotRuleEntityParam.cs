/*
 * Data entity carrying an item code and a supplier code as inputs to lot rules. It exposes these
 * codes through ISupplierCodeSegment and IItemCodeSegment, so code that works with those
 * interfaces can read the segments. Both values are stored as registered managed properties.
 */
namespace CYVIVO.WMS.ItemBatch
{
    using System;
    using CYVIVO.CSM.Suppliers.Algorithms;
    using CYVIVO.Domain;
    using CYVIVO.Items.Items.Barcodes;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;

    [Serializable]
    [RootEntity]
    public class LotRuleEntityParam : DataEntity, ISupplierCodeSegment, IItemCodeSegment
    {
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LotRuleEntityParam>.Register(e => e.ItemCode);
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<LotRuleEntityParam>.Register(e => e.SupplierCode);

        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
            set
            {
                SetProperty(ItemCodeProperty, value);
            }
        }

        public string SupplierCode
        {
            get
            {
                return GetProperty(SupplierCodeProperty);
            }
            set
            {
                SetProperty(SupplierCodeProperty, value);
            }
        }

        /// <summary>
        /// Supplies the supplier segment for ISupplierCodeSegment from the SupplierCode property.
        /// </summary>
        public string GetSupplierCode()
        {
            return this == null ? default : SupplierCode;
        }

        /// <summary>
        /// Supplies the item segment for IItemCodeSegment from the ItemCode property.
        /// </summary>
        public string GetItemCodeSegment()
        {
            return this == null ? default : ItemCode;
        }
    }
}
