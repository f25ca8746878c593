/*
 * Checks the cell text of an experience import against the system, one field per method, and
 * returns false with a localized message when the text is not acceptable. Each method takes a
 * dictionary by ref, creates it when null and fills or reuses it across calls. A caller that keeps
 * passing the same variable therefore queries each category or defect name once and builds each
 * enum label table once. Only successful lookups are cached, so a failing name is queried again on
 * every row. The class exposes only static methods.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.DataAuth;
using CYVIVO.EventMessages;
using System.Linq.Expressions;
using CYVIVO.WorkBenchCommon;
using CYVIVO.Items;
using CYVIVO.Defects;
using CYVIVO.Common.ImportHelper;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.Experiences.ImportExperience
{
    public class ExperienceDataValid
    {
        /// <summary>
        /// Protected, so outside code calls the static methods rather than creating instances.
        /// </summary>
        protected ExperienceDataValid()
        { }

        /// <summary>
        /// 质量小类的验证
        /// </summary>
        /// <param name="qualityCategoryCodeDic">
        /// 避免将验证失败的数据对象也填充了
        /// </param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidQualityCategory(ref Dictionary<string, double> qualityCategoryCodeDic, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;

            if (qualityCategoryCodeDic == null)
            {
                qualityCategoryCodeDic = new Dictionary<string, double>();
            }
            
            // Null or empty text is valid and is neither queried nor cached; a name already in the
            // dictionary is valid without a query.
            if (!string.IsNullOrEmpty(context) && !qualityCategoryCodeDic.ContainsKey(context)) {

                // The overload taking a QualityCategory returns every category with this exact
                // name; the first one's Id is cached against the text.
                QualityCategory nameCategory = AppRuntime.Service.Resolve<ExperienceController>().GetItemCategorys(new QualityCategory()
                {
                    Name = context
                }).FirstOrDefault();
                if (nameCategory != null)
                {
                    qualityCategoryCodeDic.Add(context, nameCategory.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isValid = false;
                }

            }
          
            return isValid;
        }

        /// <summary>
        /// 质量类型的验证
        /// </summary>
        /// <param name="qualityTypeRange">
        /// 避免将验证失败的数据对象也填充了
        /// </param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidQualityType(ref Dictionary<string, System.Enum> qualityTypeRange, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;

            if (qualityTypeRange == null)
            {
                // Builds the map from QualityType labels to values on first use; its keys are the
                // only texts a cell may contain.
                qualityTypeRange = typeof(QualityType).GetEnumLabel(string.Empty);
            }

            // Matching is by exact key. Example: with labels A and B, text C fails and the message
            // is the localized prefix followed by "A、B".
            if (!qualityTypeRange.ContainsKey(context))
            {
                messageTip
                   = "只能选择".L10N()
                      + string.Join("、", qualityTypeRange.Keys);
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// 缺陷描述的验证
        /// </summary>
        /// <param name="defectCodeDic">
        /// 避免将验证失败的数据对象也填充了
        /// </param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidDefect(ref Dictionary<string, double> defectCodeDic, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;
            
            if (defectCodeDic == null)
            {
                defectCodeDic = new Dictionary<string, double>();
            }

            // Unlike ValidQualityCategory, empty text is not skipped here; it is looked up through
            // GetDefectDescription like any other description.
            if (!defectCodeDic.ContainsKey(context)) {
                Defect defect = AppRuntime.Service.Resolve<ExperienceController>().GetDefectDescription(context);

                if (defect != null)
                {
                    // Caches the defect Id under the description text so that later rows with the
                    // same text skip the query.
                    defectCodeDic.Add(context, defect.Id);
                }
                else
                {

                    messageTip = "不存在于系统".L10N();

                    isValid = false;
                }
            }
            

            return isValid;
        }


        /// <summary>
        /// 原因类别的验证
        /// </summary>
        /// <param name="reasonCategoryRange"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidReasonCategory(ref Dictionary<string, System.Enum> reasonCategoryRange, string context, out string messageTip)
        {
            bool isValid = true;
            messageTip = string.Empty;

            if (reasonCategoryRange == null)
            {
                // The same lazy label table as for quality types, built from ReasonCategory; the
                // check and the message follow the same pattern.
                reasonCategoryRange = typeof(ReasonCategory).GetEnumLabel(string.Empty);
            }

            if (!reasonCategoryRange.ContainsKey(context))
            {
                messageTip
                   = "只能选择".L10N()
                      + string.Join("、", reasonCategoryRange.Keys);
                isValid = false;
            }

            return isValid;
        }

    }
}
