using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;

namespace CYVIVO.WMS.Receipt.Receipt.Service.UploadErp.MaterialReturn
{
    /// <summary>
    /// 生产退料
    /// </summary>
    class MaterialReturnOrder  : AsnUploadOrder{
    }
}
