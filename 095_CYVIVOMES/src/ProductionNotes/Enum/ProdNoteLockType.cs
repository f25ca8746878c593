using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Enum
{
    /// <summary>
    /// 卷号段锁定类型
    /// </summary>
    public enum ProdNoteLockType
    {
        /// <summary>
        /// 草坪（计划签单）锁定
        /// </summary>
        [Label("草坪")]
        Lawn = 0,
    }
}
