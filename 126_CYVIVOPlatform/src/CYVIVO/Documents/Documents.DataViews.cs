/*
 * Declares document-type and layout-storage enums, whose values carry display labels and explicit
 * numbers starting at 0. It also declares an interface describing a data source by name,
 * description, connection string, schema and provider, and a service that lists those sources. The
 * last type is an empty marker interface for services that provide document data.
 */
namespace CYVIVO.Documents
{
    using System.Collections.Generic;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 文档类型
    /// </summary>
    public enum DocumentType
    {
        [Label("普通")]
        Normal = 0,

        [Label("报表")]
        Report = 1,
    }

    /// <summary>
    /// 布局存储模式
    /// </summary>
    public enum LayoutStoreModes
    {
        /// <summary>
        /// 布局内容存数据库
        /// </summary>
        [Label("数据库")]
        DataBase = 0,

        /// <summary>
        /// 布局内容序列化保存
        /// </summary>
        [Label("序列化")]
        Serialized = 1,
    }

    /// <summary>
    /// 数据源
    /// </summary>
    public interface IDataView
    {
        string Name { get; set; }

        string Description { get; set; }

        string ConnectionString { get; set; }

        string DbSchema { get; set; }

        string Provider { get; set; }
    }

    /// <summary>
    /// 数据源服务
    /// </summary>
    public interface IDataViewService
    {
        /// <summary>
        /// Takes no filter and returns the whole set of data sources.
        /// </summary>
        IEnumerable<IDataView> GetDataView();
    }


    /// <summary>
    /// 文档数据服务（对外提供文档数据的服务标记）
    /// </summary>
    public interface IDocumentSourceService
    {
    }
}
