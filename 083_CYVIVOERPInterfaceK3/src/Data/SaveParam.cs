using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.K3.Data
{
    /// <summary>
    /// Save request wrapper. Model is the entity sent, and the option properties are strings rather
    /// than booleans.
    /// </summary>
    [Serializable]
    public  class SaveParam<T>
    {
        /// <summary>
        /// 单据创建人&nbsp;&nbsp;&nbsp;&nbsp;Create 传(制单人编码)，Modify 传（修改人编码）
        /// </summary>
        public string Creator { get; set; }
        /// <summary>
        ///需要更新的字段，为空是为全字段更新&nbsp;&nbsp;&nbsp;&nbsp;FMATERRIALID1.FErpCode,FMATERRIALID2.FErpCode&nbsp;&nbsp;&nbsp;更新物料源编码
        /// </summary>
        public List<string> NeedUpDateFields { get; set; }
        /// <summary>
        /// 是否删除明细中事务类型为"新增"的行&nbsp;&nbsp;&nbsp;&nbsp;false - 不删除&nbsp;&nbsp;&nbsp;&nbsp;true - 删除
        /// </summary>
        public string IsDeleteEntry { get; set; }
        /// <summary>
        /// 控制返回的字段，为空是返回所有字段
        /// </summary>
        public string NeedReturnFields { get; set; }
        /// <summary>
        /// 是否验证所有的基础资料有效性&nbsp;&nbsp;&nbsp;&nbsp;true - 验证。基础资料字段没有传基础资料内码或编码，会报错
        /// </summary>
        public string IsVerifyBaseDataField { get; set; }
        /// <summary>
        /// 是否批量填充明细空白行（从官方的MOLB2.65那个版本开始可用）
        /// </summary>
        public string IsEntryBatchFill { get; set; }
        /// <summary>
        /// 交互标志&nbsp;&nbsp;&nbsp;&nbsp;多个交互标志，需要使用分号相隔;&nbsp;&nbsp;&nbsp;&nbsp;例如：xxxx;xxxxx;xxxxxx
        /// </summary>
        public string InterationFlags { get; set; }
        /// <summary>
        /// 是否忽略交互提示&nbsp;&nbsp;&nbsp;&nbsp;false - 不忽略交互提示，遇到交互信息直接中断执行&nbsp;&nbsp;&nbsp;&nbsp;true - 忽略交互提示，遇到交互信息弹出的交互对话框中的所有选项都默认为“是
        /// </summary>
        public string IgnoreInterationFlag { get; set; }
        /// <summary>
        /// 是否整批数据提交并审核如果“整批数据提交”选项的值为true，则无论IsAutoSubmitAndAudit为何值，该选项都视为false。
        /// </summary>
        public string IsAutoSubmitAndAudit { get; set; }
        /// <summary>
        /// 放当前请求的实体
        /// </summary>
        public T Model { get; set; }
    }
}
