/*
 * Holds the filter settings of the PDCA workflow category as managed properties registered through
 * P<T>.Register. These are the inspection type, the quality category ids and names, and the
 * problem source. ToConfigJson serialises the four values with Newtonsoft.Json.
 * GetDisplayConfigStr builds a short readable summary from the labels and names.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Text;
using CYVIVO.Core.Inspections;
using CYVIVO.PDCA.Common;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;
using Newtonsoft.Json;

namespace CYVIVO.PDCA.WorkFlow.Report.CategoryConfig
{
    [Serializable]
    [RootEntity]
    [Label("PDCA工作流分类配置")]
    public class PdcaReportCategoryConfig : WorkFlowCategoryConfigBase
    {
        #region 属性

        /// <summary>
        /// 检验类型
        /// </summary>
         [Label("检验类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<PdcaReportCategoryConfig>.Register(e => e.InspectionType);
        public InspectionType? InspectionType { get { return GetProperty(InspectionTypeProperty); } set { SetProperty(InspectionTypeProperty, value); } }

        /// <summary>
        /// 质量分类ID集合
        /// </summary>
        [Label("质量分类ID集合")]
        public static readonly Property<string> JoinQualityCategotyIdsProperty = P<PdcaReportCategoryConfig>.Register(e => e.JoinQualityCategotyIds);
        public string JoinQualityCategotyIds { get { return GetProperty(JoinQualityCategotyIdsProperty); } set { SetProperty(JoinQualityCategotyIdsProperty, value); } }

        /// <summary>
        /// 质量分类名称集合
        /// </summary>
        [Label("质量分类名称集合")]
        public static readonly Property<string> JoinQualityCategotyNamesProperty = P<PdcaReportCategoryConfig>.Register(e => e.JoinQualityCategotyNames);
        public string JoinQualityCategotyNames { get { return GetProperty(JoinQualityCategotyNamesProperty); } set { SetProperty(JoinQualityCategotyNamesProperty, value); } }

        /// <summary>
        /// 问题来源
        /// </summary>
        [Label("问题来源")]
        public static readonly Property<ProblemSource?> SourceProperty = P<PdcaReportCategoryConfig>.Register(e => e.Source);
        public ProblemSource? Source { get { return GetProperty(SourceProperty); } set { SetProperty(SourceProperty, value); } }

        #endregion

        #region 方法

        public override string ToConfigJson()
        {
            // Only these four properties go into the JSON. Unset nullable values come out as null,
            // and enums are written as numbers under default Newtonsoft settings.
            return JsonConvert.SerializeObject(new
            {
                InspectionType = InspectionType,
                JoinQualityCategotyIds = JoinQualityCategotyIds,
                JoinQualityCategotyNames = JoinQualityCategotyNames,
                Source = Source
            });
        }

        public override string GetDisplayConfigStr()
        {
            var result = new StringBuilder();
            // Builds three label-and-value segments, each ending in a semicolon. A null enum or
            // name leaves the text after the colon empty, because concatenating null adds nothing.
            result.Append("检验类型：" + (InspectionType?.ToLabel()) + ";");
            // The summary shows the category names; the id list is left out.
            result.Append("质量分类：" + (JoinQualityCategotyNames) + ";");
            result.Append("问题来源：" + (Source?.ToLabel()) + ";");
            return result.ToString();
        }

        #endregion

    }
}
