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
        Right = Own
    }
}
