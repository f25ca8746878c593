namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 过程检验单对外接口
    /// </summary>
    public interface ISamplingInspBill
    {
        /// <summary>
        /// 工单工序满足条件时生成过程检验单并发送飞书消息；isInTrans 为 true 时不处理
        /// </summary>
        void SamplingSendFeiShu(double woId, double? processId, bool isInTrans = false);
    }
}
