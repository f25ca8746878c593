/*
 * Serializable wrapper around one InspBillDefect list, which stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 缺陷不良列表
    /// </summary>
    [Serializable]
    public class InspBillDefectList
    {
        public List<InspBillDefect> DefectList { get; set; }
    }
}
