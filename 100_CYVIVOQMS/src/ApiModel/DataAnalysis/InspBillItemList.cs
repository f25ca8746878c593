/*
 * Serializable wrapper around one InspBillItem list, which stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 检验项目不良列表
    /// </summary>
    [Serializable]
    public class InspBillItemList
    {
        public List<InspBillItem> ItemList { get; set; }
    }
}
