/*
 * Extends ErpInfoData with an int Precision and a Type string for a unit.
 */
using System;
using CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas;

namespace CYVIVO.ERPInterface.Common.Datas
{
    [Serializable]
    public class UnitData : ErpInfoData
    {
        public int Precision { get; set; }

        public string Type { get; set; }
    }
}
