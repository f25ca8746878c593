/*
 * Serializable carrier for one produced quantity: an item id, its extension-property name and a
 * decimal amount.
 */
using System;
using CYVIVO;
using CYVIVO.Inventory.Onhands.Datas;

namespace CYVIVO.WMS.INV.Process.Datas
{
    /// <summary>
    /// 产出数量
    /// </summary>
    [System.Serializable]
    public class OutputQtyData
    {
        public double ItemId { get; set; }
        public string ItemExtPropName { get; set; }
        public decimal Qty { get; set; }        
    }
}
