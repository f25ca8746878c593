using CYVIVO.EventMessages.WMS.IqcPick.Model;

namespace CYVIVO.EventMessages.WMS.IqcPick
{
    /// <summary>
    /// 来料挑选结果回写仓储的服务
    /// </summary>
    public interface IIqcPickService
    {
        /// <summary>
        /// 按挑选结果回写报检单的合格、不合格数量及不合格序列号
        /// </summary>
        void DoPick(DoPickEvent doPickEvent);
    }
}
