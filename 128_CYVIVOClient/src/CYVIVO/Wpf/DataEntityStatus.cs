using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 数据实体在界面中的状态（扩展的只读属性，视图用它决定属性是否只读、是否显示）
    /// </summary>
    public static class DataEntityStatus
    {
        /// <summary>是否在编辑已保存的实体（不是新建的）：如编码在保存之后不能再改</summary>
        public static readonly Property<bool> IsEditStatusProperty = P<DataEntity>.RegisterExtensionReadOnly("IsEditStatus", typeof(DataEntityStatus), e => e.PersistenceStatus != PersistenceStatus.New);
    }
}
