using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.ErpUpdaLoad
{
    /// <summary>
    /// 出库单上传ERP的方式（取值与上传操作类型一致：0 保存、1 下推、2 审核、3 提交）
    /// </summary>
    public enum SystemCloudType
    {
        [Label("保存新单")]
        CYVIVO = 0,
        [Label("下推")]
        K3 = 1,
        [Label("审核")]
        K3Cloud = 2,
        [Label("提交")]
        K3CloudAPISubmit = 3,
    }
}
