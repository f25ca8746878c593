using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using CYVIVO.ERPInterface.K3.Data;
using CYVIVO.ERPInterface.Common.Controller;

namespace CYVIVO.ERPInterface.K3.Controller
{
    /// <summary>
    /// Erp 数据上传
    /// </summary>
    public class ErpUploadController : UploadBaseController
    {
    }
    /// <summary>
    /// Push (down-conversion) request body. Ids and Numbers are alternative ways to pick source
    /// bills. Boolean-like options are sent as strings such as "false", not as JSON booleans.
    /// </summary>
    [System.Serializable]
    public class PushParam
    {
        /// <summary>
        /// 内码（多个ID，以逗号隔开，二选一）
        /// </summary>
        public string Ids { get; set; } = "";

        /// <summary>
        /// 单据编号（多个单据编号，以逗号隔开，二选一）
        /// </summary>
        public List<string> Numbers { get; set; } = new List<string>();

        /// <summary>
        /// 源单单据体内码（多个单据体内码，以逗号隔开）
        /// </summary>
        public string EntryIds { get; set; } = "";

        /// <summary>
        /// 转换规则ID
        /// </summary>
        public string RuleId { get; set; } = "";
        /// <summary>
        /// 目标单据类型（在生成目标单据时指定单据类型，一般与单据转换规则中指定的类型一致）
        /// </summary>
        public string TargetBillTypeId { get; set; } = "";
        /// <summary>
        /// 目标单据主业务组织ID（可空，如果单据体存在业务流程为请购到采购的单据，则根据账套设置的生成方式进行下推）
        /// </summary>
        public string TargetOrgId { get; set; } = "0";
        /// <summary>
        /// 目标单据表单标识（生成目标单据时指定的单据格式，一般不填）
        /// </summary>
        public string TargetFormId { get; set; } = "";
        /// <summary>
        /// 是否启用默认转换规则	true - 启用
        /// </summary>
        public string IsEnableDefaultRule { get; set; } = "false";
        /// <summary>
        /// 保存失败时生成新的草稿单true-保存失败时生成新的草稿单
        /// </summary>
        public string IsDraftWhenSaveFail { get; set; } = "";
        /// <summary>
        /// 用户自定义参数，每个开发者自定义的参数名，只能在插件代码中通过CustomParameters["参数名"]获取到参数值
        /// </summary>
        public CustomParams CustomParams { get; set; } = new CustomParams();

    }
    /// <summary>
    /// Empty on purpose so that CustomParams serializes as an empty JSON object. Properties added
    /// here become custom parameters readable by server-side plugins.
    /// </summary>
    public class CustomParams
    {

    }
}
