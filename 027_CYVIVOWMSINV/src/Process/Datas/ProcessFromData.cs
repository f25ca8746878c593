/*
 * Serializable bundle describing a processing source, holding a bill id and a location id. Its
 * input and output detail lists start as empty lists, not null, so callers can add to them at
 * once.
 */
using System;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.Inventory.Onhands.Datas;
namespace CYVIVO.WMS.INV.Process.Datas
{
    /// <summary>
    /// 加工来源信息
    /// </summary>
    [System.Serializable]
    public class ProcessFromData
    {      
        public double BillId { get; set; }
        public double LocId { get; set; }
        
        public System.Collections.Generic.List<CYVIVO.Inventory.Onhands.Datas.InputData> InputDtls { get; set; } = new System.Collections.Generic.List<CYVIVO.Inventory.Onhands.Datas.InputData>();
        public System.Collections.Generic.List<OutputDetail> OutputDtls { get; set; } = new System.Collections.Generic.List<OutputDetail>();
    }
}
