namespace CYVIVO.Core.Common.Dao
{
    /// <summary>
    /// 跨多种实体的数据访问类的基类：派生类以 Query&lt;T&gt;()、DB 查询、更新多种实体
    /// </summary>
    public abstract class CompositeDao : CYVIVO.DomainController
    {
    }
}
