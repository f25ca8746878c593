/*
 * Defines the field configuration child entity, a code and name pair that belongs to one SpcQueue
 * through a parent reference. Alongside it are a save rule that rejects a repeated code and name
 * within a queue, and a config class mapping the entity to SPC_QUEUE_FIELD. The queue id and the
 * SpcQueue reference are two views of one link, because the reference property is registered over
 * the id property.
 */
using System;
using System.ComponentModel;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.DataBases;
using CYVIVO.SPC.InspectionStations;

namespace CYVIVO.SPC.Queues
{
    /// <summary>
    /// 字段配置
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("字段配置")]
    [DisplayMember("FieldName")]
    public class ConfigQueueField : DataEntity
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        [Label("字段名称")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> FieldNameProperty = P<ConfigQueueField>.Register(e => e.FieldName);
        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName
        {
            get { return GetProperty(FieldNameProperty); }
            set { SetProperty(FieldNameProperty,value); }
        }

        /// <summary>
        /// 字段编码
        /// </summary>
        [Label("字段编码")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> FieldCodeProperty = P<ConfigQueueField>.Register(e => e.FieldCode);
        /// <summary>
        /// 字段编码
        /// </summary>
        public string FieldCode
        {
            get { return GetProperty(FieldCodeProperty); }
            set { SetProperty(FieldCodeProperty,value); }
        }

        /// <summary>
        /// 消息队列Id
        /// </summary>
        [Label("消息队列")]
        public static readonly IRefIdProperty SpcQueueIdProperty = P<ConfigQueueField>.RegisterRefId(e => e.SpcQueueId, ReferenceType.Parent);
        /// <summary>
        /// 消息队列Id
        /// </summary>
        public double SpcQueueId
        {
            // GetRefId is cast to double because ids in this model are doubles. The id is declared
            // with ReferenceType.Parent, which ties this child field to its owning queue.
            get { return (double)GetRefId(SpcQueueIdProperty); }
            set { SetRefId(SpcQueueIdProperty, value); }
        }

        /// <summary>
        /// 消息队列
        /// </summary>
        public static readonly RefEntityProperty<SpcQueue> SpcQueueProperty = P<ConfigQueueField>.RegisterRef(e => e.SpcQueue, SpcQueueIdProperty);
        /// <summary>
        /// 消息队列
        /// </summary>
        public SpcQueue SpcQueue
        {
            get { return GetRefEntity( SpcQueueProperty); }
            set { SetRefEntity(SpcQueueProperty, value); }
        }
    }

    /// <summary>
    /// 消息队列中字段配置的字段编码及字段名称不允许重复
    /// 验证规则
    /// </summary>
    [DisplayName("字段配置保存验证规则")]
    [Description("消息队列中字段配置的字段编码及字段名称不允许重复")]
    public class ConfigQueueFieldNotDuplicateRules : NotDuplicateRule<ConfigQueueField>
    {
        public ConfigQueueFieldNotDuplicateRules()
        {
            // The rule is given the code, the name and the queue id together. The queue id is in
            // the set so that, as the rule's description says, repeats are judged within one
            // queue.
            Properties.Add(ConfigQueueField.FieldCodeProperty);
            Properties.Add(ConfigQueueField.FieldNameProperty);
            Properties.Add(ConfigQueueField.SpcQueueIdProperty);
            // The message is the same for every failing entity and is passed through L10N for
            // localization.
            this.MessageBuilder = e => "字段编码及字段名称不允许重复".L10N();
        }
    }

    internal class ConfigQueueFieldConfig : EntityConfig<ConfigQueueField>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_QUEUE_FIELD").MapAllProperties();
            // The column length is set to 160, twice the 80-character validation limit on the
            // field name; the field code column below gets the same size.
            Meta.Property(ConfigQueueField.FieldNameProperty).ColumnMeta.HasLength(160);
            Meta.Property(ConfigQueueField.FieldCodeProperty).ColumnMeta.HasLength(160);
            Meta.EnablePhantoms();
        }
    }
}
