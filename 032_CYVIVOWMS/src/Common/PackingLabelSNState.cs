using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 包装标签序列号状态（与 SNState 取值一致）
    /// </summary>
    public enum PackingLabelSNState
    {
        [Label("已入库")]
        HasInStorage = (int)SNState.InStorage,
    }
}
