using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SpecialContracts
{
    /// <summary>
    /// 特殊要求工序
    /// </summary>
    public enum RequierProcessEnum
    {
    }
}
