/*
 * Enums for a packing label's type and for the kind of storage location a label sits in.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 包装标签类型
    /// </summary>
    public enum PackingLabelType
    {
        [Label("普通")]
        Normal = 0,
    }

    /// <summary>
    /// 标签所在库位的类型
    /// </summary>
    public enum StorageLocationType
    {
        [Label("普通库位")]
        Normal = 0,
        [Label("拣货库位")]
        Pick = 1,
    }
}
