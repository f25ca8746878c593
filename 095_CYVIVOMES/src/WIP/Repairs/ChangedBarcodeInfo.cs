/*
 * Serializable holder for one barcode's change information: its bill number, item, load source
 * type and source id, quantity, optional work order and a list of property values.
 */
using PropertyValue = CYVIVO.EventMessages.Release.PropertyValue;
using CYVIVO.MES.SingleLabels;
using System;
using CYVIVO.MES.LoadItems;
using System.Collections.Generic;

namespace CYVIVO.MES.WIP.Repairs
{
    /// <summary> 
    /// 条码的变更信息
    /// </summary> 
    [Serializable]
    public class ChangedBarcodeInfo
    { 
         
        public ChangedBarcodeInfo()
        {
        // Starts the list empty so callers can add property values without a null check, though
        // the public setter can still replace it with null.
        this.PropertyValueList = new System.Collections.Generic.List<PropertyValue>();
        }   
         
        public string Barcode { get; set; }     
         
        public string BillNo { get; set; }     
         
        public double ItemId { get; set; }     
         
        public LoadItemSourceType Type { get; set; }     
         
        public double SourceId { get; set; }     
         
        public decimal Qty { get; set; }     
         
        public double? WorkOrderId { get; set; }     
         
        public System.Collections.Generic.List<PropertyValue> PropertyValueList { get; set; }
    }
}
