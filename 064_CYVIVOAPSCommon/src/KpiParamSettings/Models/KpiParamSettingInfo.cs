/*
 * Carries one KPI setting between the controller and its callers, plus a Value field that the
 * controller neither reads from nor writes to the database. CopyKpiParams makes fresh instances
 * from a list.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Common.KpiParamSettings.Models
{
    /// <summary>
    /// KPI参数设置
    /// </summary>
    [Serializable]
    public class KpiParamSettingInfo
    {
        /// <summary>
        /// KPI执行编码
        /// </summary>
        public string KpiExecuteCode { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 组别
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 序列
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// 是否显示百分比
        /// </summary>
        public bool IsShowPercent { get; set; }

        /// <summary>
        /// Not part of the stored setting; copies made by CopyKpiParams leave it null.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Returns new objects in the same order with the six setting fields copied and Value left
        /// null, so changing a copy leaves the source untouched. A null list or a null element
        /// throws NullReferenceException.
        /// </summary>
        public static List<KpiParamSettingInfo> CopyKpiParams(List<KpiParamSettingInfo> kpiInfos)
        {
            var kpiSettingInfos = new List<KpiParamSettingInfo>();

            foreach (var kpiInfo in kpiInfos)
            {
                var kpiSettingInfo = new KpiParamSettingInfo();
                kpiSettingInfo.KpiExecuteCode = kpiInfo.KpiExecuteCode;
                kpiSettingInfo.Caption = kpiInfo.Caption;
                kpiSettingInfo.Category = kpiInfo.Category;
                kpiSettingInfo.Description = kpiInfo.Description;
                kpiSettingInfo.Sequence = kpiInfo.Sequence;
                kpiSettingInfo.IsShowPercent = kpiInfo.IsShowPercent;
                kpiSettingInfos.Add(kpiSettingInfo);
            }
            return kpiSettingInfos;
        }
    }
}
