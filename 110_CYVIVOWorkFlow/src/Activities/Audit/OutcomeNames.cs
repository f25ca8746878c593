namespace CYVIVO.WorkFlow.Activities.Audit
{
    /// <summary>
    /// 审核节点的输出
    /// </summary>
    public class OutcomeNames
    {
        /// <summary>
        /// 同意
        /// </summary>
        public const string Agree = "同意";
        /// <summary>
        /// 驳回
        /// </summary>
        public const string Reject = "驳回";
        /// <summary>
        /// 转办
        /// </summary>
        public const string Trun = "转办";


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        protected OutcomeNames()
        { }
        #endregion
    }



}
