namespace CYVIVO.WorkFlow.Base.Common
{
    /// <summary>
    /// 某类单据实体的数据提供者：T 为单据实体类型，提供者按 T 的全名登记，工作流节点按单据类型取用。
    /// </summary>
    /// <typeparam name="T">单据实体类型</typeparam>
    public interface IActivityEntityProvider<T> : IActivityEntityProvider
    {
    }
}
