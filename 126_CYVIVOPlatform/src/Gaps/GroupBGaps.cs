using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体提交的参数：提交的实体与提交动作；作为事件追踪段的对象交给监听者
    /// </summary>
    public class SubmitArgs
    {
        public SubmitArgs(Entity entity, SubmitAction action)
        {
            this.Entity = entity;
            this.Action = action;
        }

        /// <summary>
        /// 提交的实体
        /// </summary>
        public Entity Entity { get; }

        /// <summary>
        /// 提交动作
        /// </summary>
        public SubmitAction Action { get; }
    }
}

namespace CYVIVO.Diagnostics
{
    /// <summary>
    /// 缓存查找：实体类型、Id 与是否命中；作为事件追踪段的对象交给监听者
    /// </summary>
    public class CacheEvent
    {
        public CacheEvent(Type type, object id, bool isCached)
        {
            this.Type = type;
            this.Id = id;
            this.IsCached = isCached;
        }

        /// <summary>
        /// 实体类型
        /// </summary>
        public Type Type { get; }

        /// <summary>
        /// 实体 Id
        /// </summary>
        public object Id { get; }

        /// <summary>
        /// 是否在缓存中找到
        /// </summary>
        public bool IsCached { get; }
    }
}

namespace CYVIVO.Documents
{
    using System.Collections.Generic;
    using CYVIVO.Documents.DTOs;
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
        IEnumerable<IDataView> GetDataView();
    }

    /// <summary>
    /// 文档服务
    /// </summary>
    public interface IDocumentService
    {
        DocumentDto GetDocument(double docId);
    }

    /// <summary>
    /// 文档数据服务（对外提供文档数据的服务标记）
    /// </summary>
    public interface IDocumentSourceService
    {
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 数据持久化（ORM）操作失败的异常
    /// </summary>
    [Serializable]
    public class ORMException : Exception
    {
        public ORMException(string message) : base(message) { }

        public ORMException(string message, Exception innerException) : base(message, innerException) { }
    }
}
