/*
 * Holds one handler object for each stage of the assignment run and builds those handlers from
 * type names through ReflectionHelper. GenerateInitMonitorHandle sets the pre-process and output
 * handlers from the names it is given and fixes the demand and supply filters and sorters to their
 * default classes. GenerateMonitorHandle sets the per-detail adjusting, choosing, choose-result
 * and updating handlers, plus the list of execute handlers. The two methods set separate
 * properties, so calling either again replaces only its own set.
 */
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Impl;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Impl.Assigns;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    public class InterfaceConfigManager
    {
        /// <summary>
        /// 预处理服务
        /// </summary>
        public IMrpPreProcess PreProcessHandle { get; set; }

        /// <summary>
        /// 需求过滤服务
        /// </summary>
        public IMrpDemandDetailFilter DemandFilterHandle { get; set; }

        /// <summary>
        /// 供给过滤服务
        /// </summary>
        public IMrpSupplyFilter SupplyFilterHandle { get; set; }

        /// <summary>
        /// 需求排序服务
        /// </summary>
        public IMrpDemandDetailSorting DemandSortingHandle { get; set; }

        /// <summary>
        /// 供给排序服务
        /// </summary>
        public IMrpSupplySorting SupplySortingHandle { get; set; }

        /// <summary>
        /// 需求调整服务
        /// </summary>
        public IMrpAdjusting DemandAdjustingHandle { get; set; }

        /// <summary>
        /// 需求选择服务
        /// </summary>
        public IMrpChoose DemandChooseHandle { get; set; }

        /// <summary>
        /// 执行服务
        /// </summary>
        public List<IMrpExecute> ExecuteHandleList { get; set; }

        /// <summary>
        /// 选择包
        /// </summary>
        public IMrpChooseResult DemandChooseResultHandle { get; set; }

        /// <summary>
        /// 更新服务
        /// </summary>
        public IMrpUpdating DemandUpdatingHandle { get; set; }

        /// <summary>
        /// 输出服务
        /// </summary>
        public IMrpOutput OutputHandle { get; set; }

        /// <summary>
        /// 生成初始化算法类型
        /// </summary>
        /// <param name="preProcessFullCode"></param>
        /// <param name="outputFullCode"></param>
        public virtual void GenerateInitMonitorHandle(string preProcessFullCode, string outputFullCode)
        {
            // Only pre-process and output come from the caller; the four handlers below always use
            // the default classes, whatever the configuration.
            PreProcessHandle = ReflectionHelper.CreateInstance<IMrpPreProcess>(preProcessFullCode);
            OutputHandle = ReflectionHelper.CreateInstance<IMrpOutput>(outputFullCode);

            DemandFilterHandle = ReflectionHelper.CreateInstance<IMrpDemandDetailFilter>(typeof(DefaultDemandDetailFilter));
            SupplyFilterHandle = ReflectionHelper.CreateInstance<IMrpSupplyFilter>(typeof(DefaultSupplyFilter));
            DemandSortingHandle = ReflectionHelper.CreateInstance<IMrpDemandDetailSorting>(typeof(DefaultDemandDetailSorting));
            SupplySortingHandle = ReflectionHelper.CreateInstance<IMrpSupplySorting>(typeof(DefaultSupplySorting));
        }

        /// <summary>
        /// 生成具体算法类型
        /// </summary>
        /// <param name="detail"></param>
        public virtual void GenerateMonitorHandle(MrpAssignProjectDetail detail)
        {
            // These four come from the assign project detail, so each detail can plug in its own
            // adjusting, choose, choose-result and updating classes.
            DemandAdjustingHandle = ReflectionHelper.CreateInstance<IMrpAdjusting>(detail.AdjustSeqFullCode);
            DemandChooseHandle = ReflectionHelper.CreateInstance<IMrpChoose>(detail.ChooseAssignFullCode);
            DemandChooseResultHandle = ReflectionHelper.CreateInstance<IMrpChooseResult>(detail.ChooseResultFullCode);
            DemandUpdatingHandle = ReflectionHelper.CreateInstance<IMrpUpdating>(detail.UpdateDataFullCode);
            // A new list is built on every call, so execute handlers from a previous detail never
            // carry over.
            ExecuteHandleList = new List<IMrpExecute>();

            if (detail.ExecuteList.Count > 0)
            {
                // Configured entries are instantiated in their listed order.
                var executeFullCodes = detail.ExecuteList.ToList();
                foreach (var executeType in executeFullCodes)
                {
                    var item = ReflectionHelper.CreateInstance<IMrpExecute>(executeType.ExecuteFullCode);
                    // A null result is left out rather than added, so the list may be shorter than
                    // the configuration.
                    if (item != null)
                        ExecuteHandleList.Add(item);
                }
            }
            else
            {
                // With no configured executors, a fixed default sequence of nine is used, placing
                // combination replacement after main item assignment and before single-item
                // replacement. These defaults are added without a null check.
                ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IMrpExecute>(typeof(MinStockExecute)));
                ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IMrpExecute>(typeof(SpecialItemAssignExecute)));
                ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IMrpExecute>(typeof(MainItemAssignExecute)));
                ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IMrpExecute>(typeof(CombinationItemAssignExecute)));
                ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IMrpExecute>(typeof(ReplaceItemAssignExecute)));
                ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IMrpExecute>(typeof(MainItemOffsetAssignExecute)));
                ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IMrpExecute>(typeof(ProductSuggestExecute)));
                ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IMrpExecute>(typeof(PurchaseSuggestExecute)));
                ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IMrpExecute>(typeof(DemandExpandExecute)));
            }
        }
    }
}
