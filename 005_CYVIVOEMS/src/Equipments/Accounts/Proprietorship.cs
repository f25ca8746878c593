/*
 * Proprietorship values, stored as 5, 10 and 15, each labelled for display.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// 产权
    /// </summary>
    public enum Proprietorship
    {
        [Label("自有")]
        Own = 5,

        [Label("租赁")]
        Lease =10,

        [Label("客供")]
        ByCustomer = 15
    }
}
