using CYVIVO.Core.ApiModels;
using System;

namespace CYVIVO.MES.ProduceConfirms.Datas
{
    /// <summary>
    /// 生产确认查询参数
    /// </summary>
    [Serializable()]
    public class ProduceConfirmQueryInfo : PagingKeywordQueryInfo
    {
        /// <summary>
        /// 确认部门
        /// </summary>
        public int? ConfirmEnterprise { get; set; }
        /// <summary>
        /// 确认状态
        /// </summary>
        public int? ConfirmState { get; set; }
    }
}
