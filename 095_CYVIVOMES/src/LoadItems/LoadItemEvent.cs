/*
 * Serializable plain data holder for one item line: code, name, demand and immediate quantities, a
 * label string and a remaining quantity.
 */
using System;

namespace CYVIVO.MES.LoadItems
{
    [Serializable]
    public class LoadItemEvent
    {
        //需求物料编码
        public string ItemCode { get; set; }

        //需求物料名称
        public string ItemName { get; set; }

        //需求数量
        public decimal DemandQty { get; set; }

        //即时需求量
        public decimal Qty { get; set; }

        //接收条码
        public string ItemLable { get; set; }

        //收料交易数量
        public decimal RemainQty { get; set; }
    }
}
