/*
 * Turns a rule parameter set into the handler objects that a scheduling run uses.
 * RegisterRuleParameters walks every project detail in two ways. For each constraint, it resolves
 * the type named by ExecuteFullCode and files that name under each of the three handle interfaces
 * the type implements. For the project itself, it builds an InterfaceScheduleConfigDetail of five
 * reflection-created handlers. The collected names are then deduplicated and turned into instances
 * by the two GenerateMonitorPointHandle overloads, which share DicResource with AloneResource, so
 * a type filed under several interfaces yields one object in every collection.
 */
using CYVIVO.APS.Common.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    /// <summary>
    /// 此類別主要處理檢視監視點和時間空間的功能
    /// </summary>
    public class InterfaceScheduleConfig
    {
        #region Parameters

        /// <summary>
        /// 此類別主要處理檢視監視點
        /// </summary>
        public List<IResourceLoading> ResourceLoadingHandleList { get; protected set; }

        /// <summary>
        /// 此類別主要處理時間空間
        /// </summary>
        public Dictionary<string, IUsableSpace> DicUsableSpaceHandle { get; protected set; }

        /// <summary>
        /// 此類別主要處理時間空間【鑄模連續使用資源也可用】
        /// </summary>
        public Dictionary<string, IContinueUsableSpace> DicContinueUsableSpaceHandle { get; protected set; }

        #endregion

        #region Config Parameters

        /// <summary>
        /// Holds one entry per project detail, in the order of ProjectDetailModelList; each call to
        /// RegisterRuleParameters appends to it.
        /// </summary>
        public List<InterfaceScheduleConfigDetail> Details { get; protected set; }

        /// <summary>
        /// Holds the instances created or adopted so far, keyed by assembly-qualified type name.
        /// All three handle collections share it, so each name maps to a single object.
        /// </summary>
        protected Dictionary<string, object> DicResource { get; set; }

        /// <summary>
        /// 暫時性標記，是否為單獨排成(重排/不佔面積/一次算全部)
        /// </summary>
        protected bool IsAlone { get; set; }
        #endregion

        #region constructor
        public InterfaceScheduleConfig()
        {
            Details = new List<InterfaceScheduleConfigDetail>();

            DicResource = new Dictionary<string, object>();
            ResourceLoadingHandleList = new List<IResourceLoading>();
            DicUsableSpaceHandle = new Dictionary<string, IUsableSpace>();
            DicContinueUsableSpaceHandle = new Dictionary<string, IContinueUsableSpace>();
        }

        #endregion

        #region Method

        /// <summary>
        /// RegisterRuleParameters
        /// </summary>
        /// <param name="interfaceManager"></param>
        /// <param name="ruleParameter"></param>
        /// <param name="isAlone"></param>
        public void RegisterRuleParameters(InterfaceScheduleManager interfaceManager, RuleParameter ruleParameter, bool isAlone)
        {
            // This must be set before the handle collections are built, because AloneResource
            // reads it to decide whether to copy the manager's instance.
            IsAlone = isAlone;
            //依規則實例化對應規則類
            var typeLoading = typeof(IResourceLoading);
            var typeUsable = typeof(IUsableSpace);
            var typeContinue = typeof(IContinueUsableSpace);

            // A type name can land in more than one of these lists when its class implements
            // several of the interfaces.
            var resLoadingList = new List<string>();
            var usableList = new List<string>();
            var continueList = new List<string>();
            foreach (var projTmp in ruleParameter.ProjectDetailModelList)
            {
                foreach (var conTmp in projTmp.ConstraintExecuteList)
                {
                    //1.取得策略
                    if (conTmp.ExecuteFullCode.IsNullOrEmpty())
                    {
                        continue;
                    }

                    // Constraints with an empty code, or with a name that does not resolve to a
                    // type, are skipped instead of stopping the registration.
                    var typeClass = ReflectionHelper.CreateTypeByAssemblyQualifiedName(conTmp.ExecuteFullCode);
                    if (typeClass == null)
                    {
                        continue;
                    }

                    var tmpList = typeClass.GetInterfaces();
                    if (tmpList.Contains(typeLoading)) resLoadingList.Add(conTmp.ExecuteFullCode);
                    if (tmpList.Contains(typeUsable)) usableList.Add(conTmp.ExecuteFullCode);
                    if (tmpList.Contains(typeContinue)) continueList.Add(conTmp.ExecuteFullCode);
                }

                // The five handlers come from the project's own type names and do not depend on
                // the constraint loop above.
                var tmp = new InterfaceScheduleConfigDetail
                {
                    AdjustingHandle = ReflectionHelper.CreateInstance<IScheduleAdjusting>(projTmp.AdjustingFullCode),
                    ChooseHandle = ReflectionHelper.CreateInstance<IScheduleChoose>(projTmp.ChooseFullCode),
                    GeneratingHandle = ReflectionHelper.CreateInstance<IScheduleGenerating>(projTmp.GeneratingFullCode),
                    ChooseResultHandle = ReflectionHelper.CreateInstance<IScheduleChooseResult>(projTmp.ChooseResultFullCode),
                    UpdatingHandle = ReflectionHelper.CreateInstance<IScheduleUpdating>(projTmp.UpdatingFullCode)
                };
                Details.Add(tmp);
            }

            // The same constraint type can appear under many projects; deduplication keeps one
            // name per list, so one handler is built per type.
            resLoadingList = resLoadingList.Distinct().ToList();
            usableList = usableList.Distinct().ToList();
            continueList = continueList.Distinct().ToList();

            // The list is filled first, so a type that also implements the usable-space interfaces
            // is created here and then picked up from DicResource by the two dictionary calls.
            GenerateMonitorPointHandle(ResourceLoadingHandleList, resLoadingList, interfaceManager);
            GenerateMonitorPointHandle(DicUsableSpaceHandle, usableList, interfaceManager);
            GenerateMonitorPointHandle(DicContinueUsableSpaceHandle, continueList, interfaceManager);
        }

        /// <summary>
        /// 單純處理加入List
        /// </summary>
        /// <param name="resourceHandleList"></param>
        /// <param name="strTypes"></param>
        /// <param name="interfaceManager"></param>
        /// <typeparam name="T"></typeparam>
        private void GenerateMonitorPointHandle<T>(List<T> resourceHandleList, List<string> strTypes, InterfaceScheduleManager interfaceManager)
        {
            foreach (var strType in strTypes)
            {
                var tmpResource = AloneResource<T>(strType, interfaceManager);
                // A default result means neither DicResource nor the manager had an instance, so a
                // new one is created by reflection and recorded for reuse by the other
                // collections.
                if (Equals(tmpResource, default(T)))
                {
                    tmpResource = ReflectionHelper.CreateInstance<T>(strType);
                    DicResource[strType] = tmpResource;
                }
                resourceHandleList.Add(tmpResource);
            }
        }

        /// <summary>
        /// 單純處理加入Dictionary
        /// </summary>
        /// <param name="dicResourceHandle"></param>
        /// <param name="strTypes"></param>
        /// <param name="interfaceManager"></param>
        /// <typeparam name="T"></typeparam>
        private void GenerateMonitorPointHandle<T>(Dictionary<string, T> dicResourceHandle, List<string> strTypes, InterfaceScheduleManager interfaceManager)
        {
            foreach (var strType in strTypes)
            {
                // Keys that are already present are left untouched, so repeated registration does
                // not replace an existing handler.
                if (dicResourceHandle.ContainsKey(strType))
                {
                    continue;
                }

                var tmpResource = AloneResource<T>(strType, interfaceManager);
                if (Equals(tmpResource, default(T)))
                {
                    tmpResource = ReflectionHelper.CreateInstance<T>(strType);
                    DicResource[strType] = tmpResource;
                }
                dicResourceHandle.Add(strType, tmpResource);
            }
        }

        /// <summary>
        /// Resolves an instance for a type name without creating one. It looks first in
        /// DicResource, then among the manager's resource-loading handlers by exact runtime type
        /// name, and returns default when neither has it.
        /// </summary>
        private T AloneResource<T>(string tmpStrType, InterfaceScheduleManager interfaceManager)
        {
            if (DicResource.ContainsKey(tmpStrType)) return (T)DicResource[tmpStrType];
            var obj = (T)interfaceManager.ResourceLoadingHandleList.FirstOrDefault(p => p.GetType().AssemblyQualifiedName == tmpStrType);
            if (!Equals(obj, default(T)))
            {
                var loading = obj as IResourceLoading;
                if (loading != null)
                {
                    var item = loading;
                    // In alone mode this config works on the object returned by DeepCopyResource
                    // instead of the manager's own instance; otherwise that instance is shared.
                    if (IsAlone)
                    {
                        item = loading.DeepCopyResource();
                    }
                    // Caching it here means later lookups for the same name, from any of the three
                    // collections, return this same object.
                    DicResource.Add(tmpStrType, item);
                    obj = (T)item;
                }
            }

            return obj;
        }
        #endregion
    }

}
