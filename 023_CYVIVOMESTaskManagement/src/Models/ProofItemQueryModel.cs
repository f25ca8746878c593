using System;

namespace CYVIVO.MES.TaskManagement.Models
{
    /// <summary>
    /// 打样原材料查询条件（分页与关键字）
    /// </summary>
    [Serializable]
    public class ProofItemQueryModel
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int? PageNumber { get; set; }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int? PageSize { get; set; }

        /// <summary>
        /// 物料编码或名称关键字
        /// </summary>
        public string KeyWord { get; set; }
    }
}
