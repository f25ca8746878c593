/*
 * Serializable wrapper around one list of InspBillMainFailedLineInfo entries, which stays null
 * until assigned.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 主要不良线体列表
    /// </summary>
    [Serializable]
    public class InspBillMainFailedLineInfoList
    {
        public List<InspBillMainFailedLineInfo> LineInfoList { get; set; }
    }
}
