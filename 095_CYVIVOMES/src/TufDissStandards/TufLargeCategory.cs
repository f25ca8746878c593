using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TufDissStandards
{
    /// <summary>
    /// 簇绒大类
    /// </summary>
    public enum TufLargeCategory
    {
    }
}
