/*
 * Keeps the working list of demands for one analysis run and hands out filtered and sorted views
 * of it. LoadData must be called first: it fills the list from the demand management controller
 * and resolves the filter and sorter the other methods rely on. Filtering and sorting read the
 * shared list on every call, so demands appended by AddDemand during analysis take part in later
 * calls.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandAnalysis.Impl;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.Services;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
    /// <summary>
    /// 需求数据池
    /// </summary>
    [Service(FallbackType = typeof(DemandDataPool), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class DemandDataPool
    {
        /// <summary>
        /// 数据过滤器
        /// </summary>
        public IDataFiltering DataFilter { get; set; }

        /// <summary>
        /// 数据排序器
        /// </summary>
        public IDataSorting DataSorter { get; set; }

        /// <summary>
        /// 需求数据集
        /// </summary>
        public List<DemandData> DemandDataList { get; set; }

        /// <summary>
        /// 加载需求数据
        /// </summary>
        public virtual void LoadData()
        {
            // A new list on each load discards demands added by a previous run.
            DemandDataList = new List<DemandData>();
            DemandDataList.AddRange(AppRuntime.Service.Resolve<DemandManagementController>().GetDemandDatas());
            DataFilter = (IDataFiltering)AppRuntime.Service.Resolve(typeof(DemandDataFiltering));
            DataSorter = (IDataSorting)AppRuntime.Service.Resolve(typeof(DemandDataSorting));
        }

        /// <summary>
        /// 过滤需求数据
        /// 1, 已匹配的部分/过拆解的部分/取消的部分，不参与需求分析
        /// </summary>
        /// <param name="assignDetail"></param>
        /// <param name="isExpand">是否剔除需求扩展</param>
        /// <returns></returns>
        public virtual List<DemandData> GetFilteredDemandData(DemandAssignDetail assignDetail, bool isExpand = true)
        {
            var result = new List<DemandData>();

            var source = new List<BaseData>();
            // Copied into a BaseData list because the filter works on the base type.
            source.AddRange(DemandDataList);

            var whereRules = new List<AssignWhere>();
            whereRules.AddRange(assignDetail.DemandAssignWhereList);
            var expandData = new List<BaseData>();
            // Demands flagged IsExpand are kept whatever the assignment rules say.
            expandData.AddRange(source.OfType<DemandData>().Where(p => p.IsExpand).ToList());
            expandData.AddRange(DataFilter.GetFilteredData(source, whereRules));
            // Distinct removes a demand that came both from the IsExpand flag and from the rules.
            expandData = expandData.Distinct().ToList();
            //不参与分析的 1, 已匹配/过拆解的部分/取消的部分
            result.AddRange(expandData.OfType<DemandData>().Where(p => p.Qty > p.AssignQty + p.tempAssignQuantity).ToList());

            return result;
        }

        /// <summary>
        /// 遍历物料
        /// </summary>
        /// <returns></returns>
        public virtual List<double> GetAllItemIds()
        {
            // Distinct, so an item with several demands appears once.
            return DemandDataList.Select(p => p.ItemId).Distinct().ToList();
        }

        /// <summary>
        /// 排序需求数据
        /// </summary>
        /// <param name="sourceData">待排序数据</param>
        /// <param name="assignDetail">需求过滤规则</param>
        /// <returns></returns>
        public virtual List<DemandData> GetSortedDemandData(List<DemandData> sourceData, DemandAssignDetail assignDetail)
        {
            var result = new List<DemandData>();

            var source = new List<BaseData>();
            source.AddRange(sourceData);

            var sorts = new List<AssignSort>();
            sorts.AddRange(assignDetail.DemandAssignSortList);

            var sourceDatas = DataSorter.GetSortedData(source, sorts);
            // OfType casts the sorter's output back and drops any entry that is not a DemandData.
            result.AddRange(sourceDatas.OfType<DemandData>().ToList());

            return result;
        }


        /// <summary>
        /// 添加需求
        /// </summary>
        /// <param name="demandData"></param>
        public virtual void AddDemand(DemandData demandData)
        {
            // The appended demand is picked up by later filter and item id calls.
            DemandDataList.Add(demandData);
        }
    }
}
