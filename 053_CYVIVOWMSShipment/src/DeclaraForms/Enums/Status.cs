/*
 * Lists the pre-calculation sheet's three states; Create is zero, so it is the default.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.DeclaraForms.Enums
{
    /// <summary>
    /// 报关预计算单状态
    /// </summary>
    public enum Status
    {
        [Label("创建")]
        Create = 0,


        [Label("审核")]
        Audit,


        [Label("归档")]
        Archive
    }
}
