using CYVIVO.EventMessages.OQC.Data;

namespace CYVIVO.EventMessages.OQC
{
    /// <summary>
    /// 出货（OOB）检验单服务：仓储发货时按参数创建检验单
    /// </summary>
    public interface IOobInspBill
    {
        /// <summary>
        /// 按参数创建出货检验单
        /// </summary>
        void ParamCreateOobInspBill(CreateOobParam param);
    }
}
