namespace CYVIVO.ERPInterface.Common
{
    using CYVIVO.Domain;

    /// <summary>
    /// 中间表数据仓储
    /// </summary>
    [DataProvider(typeof(InterfaceEntityDataProvider))]
    public class InterfaceEntityRepository<T> : EntityRepository<T> where T : Entity
    { }
}
