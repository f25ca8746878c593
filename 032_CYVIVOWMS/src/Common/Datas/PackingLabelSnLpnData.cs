/*
 * Serializable carrier that groups one packing label's location, lot, LPN, item, quantity and
 * serial-number values into a single object. It has no logic, so every field is whatever the code
 * that builds it sets.
 */
using System;

namespace CYVIVO.WMS.Common.Datas
{
    [Serializable]
    public class PackingLabelSnLpnData
    {
        public double StorageLocationId { get; set; }
      
        public double LotId { get; set; }
       
        public string ProjectNo { get; set; }
      
        public string TaskNo { get; set; }
      
        /// <summary>
        /// Uses the same OnhandState enum as the report criteria and view model, so values can be
        /// copied between them directly.
        /// </summary>
        public Inventory.Onhands.OnhandState OnhandState { get; set; }
      
        public double LotLpnOnhandId { get; set; }
       
        public double WarehouseId { get; set; }
       
        /// <summary>
        /// AvailableQty and Qty are separate decimals, and nothing here ties one to the other.
        /// </summary>
        public decimal AvailableQty { get; set; }

        public string Lpn { get; set; }

        public double ItemId { get; set; }

        public decimal Qty { get; set; }

        public string ItemExtProp { get; set; } // 物料扩展属性

        public string ItemExtPropName { get; set; } // 物料扩展属性名

        public string PackageNo { get; set; }

        public double PackingLabelId { get; set; }

        public string SN { get; set; }
    }
}
