/*
 * Extends ErpInfoData with a single free-text Description string.
 */
using System;

#nullable disable

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    [Serializable]
    public partial class DefectCategoryData : ErpInfoData
    {
        public string Description { get; set; }
    }
}
