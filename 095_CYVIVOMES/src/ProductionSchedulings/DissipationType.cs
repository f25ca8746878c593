using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 放耗变量值类型
    /// </summary>
    public enum DissipationType
    {
    }
}
