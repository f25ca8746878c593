/*
 * Plain serializable models for task search requests: a keyword, a time range, a status list, a
 * starter name, a handler Id and a category list, with a subclass that adds page number and page
 * size.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WorkFlow.Base.FlowInstances.ApiModels
{
    /// <summary>
    /// Every filter is nullable or a reference type, so a filter left out of a request stays null.
    /// </summary>
    [Serializable]
    public class FlowTaskApiCriteriaModel
    {
        /// <summary>
        /// 搜索关键字
        /// </summary>
        public String Keyword { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? FromTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? ToTime { get; set; }

        /// <summary>
        /// 工作流状态
        /// </summary>
        public IList<WorkFlowHandleStatus> WorkFlowHandleStatusList { set; get; }

        /// <summary>
        /// 发起姓名
        /// </summary>
        public string StarterName { get; set; }

        /// <summary>
        /// 审批人Id
        /// </summary>
        public double? HandlerId { get; set; }

        /// <summary>
        /// 流程分类
        /// </summary>
        public IList<String> CategoryNameList { get; set; }

    }

    [Serializable]
    public class FlowTaskApiCriteriaPageModel : FlowTaskApiCriteriaModel
    {
        /// <summary>
        /// Nullable, so a request may leave out paging.
        /// </summary>
        public int? PageNumber { get; set; }
        public int? PageSize { get; set; }
    }

}
