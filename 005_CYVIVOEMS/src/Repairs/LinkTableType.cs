/*
 * Kind of linked external document: an OA document (1) or an ERP document (2); zero names no
 * member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs
{
    /// <summary>
    /// 登录表类型
    /// </summary>
    public enum LinkTableType
    {
        [Label("OA单据")]
        OA = 1,

        [Label("ERP单据")]
        ERP = 2
    }
}
