using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// 操作参数：按单据Id字符集或编码集合指定要执行操作（如状态变更）的ERP单据
    /// </summary>
    public class OperationParam
    {
        /// <summary>
        /// 编码集合
        /// </summary>
        public List<string> Numbers { get; set; } = new List<string>();

        /// <summary>
        /// 单据Id字符集（逗号分隔）
        /// </summary>
        public string Ids { get; set; } = "";
    }
}
