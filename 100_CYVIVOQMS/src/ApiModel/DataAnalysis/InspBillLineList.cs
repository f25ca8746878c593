/*
 * Serializable wrapper around one InspBillLine list, which stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 产线不良列表
    /// </summary>
    [Serializable]
    public class InspBillLineList
    {
        public List<InspBillLine> LineList { get; set; }
    }
}
