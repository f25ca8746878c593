using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.WorkGroup
{
    /// <summary>
    /// 工作组列表
    /// </summary>
    [Serializable]
    public class WorkGroupInfoList
    {
        /// <summary>
        /// 工作组列表
        /// </summary>
        public List<WorkGroupInfo> WorkGroupList { get; set; }
    }

    /// <summary>
    /// 工作组查询条件
    /// </summary>
    [Serializable]
    public class WorkGroupQueryInfo
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int? PageNumber { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        public int? PageSize { get; set; }

        /// <summary>
        /// 关键字，编码或名称
        /// </summary>
        public string Keyword { get; set; }
    }
}
