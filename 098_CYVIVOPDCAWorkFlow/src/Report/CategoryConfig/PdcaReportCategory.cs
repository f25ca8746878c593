/*
 * Registers the PDCA quality-improvement workflow category. Each instance carries the shared
 * category name and a fresh, empty category configuration.
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Core.Inspections;
using CYVIVO.PDCA.Common;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;
using Newtonsoft.Json;

namespace CYVIVO.PDCA.WorkFlow.Report.CategoryConfig
{
    [Serializable]
    public class PdcaReportCategory : WorkFlowCategoryBase
    {
        public PdcaReportCategory()
        {
            // The same name appears as the Category in the activity attributes of this module.
            Name = CategoryName;
            Config = new PdcaReportCategoryConfig();
        }

        /// <summary>
        /// 工作流分类
        /// </summary>
        public static readonly string CategoryName = "PDCA质量改进";
    }
}
