using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.CodeDom.Compiler;

namespace CYVIVO.FeiShu.Trancefer.FeiShu
{
    /// <summary>
    /// 飞书字段值实体
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("飞书字段值")]
    public class FeishuTableFieldValue : DataEntity
    {
        #region 属性定义

        /// <summary>
        /// 所属记录属性
        /// </summary>
        [Label("所属记录")]
        public static readonly IRefIdProperty TableRecordIdProperty = P<FeishuTableFieldValue>.RegisterRefId(e => e.TableRecordId, ReferenceType.Parent);

        /// <summary>
        /// Gets or sets 所属记录
        /// </summary>
        /// <value>The 飞书多维表记录.</value>
        public double TableRecordId
        {
            // The id is stored as whatever the framework keeps and cast to double here, so the key
            // type must match the parent's id type or this cast throws.
            get { return (double)GetRefId(TableRecordIdProperty); }
            set { SetRefId(TableRecordIdProperty, value); }
        }

        /// <summary>
        /// This reference shares TableRecordIdProperty, so setting either the entity or the id
        /// changes the same parent link.
        /// </summary>
        public static readonly RefEntityProperty<FeishuTableRecord> TableRecordProperty = P<FeishuTableFieldValue>.RegisterRef(e => e.TableRecord, TableRecordIdProperty);
        /// <summary>
        /// Gets or sets 所属记录
        /// </summary>
        /// <value>The 飞书多维表记录.</value>
        public FeishuTableRecord TableRecord
        {
            // Reads the parent record through the framework, so view columns below depend on this
            // link being set.
            get { return GetRefEntity(TableRecordProperty); }
            set { SetRefEntity(TableRecordProperty, value); }
        }

        /// <summary>
        /// 字段名属性
        /// </summary>
        [Label("字段名")]
        public static readonly Property<string> FieldNameProperty = P<FeishuTableFieldValue>.Register(e => e.FieldName);

        /// <summary>
        /// Gets or sets 字段名
        /// </summary>
        /// <value>The 字段名.</value>
        public string FieldName
        {
            // FieldName identifies the value within its record, and nothing here enforces that
            // names are unique.
            get { return this.GetProperty(FieldNameProperty); }
            set { this.SetProperty(FieldNameProperty, value); }
        }

        /// <summary>
        /// 字段值属性
        /// </summary>
        [Label("字段值")]
        public static readonly Property<string> FieldValueProperty = P<FeishuTableFieldValue>.Register(e => e.FieldValue);

        /// <summary>
        /// Gets or sets 字段值
        /// </summary>
        /// <value>The 字段值.</value>
        public string FieldValue
        {
            // The value is kept as text whatever FieldType says, so callers must convert it using
            // FieldType.
            get { return this.GetProperty(FieldValueProperty); }
            set { this.SetProperty(FieldValueProperty, value); }
        }

        /// <summary>
        /// 字段类型属性
        /// </summary>
        [Label("字段类型")]
        public static readonly Property<string> FieldTypeProperty = P<FeishuTableFieldValue>.Register(e => e.FieldType);

        /// <summary>
        /// Gets or sets 字段类型
        /// </summary>
        /// <value>The 字段类型.</value>
        public string FieldType
        {
            // FieldType is a free string, and no set of allowed values is checked here.
            get { return this.GetProperty(FieldTypeProperty); }
            set { this.SetProperty(FieldTypeProperty, value); }
        }

        /// <summary>
        /// 显示顺序属性
        /// </summary>
        [Label("显示顺序")]
        public static readonly Property<int> DisplayOrderProperty = P<FeishuTableFieldValue>.Register(e => e.DisplayOrder);

        /// <summary>
        /// Gets or sets 显示顺序
        /// </summary>
        /// <value>The 显示顺序.</value>
        public int DisplayOrder
        {
            // DisplayOrder defaults to zero, so values that were never given an order sort
            // together at the front.
            get { return this.GetProperty(DisplayOrderProperty); }
            set { this.SetProperty(DisplayOrderProperty, value); }
        }

        /// <summary>
        /// 飞书记录ID虚拟列属性
        /// </summary>
        [Label("飞书记录ID")]
        public static readonly Property<string> RecordIdViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.RecordIdView, p => p.TableRecord.RecordId);

        /// <summary>
        /// Gets 飞书记录ID虚拟列
        /// </summary>
        /// <value>The 飞书记录ID虚拟列.</value>
        public string RecordIdView
        {
            // Read-only view column taken from the parent record's RecordId, with no setter
            // because the value belongs to the record.
            get { return this.GetProperty(RecordIdViewProperty); }
        }

        /// <summary>
        /// 视图ID虚拟列属性
        /// </summary>
        [Label("视图ID")]
        public static readonly Property<string> ViewIdViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.ViewIdView, p => p.TableRecord.TableConfig.ViewId);

        /// <summary>
        /// Gets 视图ID虚拟列
        /// </summary>
        /// <value>The 视图ID虚拟列.</value>
        public string ViewIdView
        {
            // This column walks two levels, value to record to config, so it needs both parent
            // links in place.
            get { return this.GetProperty(ViewIdViewProperty); }
        }

        /// <summary>
        /// 同步时间虚拟列属性
        /// </summary>
        [Label("同步时间")]
        public static readonly Property<DateTime> SyncTimeViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.SyncTimeView, p => p.TableRecord.SyncTime);

        /// <summary>
        /// Gets 同步时间虚拟列
        /// </summary>
        /// <value>The 同步时间虚拟列.</value>
        public DateTime SyncTimeView
        {
            // SyncTime is a non-nullable DateTime, so a missing parent value reads as the type's
            // default rather than null.
            get { return this.GetProperty(SyncTimeViewProperty); }
        }

        /// <summary>
        /// 创建人ID虚拟列属性
        /// </summary>
        [Label("创建人ID")]
        public static readonly Property<string> CreatedByIdViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.CreatedByIdView, p => p.TableRecord.CreatedById);

        /// <summary>
        /// Gets 创建人ID虚拟列
        /// </summary>
        /// <value>The 创建人ID虚拟列.</value>
        public string CreatedByIdView
        {
            // Creator columns are copied views of the record, and changing them means changing the
            // parent record.
            get { return this.GetProperty(CreatedByIdViewProperty); }
        }

        /// <summary>
        /// 创建人姓名虚拟列属性
        /// </summary>
        [Label("创建人姓名")]
        public static readonly Property<string> CreatedByNameViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.CreatedByNameView, p => p.TableRecord.CreatedByName);

        /// <summary>
        /// Gets 创建人姓名虚拟列
        /// </summary>
        /// <value>The 创建人姓名虚拟列.</value>
        public string CreatedByNameView
        {
            get { return this.GetProperty(CreatedByNameViewProperty); }
        }

        /// <summary>
        /// 创建人邮箱虚拟列属性
        /// </summary>
        [Label("创建人邮箱")]
        public static readonly Property<string> CreatedByEmailViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.CreatedByEmailView, p => p.TableRecord.CreatedByEmail);

        /// <summary>
        /// Gets 创建人邮箱虚拟列
        /// </summary>
        /// <value>The 创建人邮箱虚拟列.</value>
        public string CreatedByEmailView
        {
            get { return this.GetProperty(CreatedByEmailViewProperty); }
        }

        /// <summary>
        /// 创建时间虚拟列属性
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<Nullable<long>> CreatedTimeViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.CreatedTimeView, p => p.TableRecord.CreatedTime);

        /// <summary>
        /// Gets 创建时间虚拟列
        /// </summary>
        /// <value>The 创建时间虚拟列.</value>
        public Nullable<long> CreatedTimeView
        {
            // Stays nullable like the record's CreatedTime, so an absent time reads as null, not
            // zero.
            get { return this.GetProperty(CreatedTimeViewProperty); }
        }

        /// <summary>
        /// 修改人ID虚拟列属性
        /// </summary>
        [Label("修改人ID")]
        public static readonly Property<string> ModifiedByIdViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.ModifiedByIdView, p => p.TableRecord.ModifiedById);

        /// <summary>
        /// Gets 修改人ID虚拟列
        /// </summary>
        /// <value>The 修改人ID虚拟列.</value>
        public string ModifiedByIdView
        {
            get { return this.GetProperty(ModifiedByIdViewProperty); }
        }

        /// <summary>
        /// 修改人姓名虚拟列属性
        /// </summary>
        [Label("修改人姓名")]
        public static readonly Property<string> ModifiedByNameViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.ModifiedByNameView, p => p.TableRecord.ModifiedByName);

        /// <summary>
        /// Gets 修改人姓名虚拟列
        /// </summary>
        /// <value>The 修改人姓名虚拟列.</value>
        public string ModifiedByNameView
        {
            get { return this.GetProperty(ModifiedByNameViewProperty); }
        }

        /// <summary>
        /// 修改人邮箱虚拟列属性
        /// </summary>
        [Label("修改人邮箱")]
        public static readonly Property<string> ModifiedByEmailViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.ModifiedByEmailView, p => p.TableRecord.ModifiedByEmail);

        /// <summary>
        /// Gets 修改人邮箱虚拟列
        /// </summary>
        /// <value>The 修改人邮箱虚拟列.</value>
        public string ModifiedByEmailView
        {
            get { return this.GetProperty(ModifiedByEmailViewProperty); }
        }

        /// <summary>
        /// 修改时间虚拟列属性
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<Nullable<long>> ModifiedTimeViewProperty = P<FeishuTableFieldValue>.RegisterView(e => e.ModifiedTimeView, p => p.TableRecord.ModifiedTime);

        /// <summary>
        /// Gets 修改时间虚拟列
        /// </summary>
        /// <value>The 修改时间虚拟列.</value>
        public Nullable<long> ModifiedTimeView
        {
            // Nullable to match the record's ModifiedTime, and null means no modification time was
            // stored.
            get { return this.GetProperty(ModifiedTimeViewProperty); }
        }

        #endregion
    }

    /// <summary>
    /// FeishuTableFieldValue列表
    /// </summary>
    [Serializable]
    public class FeishuTableFieldValueList : EntityList<FeishuTableFieldValue>
    {

    }
}
