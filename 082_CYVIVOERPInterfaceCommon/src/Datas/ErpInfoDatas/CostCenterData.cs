/*
 * Carries cost-center fields on top of ErpInfoData: a description, a type, and start and end times
 * that default to DateTime.MinValue when unset.
 */
using System;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    [Serializable]
    public class CostCenterData : ErpInfoData
    {

        public string Describe { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        public string Type { get; set; }
    }
}
