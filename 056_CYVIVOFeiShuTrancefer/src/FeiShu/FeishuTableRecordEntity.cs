using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.CodeDom.Compiler;

namespace CYVIVO.FeiShu.Trancefer.FeiShu
{
    /// <summary>
    /// 飞书多维表格记录实体
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("飞书多维表格记录")]
    public class FeishuTableRecord : DataEntity
    {
        #region 属性定义

        /// <summary>
        /// 所属配置属性
        /// </summary>
        [Label("所属配置")]
        public static readonly IRefIdProperty TableConfigIdProperty = P<FeishuTableRecord>.RegisterRefId(e => e.TableConfigId, ReferenceType.Parent);

        /// <summary>
        /// Gets or sets 所属配置
        /// </summary>
        /// <value>The 飞书多维表格配置.</value>
        public double TableConfigId
        {
            // The cast to double must match the id type used by FeishuTableConfig, or reading the
            // parent id fails.
            get { return (double)GetRefId(TableConfigIdProperty); }
            set { SetRefId(TableConfigIdProperty, value); }
        }

        /// <summary>
        /// Shares TableConfigIdProperty with the id, so the config entity and its id always refer
        /// to the same parent.
        /// </summary>
        public static readonly RefEntityProperty<FeishuTableConfig> TableConfigProperty = P<FeishuTableRecord>.RegisterRef(e => e.TableConfig, TableConfigIdProperty);
        /// <summary>
        /// Gets or sets 所属配置
        /// </summary>
        /// <value>The 飞书多维表格配置.</value>
        public FeishuTableConfig TableConfig
        {
            get { return GetRefEntity(TableConfigProperty); }
            set { SetRefEntity(TableConfigProperty, value); }
        }

        /// <summary>
        /// 飞书记录ID属性
        /// </summary>
        [Label("飞书记录ID")]
        public static readonly Property<string> RecordIdProperty = P<FeishuTableRecord>.Register(e => e.RecordId);

        /// <summary>
        /// Gets or sets 飞书记录ID
        /// </summary>
        /// <value>The 飞书记录ID.</value>
        public string RecordId
        {
            // RecordId is the remote row id kept as text, and nothing here checks that it is
            // unique within a config.
            get { return this.GetProperty(RecordIdProperty); }
            set { this.SetProperty(RecordIdProperty, value); }
        }

        /// <summary>
        /// 同步时间属性
        /// </summary>
        [Label("同步时间")]
        public static readonly Property<DateTime> SyncTimeProperty = P<FeishuTableRecord>.Register(e => e.SyncTime);

        /// <summary>
        /// Gets or sets 同步时间
        /// </summary>
        /// <value>The 同步时间.</value>
        public DateTime SyncTime
        {
            // A required DateTime, so a record saved without a sync time keeps the type's default
            // value.
            get { return this.GetProperty(SyncTimeProperty); }
            set { this.SetProperty(SyncTimeProperty, value); }
        }

        /// <summary>
        /// 创建人ID属性
        /// </summary>
        [Label("创建人ID")]
        public static readonly Property<string> CreatedByIdProperty = P<FeishuTableRecord>.Register(e => e.CreatedById);

        /// <summary>
        /// Gets or sets 创建人ID
        /// </summary>
        /// <value>The 创建人ID.</value>
        public string CreatedById
        {
            get { return this.GetProperty(CreatedByIdProperty); }
            set { this.SetProperty(CreatedByIdProperty, value); }
        }

        /// <summary>
        /// 创建人姓名属性
        /// </summary>
        [Label("创建人姓名")]
        public static readonly Property<string> CreatedByNameProperty = P<FeishuTableRecord>.Register(e => e.CreatedByName);

        /// <summary>
        /// Gets or sets 创建人姓名
        /// </summary>
        /// <value>The 创建人姓名.</value>
        public string CreatedByName
        {
            get { return this.GetProperty(CreatedByNameProperty); }
            set { this.SetProperty(CreatedByNameProperty, value); }
        }

        /// <summary>
        /// 创建人邮箱属性
        /// </summary>
        [Label("创建人邮箱")]
        public static readonly Property<string> CreatedByEmailProperty = P<FeishuTableRecord>.Register(e => e.CreatedByEmail);

        /// <summary>
        /// Gets or sets 创建人邮箱
        /// </summary>
        /// <value>The 创建人邮箱.</value>
        public string CreatedByEmail
        {
            get { return this.GetProperty(CreatedByEmailProperty); }
            set { this.SetProperty(CreatedByEmailProperty, value); }
        }

        /// <summary>
        /// 创建时间属性
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<Nullable<long>> CreatedTimeProperty = P<FeishuTableRecord>.Register(e => e.CreatedTime);

        /// <summary>
        /// Gets or sets 创建时间
        /// </summary>
        /// <value>The 创建时间.</value>
        public Nullable<long> CreatedTime
        {
            // CreatedTime is a nullable long rather than a DateTime, so any conversion is left to
            // callers.
            get { return this.GetProperty(CreatedTimeProperty); }
            set { this.SetProperty(CreatedTimeProperty, value); }
        }

        /// <summary>
        /// 修改人ID属性
        /// </summary>
        [Label("修改人ID")]
        public static readonly Property<string> ModifiedByIdProperty = P<FeishuTableRecord>.Register(e => e.ModifiedById);

        /// <summary>
        /// Gets or sets 修改人ID
        /// </summary>
        /// <value>The 修改人ID.</value>
        public string ModifiedById
        {
            get { return this.GetProperty(ModifiedByIdProperty); }
            set { this.SetProperty(ModifiedByIdProperty, value); }
        }

        /// <summary>
        /// 修改人姓名属性
        /// </summary>
        [Label("修改人姓名")]
        public static readonly Property<string> ModifiedByNameProperty = P<FeishuTableRecord>.Register(e => e.ModifiedByName);

        /// <summary>
        /// Gets or sets 修改人姓名
        /// </summary>
        /// <value>The 修改人姓名.</value>
        public string ModifiedByName
        {
            get { return this.GetProperty(ModifiedByNameProperty); }
            set { this.SetProperty(ModifiedByNameProperty, value); }
        }

        /// <summary>
        /// 修改人邮箱属性
        /// </summary>
        [Label("修改人邮箱")]
        public static readonly Property<string> ModifiedByEmailProperty = P<FeishuTableRecord>.Register(e => e.ModifiedByEmail);

        /// <summary>
        /// Gets or sets 修改人邮箱
        /// </summary>
        /// <value>The 修改人邮箱.</value>
        public string ModifiedByEmail
        {
            get { return this.GetProperty(ModifiedByEmailProperty); }
            set { this.SetProperty(ModifiedByEmailProperty, value); }
        }

        /// <summary>
        /// 修改时间属性
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<Nullable<long>> ModifiedTimeProperty = P<FeishuTableRecord>.Register(e => e.ModifiedTime);

        /// <summary>
        /// Gets or sets 修改时间
        /// </summary>
        /// <value>The 修改时间.</value>
        public Nullable<long> ModifiedTime
        {
            // Same numeric, nullable form as CreatedTime, and null means no modification time was
            // stored.
            get { return this.GetProperty(ModifiedTimeProperty); }
            set { this.SetProperty(ModifiedTimeProperty, value); }
        }

        /// <summary>
        /// 字段值属性
        /// </summary>
        public static readonly ListProperty<FeishuTableFieldValueList> FieldValuesProperty = P<FeishuTableRecord>.RegisterList(e => e.FieldValues);

        /// <summary>
        /// Gets 字段值
        /// </summary>
        /// <value>The 字段值.</value>
        public FeishuTableFieldValueList FieldValues
        {
            // The child values are loaded on first access, so reading this property may hit the
            // database.
            get { return GetLazyList(FieldValuesProperty); }
        }

        #endregion
    }

    /// <summary>
    /// FeishuTableRecord列表
    /// </summary>
    [Serializable]
    public class FeishuTableRecordList : EntityList<FeishuTableRecord>
    {

    }
}
