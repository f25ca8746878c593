using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// 提交参数：按单据Id字符集或编码集合指定要提交的ERP单据
    /// </summary>
    public class SubmitParam
    {
        /// <summary>
        /// 组织Id
        /// </summary>
        public int CreateOrgId { get; set; }

        /// <summary>
        /// 编码集合
        /// </summary>
        public List<string> Numbers { get; set; } = new List<string>();

        /// <summary>
        /// 单据Id字符集（逗号分隔）
        /// </summary>
        public string Ids { get; set; } = "";

        /// <summary>
        /// 选择的岗位Id
        /// </summary>
        public int SelectedPostId { get; set; }
    }
}
