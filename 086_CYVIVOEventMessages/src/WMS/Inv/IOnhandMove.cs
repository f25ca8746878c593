using CYVIVO.Services;

namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// No fallback type is given here, unlike the other contracts.
    /// </summary>
    public interface IOnhandMove
    {
        /// <summary>
        /// 提交弯弧复检
        /// </summary>
        /// <param name="param"></param>
        void SubmitCurvedCheckAgain(CurvedCheckAgainParam param);

        /// <summary>
        /// 新建仓库间移动且仓库间状态为报检请求
        /// </summary>
        /// <param name="param"></param>
        void CreateOnhandAdjustStorerCode(OnhandAdjustStorerParam param);
    }
}
