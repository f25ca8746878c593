using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库类型（仓库、库区、库位共用）。
    /// 同一种库在各模块里有不同的叫法，别名与正名取同一个值；立体库等自动化库位另由库位的 IsAutomatedStorage 标出。
    /// </summary>
    public enum LibraryType
    {
        /// <summary>
        /// 实体库
        /// </summary>
        [Label("实体库")]
        Physics = 0,
        Entity = 0, Physical = 0, PhysicalPosition = 0, Normal = 0, normal = 0, Store = 0, StandardLibrary = 0, CommonLibrary = 0,
        Cargo = 0, AutoLib = 0, AutoLibrary = 0, ZKQ = 0, SelfBuilt = 0, 物理库位 = 0, 良品库 = 0, 立库 = 0, 储位库 = 0,

        /// <summary>
        /// 虚拟库
        /// </summary>
        [Label("虚拟库")]
        Virtual = 1,
        VIRTUAL = 1, VirtualBin = 1, VirtualLibrary = 1, 虚仓 = 1,

        /// <summary>
        /// 暂存库（待入库）
        /// </summary>
        [Label("暂存库")]
        TempLibrary = 2,
        WaitIn = 2,

        /// <summary>
        /// 待检库
        /// </summary>
        [Label("待检库")]
        Quarantine = 3,
        QATemporary = 3, DetectionLibrary = 3, CK = 3,

        /// <summary>
        /// 线边库
        /// </summary>
        [Label("线边库")]
        Line = 4,
        LinesideStock = 4, Silk = 4, SoftwareWH = 4,

        /// <summary>
        /// 垛位
        /// </summary>
        [Label("垛位")]
        Pile = 5,
    }
}
