namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 可扩展的对象：按名称读取附加的设置
    /// </summary>
    public interface Extendable
    {
        /// <summary>读取附加的设置，没有时返回给出的默认值</summary>
        T GetPropertyOrDefault<T>(string name, T defaultValue);
    }
}

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 实体元数据的附加设置可按 Extendable 读取
    /// </summary>
    public partial class EntityMeta : CYVIVO.ObjectModel.Extendable
    {
    }
}
