/*
 * Static, cache-backed code checks used by the sub-resource regulation import. Each method takes a
 * cell's code, a dictionary by ref and an out message. It creates the dictionary when the
 * reference is null and returns true at once when the code is already cached. Otherwise it loads
 * the record through a controller, caching code-to-Id on success and setting a message on failure.
 * Because the handler passes its own fields, a code accepted on one row is accepted on later rows
 * without another query, while a rejected code is never cached and is looked up again each time.
 * ValidResourceType instead loads a whole catalog into its map at once.
 */
using System.Collections.Generic;
using CYVIVO.APS.SubResStrategys;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.APS.SubResources.ImportSubResRegulation
{
    /// <summary>
    /// 副资源数据验证帮助类
    /// </summary>
    public class ValidSubResRegulationDataHelper
    {
        /// <summary>
        /// Protected constructor; all members are static and are called on the type.
        /// </summary>
        protected ValidSubResRegulationDataHelper()
        { }
        /// <summary>
        /// Not-found text shared by every lookup below, localized with L10N where it is used.
        /// </summary>
        private const string NOEXISTENT = "不存在于系统";

        #region 副资源策略验证
        /// <summary>
        /// 物料编码验证
        /// </summary>
        /// <param name="itemCodeDic">物料的Dictionary</param>
        /// <param name="context">编码</param>
        /// <param name="messageTip">提示信息</param>
        /// <returns>验证结果</returns>
        public static bool ValidItem(ref Dictionary<string, double> itemCodeDic, string context, out string messageTip)
        {
            bool isSuccess = true;
            messageTip = string.Empty;//预设未出错字串
            // Because the parameter is ref, a dictionary created here replaces the caller's null
            // field.
            if (itemCodeDic == null)
            {
                //定义查询指定物料编码对应Id的Dictionary
                itemCodeDic = new Dictionary<string, double>();
            }
            //检查输入的数据是否在Dictionary中存在，如果不存在就查询数据库，如果存在就跳过该项验证
            if (!itemCodeDic.ContainsKey(context))
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(context);
                if (item != null)
                {
                    // Caches the Id so later rows with the same code skip the query; for example,
                    // the first row with code A queries and a second row with A returns true
                    // directly.
                    itemCodeDic.Add(context, item.Id);
                }
                else
                {
                    //提示
                    messageTip = NOEXISTENT.L10N();
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 验证资源类型
        /// </summary>
        /// <param name="resourceTypeCodeNameDic">资源类型编码的Dictionary</param>
        /// <param name="context">编码</param>
        /// <param name="messageTip">提示信息</param>
        /// <returns>验证结果</returns>
        public static bool ValidResourceType(ref Dictionary<string, string> resourceTypeCodeNameDic, string context, out string messageTip)
        {
            // This method never sets a message; the caller supplies the failure text.
            messageTip = string.Empty;
            if (resourceTypeCodeNameDic == null)
            {
                // The catalog is loaded only when the map is null; a code appearing twice in the
                // catalog would make Add throw.
                resourceTypeCodeNameDic = new Dictionary<string, string>();
                var catalogs = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(WipResource.ResourceTypeString);
                foreach (var x in catalogs)
                {
                    resourceTypeCodeNameDic.Add(x.Code, x.Name);
                }

            }
            // Matches on catalog codes, not names, and is case-sensitive like any default
            // string-keyed Dictionary.
            if (!resourceTypeCodeNameDic.ContainsKey(context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 制程编码验证
        /// </summary>
        /// <param name="processTechCodeDic">制程编码的Dictionary</param>
        /// <param name="context">编码</param>
        /// <param name="messageTip">提示信息</param>
        /// <returns>验证结果</returns>
        public static bool ValidProcessTech(ref Dictionary<string, double> processTechCodeDic, string context, out string messageTip)
        {
            bool isSuccess = true;
            messageTip = string.Empty;//预设未出错字串
            if (processTechCodeDic == null)
            {
                //定义查询指定制程编码对应Id的Dictionary
                processTechCodeDic = new Dictionary<string, double>();
            }
            //检查输入的数据是否在Dictionary中存在，如果不存在就查询数据库，如果存在就跳过该项验证
            if (!processTechCodeDic.ContainsKey(context))
            {
                var processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechByproCode(context);
                if (processTech != null)
                {
                    // Accepted only when IsScheduling is true and the algorithm is not Molding.
                    // When both conditions fail, the Molding message wins because it is tested
                    // first.
                    if (processTech.IsScheduling == true && processTech.AlgorithmMarking != AlgorithmMarking.Molding)//是排产的并算法类型不等于MOLDING
                    {
                        // Only accepted processes are cached; every rejection is queried again on
                        // the next row with that code.
                        processTechCodeDic.Add(context, processTech.Id);
                    }
                    else
                    {
                        if (processTech.AlgorithmMarking == AlgorithmMarking.Molding)
                        {
                            messageTip = "[{0}]的算法类型不允许为MOLDING".L10nFormat(context);
                            isSuccess = false;
                        }
                        else if (processTech.IsScheduling == false)
                        {
                            messageTip = "[{0}]未排产".L10nFormat(context);
                            isSuccess = false;
                        }
                    }
                }
                else
                {
                    //提示                  
                    messageTip = NOEXISTENT.L10N();
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 资源编码验证
        /// </summary>
        /// <param name="resourceCodeDic">资源编码的Dictionary</param>
        /// <param name="context">编码</param>
        /// <param name="messageTip">提示信息</param>
        /// <returns>验证结果</returns>
        public static bool ValidResource(ref Dictionary<string, double> resourceCodeDic, string context, out string messageTip)
        {
            bool isSuccess = true;
            messageTip = string.Empty;//预设未出错字串
            if (resourceCodeDic == null)
            {
                //定义查询指定资源编码对应Id的Dictionary
                resourceCodeDic = new Dictionary<string, double>();
            }
            //检查输入的数据是否在Dictionary中存在，如果不存在就查询数据库，如果存在就跳过该项验证
            if (!resourceCodeDic.ContainsKey(context))
            {
                var resource = AppRuntime.Service.Resolve<WipResourceController>().GetScheResourceByResCode(context);
                if (resource != null)
                {
                    // Only resources in Using state are cached and accepted; any other state
                    // reports that the resource is not enabled.
                    if (resource.ResourceState == ResourceState.Using)
                    {
                        resourceCodeDic.Add(context, resource.Id);
                    }
                    else
                    {
                        messageTip = "[{0}]生产资源未启用".L10nFormat(context);
                        isSuccess = false;
                    }

                }
                else
                {
                    //提示                  
                    messageTip = NOEXISTENT.L10N();
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// 副资源策略编码验证
        /// </summary>
        /// <param name="subResRegulationCodeDic">副资源策略编码的Dictionary</param>
        /// <param name="context">编码</param>
        /// <param name="messageTip">提示信息</param>
        /// <returns>验证结果</returns>
        public static bool ValidSubResStrategy(ref Dictionary<string, double> subResRegulationCodeDic, string context, out string messageTip)
        {
            bool isSuccess = true;
            messageTip = string.Empty;//预设未出错字串
            if (subResRegulationCodeDic == null)
            {
                //定义查询副资源策略编码对应Id的Dictionary
                subResRegulationCodeDic = new Dictionary<string, double>();
            }
            //检查输入的数据是否在Dictionary中存在，如果不存在就查询数据库，如果存在就跳过该项验证
            if (!subResRegulationCodeDic.ContainsKey(context))
            {
                var subResStrategy = AppRuntime.Service.Resolve<SubResStrategyController>().GetSubResStrategyByCode(context);
                if (subResStrategy != null)
                {
                    // Caches the strategy Id; the handler later reads it through
                    // GetSubResRegulationId.
                    subResRegulationCodeDic.Add(context, subResStrategy.Id);

                }
                else
                {
                    //提示                  
                    messageTip = NOEXISTENT.L10N();
                    isSuccess = false;
                }
            }

            return isSuccess;
        }
        #endregion

    }
}
