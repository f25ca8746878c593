/*
 * Static checks run while importing process tech SAM data. Each method receives a cache dictionary
 * by ref, creates it if it is null, and tests one imported code (context). ValidItem,
 * ValidProcessTech and ValidResource look up only codes not yet cached, cache code-to-Id on
 * success and put failure text in messageTip. ValidResourceType and ValidTechParamCategory load a
 * whole catalog as code-to-name on the first call and then only test membership. The cache only
 * helps if the caller passes the same dictionary variable on every row.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.WipResources;
using System.Collections.Generic;

namespace CYVIVO.APS.ProcessTechs.ImportProcessTechSam
{
    /// <summary>
    /// 工艺Sam验证辅助类
    /// </summary>
    public class ValidProcessTechSamDataHelper
    {
        /// <summary>
        /// Every member is static, and the protected constructor keeps other code from creating
        /// instances except through a subclass.
        /// </summary>
        protected ValidProcessTechSamDataHelper() { }

        /// <summary>
        /// 获取物料信息
        /// </summary>
        /// <param name="itemCodeDic">物料编码字典</param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidItem(ref Dictionary<string, double> itemCodeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            // A null dictionary is replaced with a new empty one. Because it is passed by ref, the
            // caller's variable receives it and can reuse it on the next row.
            if (itemCodeDic == null)
            {
                itemCodeDic = new Dictionary<string, double>();
            }
            // A code already in the dictionary returns true without a lookup. Only codes that
            // passed are ever added, so a failing code is looked up again each time it appears.
            if (!itemCodeDic.ContainsKey(context))
            {
                Item item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(context);
                if (item != null)
                {
                    // Example: once item code X resolves to Id 5, later rows with X return true at
                    // once.
                    itemCodeDic.Add(context, item.Id);
                }
                else
                {
                    // This message does not name the code. The process tech and resource failures
                    // below do format the code into their messages.
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取工艺路线信息
        /// </summary>
        /// <param name="processTechCodeDic">工艺路线编码字典</param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidProcessTech(ref Dictionary<string, double> processTechCodeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (processTechCodeDic == null)
            {
                processTechCodeDic = new Dictionary<string, double>();
            }
            if (!processTechCodeDic.ContainsKey(context))
            {
                ProcessTech processTech = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechByproCode(context);
                if (processTech != null)
                {
                    // A process tech passes only when it is scheduled and its algorithm marking is
                    // not Inject. The Inject branch is checked first, so a tech that is both
                    // unscheduled and Inject gets the Inject message.
                    if (processTech.IsScheduling && processTech.AlgorithmMarking != CYVIVO.Resources.ProcessTechTypes.AlgorithmMarking.Inject)
                    {
                        processTechCodeDic.Add(context, processTech.Id);
                    }
                    else if (processTech.AlgorithmMarking == CYVIVO.Resources.ProcessTechTypes.AlgorithmMarking.Inject)
                    {
                        messageTip = "[{0}]的算法类型不允许为注塑".L10nFormat(context);
                        result = false;
                    }
                    else if (!processTech.IsScheduling)
                    {
                        messageTip = "[{0}]未排产".L10nFormat(context);
                        result = false;
                    }
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取生产资源信息
        /// </summary>
        /// <param name="resourceCodeDic">生产资源编码字典</param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidResource(ref Dictionary<string, double> resourceCodeDic, string context, out string messageTip)
        {
            bool result = true;
            messageTip = string.Empty;
            if (resourceCodeDic == null)
            {
                resourceCodeDic = new Dictionary<string, double>();
            }
            if (!resourceCodeDic.ContainsKey(context))
            {
                // The resource is found through the scheduling-resource query by code. Only an
                // Enabled resource is cached; any other state fails with a message naming the
                // code.
                WipResource wipResource = AppRuntime.Service.Resolve<WipResourceController>().GetScheResourceByResCode(context);
                if (wipResource != null)
                {
                    if (wipResource.ResourceState == ResourceState.Enabled)
                    {
                        resourceCodeDic.Add(context, wipResource.Id);
                    }
                    else
                    {
                        messageTip = "[{0}]生产资源未启用".L10nFormat(context);
                        result = false;
                    }
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取生产资源类型信息
        /// </summary>
        /// <param name="resourceTypeCodeNameDic">生产资源类型编码字典</param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidResourceType(ref Dictionary<string, string> resourceTypeCodeNameDic, string context, out string messageTip)
        {
            messageTip = string.Empty;
            // Unlike the checks above, the whole resource-type catalog is loaded here, and only
            // when the dictionary is null. A duplicate catalog code would make Add throw an
            // ArgumentException.
            if (resourceTypeCodeNameDic == null)
            {
                resourceTypeCodeNameDic = new Dictionary<string, string>();

                var catalogList = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(WipResource.ResourceTypeString);
                foreach (var catalog in catalogList)
                {
                    resourceTypeCodeNameDic.Add(catalog.Code, catalog.Name);
                }
            }
            // A failure here leaves messageTip empty, so the caller learns of it only from the
            // false result.
            if (!resourceTypeCodeNameDic.ContainsKey(context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取工艺参数分类信息
        /// </summary>
        /// <param name="techParamCategoryCodeNameDic">工艺参数分类的Catalog字典</param>
        /// <param name="context"></param>
        /// <param name="messageTip"></param>
        /// <returns></returns>
        public static bool ValidTechParamCategory(ref Dictionary<string, string> techParamCategoryCodeNameDic, string context, out string messageTip)
        {
            messageTip = string.Empty;
            // Same pattern as the resource-type check, but loading the catalog named by
            // ProcessTechSam.TechParamCategoryString. A dictionary passed in non-null is used
            // as-is and never reloaded.
            if (techParamCategoryCodeNameDic == null)
            {
                techParamCategoryCodeNameDic = new Dictionary<string, string>();

                var catalogList = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(ProcessTechSam.TechParamCategoryString);
                foreach (var catalog in catalogList)
                {
                    techParamCategoryCodeNameDic.Add(catalog.Code, catalog.Name);
                }
            }
            // Matching is exact and case-sensitive, because the dictionary uses the default string
            // comparer.
            if (!techParamCategoryCodeNameDic.ContainsKey(context))
            {
                return false;
            }
            return true;
        }
    }
}
