/*
 * Holds an item name, a double-typed item id and an integer fail quantity, with no behaviour.
 */
using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 检验项目不良
    /// </summary>
    [Serializable]
    public class InspBillItem
    {
        public string ItemName { get; set; }
        public double ItemId { get; set; }
        public int FailQty { get; set; }
    }
}
