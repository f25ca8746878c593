using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkWorkOrders.Enum
{
    /// <summary>
    /// 上纱方式
    /// </summary>
    public enum ShangTypeEnum
    {
    }
}
