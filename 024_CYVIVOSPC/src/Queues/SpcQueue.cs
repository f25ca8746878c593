/*
 * Defines the message queue root entity, with a unique name and topic and a lazily loaded list of
 * ConfigQueueField children, plus its table mapping. It also includes a domain controller that
 * reads queues and their fields. GetColumns turns a queue's field list into SpcColumn
 * descriptions, so calling it triggers loading of that list.
 */
using System;
using System.Linq;
using CYVIVO.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.Common;
using CYVIVO.SPC.DataBases;
using System.Data;
using Newtonsoft.Json;

namespace CYVIVO.SPC.Queues
{
    /// <summary>
    /// 消息队列
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("消息队列")]
    [DisplayMember("Name")]
    public class SpcQueue : DataEntity
    {
        /// <summary>
        /// 主题名称
        /// </summary>
        [Label("主题名称")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> NameProperty = P<SpcQueue>.Register(e => e.Name);
        /// <summary>
        /// 主题名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 主题编码
        /// </summary>
        [Label("主题编码")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> TopicProperty = P<SpcQueue>.Register(e => e.Topic);
        /// <summary>
        /// 主题编码
        /// </summary>
        public string Topic
        {
            get { return GetProperty(TopicProperty); }
            set { SetProperty(TopicProperty, value); }
        }

        /// <summary>
        /// 字段配置列表
        /// </summary>
        public static readonly ListProperty<EntityList<ConfigQueueField>> FieldListProperty = P<SpcQueue>.RegisterList(e => e.FieldList);
        /// <summary>
        /// 字段配置列表
        /// </summary>
        public EntityList<ConfigQueueField> FieldList
        {
            get { return GetLazyList( FieldListProperty); }
        }
    }

    internal class SpcQueueConfig : EntityConfig<SpcQueue>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_QUEUE").MapAllProperties();
            Meta.Property(SpcQueue.NameProperty).ColumnMeta.HasLength(160);
            Meta.Property(SpcQueue.TopicProperty).ColumnMeta.HasLength(160);
            Meta.EnablePhantoms();
        }
    }

    public class SpcQueuesController : DomainController
    {
        public virtual SpcQueue GetSpcQueueById(double queueId)
    {
        // Returns null when no queue has this id.
        return this.Query<SpcQueue>()
            .Where(p => p.Id == queueId)
            .FirstOrDefault();
    }
        public virtual EntityList<SpcColumn> GetColumns(SpcQueue queue)
    {
        // A new empty list is returned when queue is null, so callers never receive null from this
        // method.
        EntityList<SpcColumn> columns = new EntityList<SpcColumn>();
        if (queue != null)
        {
            var fields = queue.FieldList;
            foreach (var field in fields)
            {
                // Each field becomes one column named by its FieldName, and every column is typed
                // as string regardless of the field. For example, a queue with fields Temp and
                // Width gives two columns, both with DataType "System.String".
                columns.Add(new SpcColumn() { Name = field.FieldName, DataType = typeof(string).FullName });
            }
        }
        return columns;
    }
        public virtual EntityList<ConfigQueueField> GetConfigQueueFieldByQueueId(double queueId)
    {
        // Filters on the parent id directly, so it queries the stored fields instead of going
        // through a loaded queue's FieldList.
        return this.Query<ConfigQueueField>()
            .Where(p => p.SpcQueueId == queueId)
            .ToList();
    }
    }
}
