using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// 下推参数
    /// </summary>
    [Serializable]
    public class PushParam
    {
        public PushParam()
        {
        }

        /// <param name="targetFormId">目标单据表单标识</param>
        /// <param name="ids">源单内码，多个以逗号隔开</param>
        /// <param name="numbers">源单单据编号</param>
        /// <param name="entryIds">源单单据体内码，多个以逗号隔开</param>
        public PushParam(string targetFormId, string ids = "", List<string> numbers = null, string entryIds = null)
        {
            this.TargetFormId = targetFormId;
            this.Ids = ids ?? "";
            this.Numbers = numbers ?? new List<string>();
            this.EntryIds = entryIds ?? "";
        }

        /// <summary>
        /// 内码（多个ID，以逗号隔开，二选一）
        /// </summary>
        public string Ids { get; set; } = "";

        /// <summary>
        /// 单据编号（二选一）
        /// </summary>
        public List<string> Numbers { get; set; } = new List<string>();

        /// <summary>
        /// 源单单据体内码（多个以逗号隔开）
        /// </summary>
        public string EntryIds { get; set; } = "";

        /// <summary>
        /// 转换规则ID
        /// </summary>
        public string RuleId { get; set; } = "";

        /// <summary>
        /// 目标单据类型
        /// </summary>
        public string TargetBillTypeId { get; set; } = "";

        /// <summary>
        /// 目标单据主业务组织ID
        /// </summary>
        public string TargetOrgId { get; set; } = "0";

        /// <summary>
        /// 目标单据表单标识
        /// </summary>
        public string TargetFormId { get; set; } = "";

        /// <summary>
        /// 是否启用默认转换规则
        /// </summary>
        public string IsEnableDefaultRule { get; set; } = "false";

        /// <summary>
        /// 保存失败时生成新的草稿单
        /// </summary>
        public string IsDraftWhenSaveFail { get; set; } = "";

        /// <summary>
        /// 自定义参数（源单分录内码 → 参数值）
        /// </summary>
        public Dictionary<string, string> CustomParams { get; set; } = new Dictionary<string, string>();
    }
}
