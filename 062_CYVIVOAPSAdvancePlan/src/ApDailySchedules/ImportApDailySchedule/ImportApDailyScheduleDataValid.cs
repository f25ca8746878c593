/*
 * Checks the cells of one imported daily-schedule row against the production order, process tech,
 * shift and catalog data that the service layer returns. Each check returns true or false and sets
 * a message through an out parameter, which is empty when the check passes. Most checks take a
 * dictionary by ref and use it as a cache that lasts across rows. The caller must pass the same
 * dictionary for every row so that each name is looked up only once. The caller gets back the
 * dictionary that the method created on the first call, when it passed null.
 */
using CYVIVO.APS.AdvancePlan.ApDailySchedules.ViewModels;
using CYVIVO.APS.Common;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ShiftTypes;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace CYVIVO.APS.AdvancePlan.ApDailySchedules.ImportApDailySchedule
{
    /// <summary>
    /// 导入制程工艺进度数据校验
    /// </summary>
    public static class ImportApDailyScheduleDataValid
    {
        /// <summary>
        /// 验证制程工艺单据
        /// </summary>
        /// <param name="TechDic"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static bool ValidProduct(ref Dictionary<string, Dictionary<string, double>> TechDic, string context, out string messageTip, DataRow dr)
        {
            bool isSuccess = true;
            messageTip = string.Empty;

            // A null cache is replaced with a new one; because the parameter is by ref, the
            // caller's variable then points at it and the next row reuses it.
            if (TechDic == null)
            {
                TechDic = new Dictionary<string, Dictionary<string, double>>();
            }
            // Maps each process tech name on this order to its id; it is filled only when the
            // order is not cached yet.
            Dictionary<string, double> ProcessTechNameDic = new Dictionary<string, double>();

            // An order already cached skips the query and passes with no message.
            if (!TechDic.ContainsKey(context))
            {
                //查询此生产单的制程工艺,不存在，验证不通过;
                List<ProcessTechOrderObject> processTechOrders = AppRuntime.Service.Resolve<ApDailyScheduleController>().GetProcessTechOrder(context);

                // A null or empty result counts as a failure.
                if (processTechOrders != null && processTechOrders.Count > 0)
                {
                    foreach (ProcessTechOrderObject ptOrder in processTechOrders)
                    {
                        // If a name appears twice on the same order, the first id is kept and
                        // later ones are ignored.
                        if (!ProcessTechNameDic.ContainsKey(ptOrder.Name))
                        {
                            ProcessTechNameDic.Add(ptOrder.Name, ptOrder.Id);
                        }
                    }

                }

                else
                {
                    messageTip = "无制程工艺数据或此单号不存在".L10N();
                    isSuccess = false;
                }

                // The order is cached even when it failed, and its map is then empty.
                if (!TechDic.ContainsKey(context))
                {
                    TechDic.Add(context, ProcessTechNameDic);
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 验证制程名称
        /// </summary>
        /// <param name="ProcessTechNameDic"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidProcessTechName(ref Dictionary<string, double> ProcessTechNameDic, string context, out string messageTip)
        {
            bool isSuccess = true;
            messageTip = string.Empty;
            // Same caching pattern as ValidProduct: a null cache is created and handed back by
            // ref, and cached names skip the lookup.
            if (ProcessTechNameDic == null)
            {
                ProcessTechNameDic = new Dictionary<string, double>();
            }
            //制程类型名称数据时，先判断是否存在，避免执行查询sql次数
            if (!ProcessTechNameDic.ContainsKey(context))
            {
                //查询此制程类型是否存在,不存在，验证不通过;
                ProcessTech techDb = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechName(context);

                // The looked-up id is cached under the name as typed in the row, so a later row
                // with the same text passes without a query.
                if (techDb != null)
                {
                    ProcessTechNameDic.Add(context, techDb.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 验证班次
        /// </summary>
        /// <param name="ShiftNameDic"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidShift(ref Dictionary<string, double> ShiftNameDic, string context, out string messageTip)
        {
            bool isSuccess = true;
            messageTip = string.Empty;
            if (ShiftNameDic == null)
            {
                ShiftNameDic = new Dictionary<string, double>();
            }

            // Names already in the cache pass at once; only unseen names go to the shift service.
            if (!ShiftNameDic.ContainsKey(context))
            {
                //查询此班别是否存在,不存在，验证不通过;
                Shift shift = AppRuntime.Service.Resolve<ShiftTypeController>().GetShiftFromName(context);
                // Only shifts that are found are cached, so a missing name is queried again on
                // every row that uses it.
                if (shift != null)
                {
                    ShiftNameDic.Add(context, shift.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 验证整数
        /// </summary>
        /// <param name="qty"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidInt(string qty, out string messageTip)
        {
            bool isSuccess = true;
            messageTip = string.Empty;
            // A null or empty value passes, so a blank quantity cell is treated as allowed.
            if (!string.IsNullOrEmpty(qty))
            {
                // Matches digits only, with no sign, decimal point or spaces. For example "12" and
                // "0" pass, while "-3" and "1.5" fail.
                Regex reg = new Regex("^[0-9]\\d*$");
                bool isInt = reg.IsMatch(qty);
                if (!isInt)
                {
                    messageTip = "必须是正整数".L10N();
                    isSuccess = false;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 验证类别值
        /// </summary>
        /// <param name="categoryRange"></param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <param name="categoryType"></param>
        /// <returns></returns>
        public static bool ValidCategory(ref Dictionary<string, string> categoryRange, string context, out string messageTip, string categoryType)
        {
            bool isSuccess = true;
            messageTip = string.Empty;


            // The allowed set is loaded from the catalog service only when the cache is null.
            // After that the same name-to-code map is reused for every row, so categoryType
            // matters only on the first call. A catalog list that holds the same name twice makes
            // Add throw.
            if (categoryRange == null)
            {
                categoryRange = new Dictionary<string, string>();
                EntityList<Catalog> list = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(categoryType);
                foreach (Catalog catalog in list)
                {
                    categoryRange.Add(catalog.Name, catalog.Code);
                }
            }

            // The match is on catalog name, not code, and is exact and case-sensitive under the
            // default string comparer.
            if (!categoryRange.ContainsKey(context))
            {
                // Lists every allowed name in the message. For names A and B the text is the
                // localized prefix followed by "A或B".
                messageTip = "只能选择".L10N() + string.Join("或", categoryRange.Keys);
                isSuccess = false;
            }

            return isSuccess;
        }


    }
}
