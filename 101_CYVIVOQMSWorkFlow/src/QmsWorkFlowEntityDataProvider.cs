/*
 * Routes the entity repositories for this module's entities to a relational data provider. The
 * generic repository is tied to the non-generic provider class through the DataProvider attribute.
 * That provider overrides ConnectionStringSettingName to return the setting name held in
 * ConnectionStringName.
 */
namespace CYVIVO.QMS.WorkFlow;

using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.ObjectModel;

/// <summary>
/// QmsMesEntity数据提供者
/// </summary>
[DataProvider(typeof(QmsWorkFlowEntityDataProvider))]
public class QmsWorkFlowEntityDataProvider<T>:EntityRepository<T> where T:Entity
{

}

/// <summary>
/// QmsMesEntity数据提供者
/// </summary>
public class QmsWorkFlowEntityDataProvider : RdbDataProvider
{
    /// <summary>
    /// 连接字符串设置名称
    /// </summary>
    public static readonly string ConnectionStringName = "master";

    /// <summary>
    /// 连接字符串设置名称
    /// </summary>
    protected override string ConnectionStringSettingName
    {
        get
        {
            return ConnectionStringName;
        }
    }

}
