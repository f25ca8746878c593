/*
 * Describes where a control chart's data comes from and maps that description to the
 * `SPC_DATASOURCE` table. `Source` chooses between database and message queue. The database side
 * uses `Database` with `DataTable` for samples, plus a separate `StandardDatabase` with
 * `StandardTable` for standard values. The queue side uses the `QueueTopic` reference to an
 * `SpcQueue`. None of these reference or table fields is marked `[Required]`, so the entity saves
 * any combination of them whatever `Source` says. `Code` and `Name` carry the only validation
 * rules, and `Name` is the display member.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.DataBases;
using CYVIVO.SPC.DataSources;
using CYVIVO.SPC.Queues;

namespace CYVIVO.SPC.AnalyzerManagement
{
    /// <summary>
    /// 数据源配置：控制图从数据库的表（视图）或消息队列主题取数。
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("数据源配置")]
    [DisplayMember("Name")]
    public class DataSourceConfig : DataEntity
    {
        /// <summary>
        /// `[NotDuplicate]` makes `Code` the value that must differ between data source
        /// configurations. `[Required]` and `[MaxLength(80)]` mean an empty code or one longer than
        /// 80 characters fails validation.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<DataSourceConfig>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// `Name` is required and limited to 80 characters but is not checked for duplicates, so
        /// two configurations may share a name as long as their codes differ.
        /// </summary>
        [Label("名称")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> NameProperty = P<DataSourceConfig>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 数据源来源：数据库或消息队列
        /// </summary>
        [Label("数据源来源")]
        public static readonly Property<DataSource> SourceProperty = P<DataSourceConfig>.Register(e => e.Source);
        public DataSource Source
        {
            get { return GetProperty(SourceProperty); }
            set { SetProperty(SourceProperty, value); }
        }

        /// <summary>
        /// The id is nullable and carries no `[Required]`, so a configuration can be saved without
        /// a database. `DatabaseProperty` below is registered against this id, so both accessors
        /// work on the same reference.
        /// </summary>
        [Label("数据库")]
        public static readonly IRefIdProperty DatabaseIdProperty = P<DataSourceConfig>.RegisterRefId(e => e.DatabaseId, ReferenceType.Normal);
        public double? DatabaseId
        {
            get { return (double?)GetRefNullableId(DatabaseIdProperty); }
            set { SetRefNullableId(DatabaseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Database> DatabaseProperty = P<DataSourceConfig>.RegisterRef(e => e.Database, DatabaseIdProperty);
        public Database Database
        {
            get { return GetRefEntity(DatabaseProperty); }
            set { SetRefEntity(DatabaseProperty, value); }
        }

        /// <summary>
        /// 数据表（视图）
        /// </summary>
        [Label("数据表")]
        public static readonly Property<string> DataTableProperty = P<DataSourceConfig>.Register(e => e.DataTable);
        public string DataTable
        {
            get { return GetProperty(DataTableProperty); }
            set { SetProperty(DataTableProperty, value); }
        }

        /// <summary>
        /// 标准值所在数据库
        /// </summary>
        [Label("标准值数据库")]
        public static readonly IRefIdProperty StandardDatabaseIdProperty = P<DataSourceConfig>.RegisterRefId(e => e.StandardDatabaseId, ReferenceType.Normal);
        public double? StandardDatabaseId
        {
            get { return (double?)GetRefNullableId(StandardDatabaseIdProperty); }
            set { SetRefNullableId(StandardDatabaseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Database> StandardDatabaseProperty = P<DataSourceConfig>.RegisterRef(e => e.StandardDatabase, StandardDatabaseIdProperty);
        public Database StandardDatabase
        {
            get { return GetRefEntity(StandardDatabaseProperty); }
            set { SetRefEntity(StandardDatabaseProperty, value); }
        }

        /// <summary>
        /// 标准值表（视图）
        /// </summary>
        [Label("标准值表")]
        public static readonly Property<string> StandardTableProperty = P<DataSourceConfig>.Register(e => e.StandardTable);
        public string StandardTable
        {
            get { return GetProperty(StandardTableProperty); }
            set { SetProperty(StandardTableProperty, value); }
        }

        /// <summary>
        /// 消息队列主题
        /// </summary>
        [Label("消息队列主题")]
        public static readonly IRefIdProperty QueueTopicIdProperty = P<DataSourceConfig>.RegisterRefId(e => e.QueueTopicId, ReferenceType.Normal);
        public double? QueueTopicId
        {
            get { return (double?)GetRefNullableId(QueueTopicIdProperty); }
            set { SetRefNullableId(QueueTopicIdProperty, value); }
        }
        public static readonly RefEntityProperty<SpcQueue> QueueTopicProperty = P<DataSourceConfig>.RegisterRef(e => e.QueueTopic, QueueTopicIdProperty);
        public SpcQueue QueueTopic
        {
            get { return GetRefEntity(QueueTopicProperty); }
            set { SetRefEntity(QueueTopicProperty, value); }
        }
    }

    internal class DataSourceConfigConfig : EntityConfig<DataSourceConfig>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_DATASOURCE").MapAllProperties();
            // The stored columns for `Code` and `Name` are declared 160 long, twice the
            // 80-character `MaxLength` checked on each property.
            Meta.Property(DataSourceConfig.CodeProperty).ColumnMeta.HasLength(160);
            Meta.Property(DataSourceConfig.NameProperty).ColumnMeta.HasLength(160);
            Meta.EnablePhantoms();
        }
    }
}
