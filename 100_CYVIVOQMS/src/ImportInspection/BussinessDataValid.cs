/*
 * Checks cell text from an import against data already in the system, with one validator for each
 * kind of value. Every method takes its dictionary by ref and uses it as a cache across calls: a
 * null dictionary is created or filled on the first call and handed back, so later rows reuse it.
 * Fixed sets, such as enum labels, catalog entries, defect grades, quality categories and
 * inspection types, are loaded whole once. Open sets, such as items, faults, sampling steps,
 * processes, equipment and standard types, are looked up one code at a time, and only found codes
 * are cached. Each method returns false with messageTip filled on failure, and otherwise returns
 * true with messageTip empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Inspections;
using CYVIVO.QMS.InspectionTypes;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Domain;
using CYVIVO.QMS.Processes;
using CYVIVO.Common.Catalogs;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.QMS.Common;
using CYVIVO.MetaModel;
using CYVIVO.Common.ImportHelper;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.Elec.MES.EquipFaults;
using CYVIVO.Equipments;
using CYVIVO.EventMessages;
using CYVIVO.QMS.ItemInspCharacteristicses;

namespace CYVIVO.QMS.ImportInspection
{
    /// <summary>
    /// 业务数据校验（数据从数据库中获取）
    /// </summary>
    public static class BussinessDataValid
    {
        /// <summary>
        /// Shared failure text for the code and name lookups that find nothing.
        /// </summary>
        private const string messageTip_NotExistInTheSystem = "不存在于系统";

        #region 检验类型

        /// <summary>
        /// 验证检验类型
        /// </summary>
        /// <param name="inspectionTypeRange"></param>
        /// <param name="category"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidInspectionType(ref Dictionary<string, Enum> inspectionTypeRange, string category,
            string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            // The inspection-type list is built only on the first call. Its keys are the label of
            // each type, so a cell must hold that label exactly, and ToDictionary throws if two
            // types share a label.
            if (inspectionTypeRange == null)
            {
                //只获取发布类型为规则检验的检验类型
                inspectionTypeRange = AppRuntime.Service.Resolve<InspectionTypeController>().GetQmsInspectionTypes()
                    .ToDictionary(p => p.ToLabel(), p => (Enum) p);
            }
            if (!inspectionTypeRange.ContainsKey(context))
            {
                // The message lists every allowed label joined by commas; for allowed labels X and
                // Y it ends with "X,Y".
                messageTip = "只能选择".L10N() + string.Join(",", inspectionTypeRange.Keys);
                result = false;
            }
            return result;
        }

        #endregion

        #region 物料

        /// <summary>
        /// Turns an item code into its Id. A cached code skips the database: the first "M1" queries
        /// and stores the Id, and a second "M1" returns true with no query. An unknown code is
        /// never cached, so each repeat of it queries again.
        /// </summary>
        public static bool ValidItem(ref Dictionary<string, double> itemCodeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (itemCodeDic == null)
            {
                itemCodeDic = new Dictionary<string, double>();
            }
            if (!itemCodeDic.ContainsKey(context))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(context);
                if (item != null)
                {
                    itemCodeDic.Add(context, item.Id);
                }
                else
                {
                    messageTip = messageTip_NotExistInTheSystem.L10N();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region 故障现象

        /// <summary>
        /// 验证故障现象
        /// </summary>
        /// <param name="equipFaultAndDefectCodeDic"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidEquipFaultAndDefect(ref Dictionary<string, EquipFaultAndDefect> equipFaultAndDefectCodeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (equipFaultAndDefectCodeDic == null)
            {
                equipFaultAndDefectCodeDic = new Dictionary<string, EquipFaultAndDefect>();
            }
            // The whole EquipFaultAndDefect object is cached rather than an Id, so callers can
            // read its other fields later without another query.
            if (!equipFaultAndDefectCodeDic.ContainsKey(context))
            {
                EquipFaultAndDefect equipFaultAndDefect = AppRuntime.Service.Resolve<EquipFaultAndDefectController>().GetEquipFromCode(context);
                if (equipFaultAndDefect != null)
                {
                    equipFaultAndDefectCodeDic.Add(context, equipFaultAndDefect);
                }
                else
                {
                    messageTip = messageTip_NotExistInTheSystem.L10N();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region 物料分类

        /// <summary>
        /// 验证物料分类
        /// </summary>
        /// <param name="qualityCategoryCodeDic"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidQualityCategory(ref Dictionary<string, double> qualityCategoryCodeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (qualityCategoryCodeDic == null)
            {
                // Only the categories returned by GetItemSmallCategory for QualityCategory are
                // loaded, keyed by code. A code outside that set fails with the "not in system or
                // not lowest level" message.
                qualityCategoryCodeDic = AppRuntime.Service.Resolve<ItemController>().GetItemSmallCategory(CategoryType.QualityCategory).ToDictionary(p => p.Code, k => k.Id);
            }
            if (!qualityCategoryCodeDic.ContainsKey(context))
            {
                messageTip = "不存在于系统或者不是最低层级".L10N();
                result = false;
            }
            return result;
        }

        #endregion

        #region 不合格类别 不合格性质

        /// <summary>
        /// 合格类别
        /// </summary>
        /// <param name="categoryRange"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidCategory(ref Dictionary<string, string> categoryRange, string context, out string messageTip, string categoryType)
        {
            bool result = true;
            messageTip = string.Empty;
            // categoryType chooses which catalog is loaded, and only on the first call. A
            // dictionary reused with a different categoryType keeps checking against the first
            // list.
            if (categoryRange == null)
            {
                categoryRange = new Dictionary<string, string>();
                var categoryList = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(categoryType);
                foreach (var item in categoryList)
                {
                    // Keys are catalog names and values are their codes, so the cell holds the
                    // name and the caller can map it to a code. Add throws if two entries share a
                    // name.
                    categoryRange.Add(item.Name, item.Code);
                }
            }
            if (!categoryRange.ContainsKey(context))
            {
                // The allowed names are joined with "或" rather than the separators the other
                // validators use.
                messageTip = "只能选择".L10N() + string.Join("或", categoryRange.Keys);
                result = false;
            }
            return result;
        }

        #endregion

        #region 检查标签 tag

        /// <summary>
        /// 验证检查标签
        /// </summary>
        /// <param name="checkTagRange"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidCheckTag(ref Dictionary<string, Enum> checkTagRange, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (checkTagRange == null)
            {
                // The accepted texts are the keys that GetEnumLabel returns for CheckTag. On a
                // miss they are listed, joined by "、".
                checkTagRange = typeof(CheckTag).GetEnumLabel();
            }
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
                result = false;
            }
            return result;
        }

        #endregion

        #region 缺陷等级

        /// <summary>
        /// Loads every defect grade once, mapping its name to its Id, and a cell must match a grade
        /// name exactly. Add throws if two grades share a name.
        /// </summary>
        public static bool ValidDefectGrade(ref Dictionary<string, double> defectGradeRange, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (defectGradeRange == null)
            {
                defectGradeRange = new Dictionary<string, double>();
                EntityList<DefectGrade> gradeList = AppRuntime.Service.Resolve<DefectController>().GetAllDefectGrade();
                foreach (var item in gradeList)
                {
                    defectGradeRange.Add(item.Name, item.Id);
                }
            }
            if (!defectGradeRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", defectGradeRange.Keys);
                result = false;
            }
            return result;
        }

        #endregion

        #region 取样步骤代码

        /// <summary>
        /// Maps a sampling step code to its Id, querying only for codes not yet cached. Unknown
        /// codes stay uncached and are queried again on each call.
        /// </summary>
        public static bool ValidSamplingStepCode(ref Dictionary<string, double> samplingStepCodeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (samplingStepCodeDic == null)
            {
                samplingStepCodeDic = new Dictionary<string, double>();
            }
            if (!samplingStepCodeDic.ContainsKey(context))
            {
                var samplingStep = AppRuntime.Service.Resolve<SamplingPlanController>().GetSamplingStepFromCode(context);
                if (samplingStep != null)
                {
                    samplingStepCodeDic.Add(context, samplingStep.Id);
                }
                else
                {
                    messageTip = messageTip_NotExistInTheSystem.L10N();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region 取样步骤

        /// <summary>
        /// Uses the same GetSamplingStepFromCode lookup as ValidSamplingStepCode, but caches the
        /// whole SamplingStep instead of its Id.
        /// </summary>
        public static bool ValidSamplingStep(ref Dictionary<string, SamplingStep> samplingStepDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (samplingStepDic == null)
            {
                samplingStepDic = new Dictionary<string, SamplingStep>();
            }
            if (!samplingStepDic.ContainsKey(context))
            {
                var samplingStep = AppRuntime.Service.Resolve<SamplingPlanController>().GetSamplingStepFromCode(context);
                if (samplingStep != null)
                {
                    samplingStepDic.Add(context, samplingStep);
                }
                else
                {
                    messageTip = messageTip_NotExistInTheSystem.L10N();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region 检验方式

        public static bool ValidInspectionMode(ref Dictionary<string, double> inspectionModeRange, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (inspectionModeRange == null)
            {
                inspectionModeRange = new Dictionary<string, double>();
            }
            // Unlike the other whole-list validators, this one reloads the full mode list on every
            // miss, not only when the dictionary is null.
            if (!inspectionModeRange.ContainsKey(context))
            {
                var inspectionModeList = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionModeList();
                foreach (var item in inspectionModeList)
                {
                    // The indexer overwrites existing keys, so reloading into a filled dictionary
                    // never throws on repeats. For example, with {A} cached, cell "B" reloads all
                    // modes, and "B" is then accepted only if it exists.
                    inspectionModeRange[item.Name] = item.Id;
                }
            }
            // This second check decides the result after the reload; a name still absent yields
            // the list of every mode now known.
            if (!inspectionModeRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", inspectionModeRange.Keys);
                result = false;
            }
            return result;
        }

        #endregion

        #region 标准类型

        /// <summary>
        /// 验证标准类型
        /// </summary>
        /// <param name="standardTypeDic"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidStandardType(ref Dictionary<string, double> standardTypeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (standardTypeDic == null)
            {
                standardTypeDic = new Dictionary<string, double>();
            }
            // Only a found standard type is cached. Either way, the second ContainsKey check below
            // decides the result.
            if (!standardTypeDic.ContainsKey(context))
            {
                var standardType = AppRuntime.Service.Resolve<SamplingPlanController>().GetStandardType(context);
                if (standardType != null)
                {
                    standardTypeDic.Add(context, standardType.Id);
                }
            }
            if (!standardTypeDic.ContainsKey(context))
            {
                // Unlike the enum validators, a miss here gives a fixed message with no list of
                // allowed values.
                messageTip = "标准类型不存在于系统".L10N();
                result = false;
            }
            return result;
        }
        #endregion

        #region 检验严格度

        /// <summary>
        /// 验证检验严格度
        /// </summary>
        /// <param name="stringencyRange"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidStringency(ref Dictionary<string, Enum> stringencyRange, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (stringencyRange == null)
            {
                // The accepted strictness texts are the GetEnumLabel keys of InspStringency, built
                // once.
                stringencyRange = typeof(InspStringency).GetEnumLabel();
            }
            if (!stringencyRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join("、", stringencyRange.Keys);
                result = false;
            }
            return result;
        }

        #endregion

        #region 检验种类

        /// <summary>
        /// 验证检验种类
        /// </summary>
        /// <param name="inspectionCategoryRange"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidInspectionCategory(ref Dictionary<string, Enum> inspectionCategoryRange, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (inspectionCategoryRange == null)
            {
                // The accepted texts come from the InspectionCategory enum; on a miss they are
                // listed, joined by commas.
                inspectionCategoryRange = typeof(InspectionCategory).GetEnumLabel();
            }
            if (!inspectionCategoryRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join(",", inspectionCategoryRange.Keys);
                result = false;
            }
            return result;
        }

        #endregion

        #region 周期类型

        public static bool ValidPeriodType(ref Dictionary<string, Enum> periodTypeRange, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (periodTypeRange == null)
            {
                // The accepted texts come from the PeriodType enum, built once; on a miss they are
                // listed, joined by commas.
                periodTypeRange = typeof(PeriodType).GetEnumLabel();
            }
            if (!periodTypeRange.ContainsKey(context))
            {
                messageTip = "只能选择".L10N() + string.Join(",", periodTypeRange.Keys);
                result = false;
            }
            return result;
        }

        #endregion

        #region 工序

        /// <summary>
        /// 用来校验工序
        /// </summary>
        /// <param name="processNameDic"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidProcess(ref Dictionary<string, double> processNameDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (processNameDic == null)
            {
                processNameDic = new Dictionary<string, double>();
            }
            if (!processNameDic.ContainsKey(context))
            {
                // Processes are matched by name, not by code. A found name is cached with the
                // process Id, and an unknown name is queried again each time.
                var process =  AppRuntime.Service.Resolve<ProcessController>().GetProcessFromName(context);
                if (process != null)
                {
                    processNameDic.Add(context, process.Id);
                }
                else
                {
                    messageTip = messageTip_NotExistInTheSystem.L10N();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region 设备台账

        /// <summary>
        /// 校验设备
        /// </summary>
        /// <param name="equipAccountDic"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidEquipAccount(ref Dictionary<string, double> equipAccountDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (equipAccountDic == null)
            {
                equipAccountDic = new Dictionary<string, double>();
            }
            if (!equipAccountDic.ContainsKey(context))
            {
                // Equipment accounts are looked up by code through CoreEquipController, and only
                // found codes are cached with their Id.
                var equipAccount =AppRuntime.Service.Resolve<CoreEquipController>().GetEquipAccountByCode(context);
                if (equipAccount != null)
                {
                    equipAccountDic.Add(context, equipAccount.Id);
                }
                else
                {
                    messageTip = messageTip_NotExistInTheSystem.L10N();
                    result = false;
                }
            }
            return result;
        }

        #endregion
    }
}
