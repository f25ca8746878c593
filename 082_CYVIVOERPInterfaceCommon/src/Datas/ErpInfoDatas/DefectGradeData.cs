/*
 * Extends ErpInfoData with one extra field, DefectSeverity, kept as text.
 */
using System;

#nullable disable

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    [Serializable]
    public partial class DefectGradeData : ErpInfoData
    {
        public string DefectSeverity { get; set; }
    }
}
