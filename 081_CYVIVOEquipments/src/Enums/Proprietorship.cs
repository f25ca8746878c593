/*
 * Asset ownership source. Right, 自有, 租赁 and 客供 are aliases with values 5, 10 and 15, so they
 * compare equal to Own, Lease and ByCustomer.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.Enums
{
    /// <summary>
    /// 资产来源（产权）
    /// </summary>
    public enum Proprietorship
    {
        [Label("自有")]
        Own = 5,

        [Label("租赁")]
        Lease = 10,

        [Label("客供")]
        ByCustomer = 15,

        [Label("自有")]
        Right = Own,

        [Label("外部")]
        外部 = 20,

        [Label("未知")]
        未知 = 0,

        自有 = Own,
        租赁 = Lease,
        客供 = ByCustomer
    }
}
