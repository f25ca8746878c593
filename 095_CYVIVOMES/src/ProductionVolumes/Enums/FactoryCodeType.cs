using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionVolumes.Enums
{
    /// <summary>
    /// 工厂代码
    /// </summary>
    public enum FactoryCodeType
    {
    }
}
