/*
 * Serializable summary of a shipping order for the packing screen. It carries the detail rows
 * waiting to be scanned together with header facts: number, customer, address, contact and
 * carrier. It also holds the packed count, the completion rate, item and lot counts, the mix type
 * and the item category.
 */
using CYVIVO.Packages.Packages;
using CYVIVO.WMS.Shipment.Packings.ViewModels;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    [Serializable]
    public class ShippingOrderDtlData
    {
        /// <summary>
        /// 明细表数据
        /// </summary>
        public List<SoDetailViewModel> Deatails { get; set; } = new List<SoDetailViewModel>();

        public string No { get; set; }

        public int PackedQty { get; set; }

        /// <summary>
        /// Held as ready-made text, not as a number, so it is not recomputed from the details.
        /// </summary>
        public string CompletionRate { get; set; }

        public double? CustomerId { get; set; }
        
        public string CustomerName { get; set; }
        
        public string Address { get; set; }
        
        public string Contacts { get; set; }
        
        public string TransportCompany { get; set; }
        
        /// <summary>
        /// ItemQty and LotQty are nullable, so null means not given rather than zero.
        /// </summary>
        public int? ItemQty { get; set; }
        
        public int? LotQty { get; set; }
        
        public MixedType? MixedType { get; set; }
        
        public double? ItemCategoryLevelId { get; set; }
        
        public string ItemCategoryLevelCode { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string Tips { get; set; }
    }
}
