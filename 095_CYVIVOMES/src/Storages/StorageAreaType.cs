/*
 * Marks a storage area as the input side (0) or the output side (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Storages
{
    /// <summary>
    /// 投入区/产出区的类型
    /// </summary>
    public enum StorageAreaType
    {
        [Label("投入")] Input = 0,
        [Label("产出")] Output = 1
    }
}
