using System;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data
{
    /// <summary>
    /// ERP保存参数：Model 为单据数据，其余为保存选项（选项按ERP接口以字符串 "true"/"false" 传送，为空时取ERP默认）。
    /// </summary>
    [Serializable]
    public class UpLoadParam<T>
    {
        public UpLoadParam()
        {
        }

        public UpLoadParam(T model)
        {
            this.Model = model;
        }

        /// <summary>
        /// 是否删除已存在的分录（保存时请求中没有的分录被删除）
        /// </summary>
        public string IsDeleteEntry { get; set; }

        /// <summary>
        /// 是否批量填充分录
        /// </summary>
        public string IsEntryBatchFill { get; set; }

        /// <summary>
        /// 保存后是否自动提交并审核
        /// </summary>
        public string IsAutoSubmitAndAudit { get; set; }

        /// <summary>
        /// 是否以用户身份初始化单据模型
        /// </summary>
        public bool IsUserModelInit { get; set; }

        /// <summary>
        /// 单据数据
        /// </summary>
        public T Model { get; set; }
    }
}
