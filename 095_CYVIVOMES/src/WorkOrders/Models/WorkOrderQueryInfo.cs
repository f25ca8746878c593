using System;
using System.Collections.Generic;
using CYVIVO.Core.ApiModels;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders.Models;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;


namespace CYVIVO.MES.WorkOrders.Models
{
    /// <summary>
    /// CYVIVO.MES.WorkOrders.Models.WorkOrderQueryInfo (CYVIVO.MES.WorkOrders.Models, netstandard2.0)
    /// </summary>
    [Serializable]
    public class WorkOrderQueryInfo : PagingKeywordQueryInfo
    {
        /// <summary>
        /// 资源
        /// </summary>
        /// <returns></returns>
        public Double ResourceId { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        /// <returns></returns>
        public List<int> StateList { get; set; }
    }
}
