/*
 * Defines the paper batch record root entity and how it maps to the MES_BATCH_RECORD table. Each
 * record has a required page number and optional links to a work order and a storage location.
 * Each link is held as a nullable numeric id plus a reference property that resolves the entity
 * from that id. A record also carries box and in-store dates and users, a RecordStatus value, a
 * remark, and a lazily obtained list of BatchRecordOperationHistory children. BatchRecordConfig
 * maps every registered property and then overrides some column lengths.
 */
using CYVIVO.BatchRecord.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.BatchRecord.BatchRecords
{
    /// <summary>
    /// 纸质批记录表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("纸质批记录表")]
    [EntityWithConfig(typeof(LabelTemplateConfig))]
    public class BatchRecord : DataEntity
    {
        #region PageNo

        /// <summary>
        /// Required and capped at 255 characters by attribute, while BatchRecordConfig separately
        /// gives the database column a length of 510.
        /// </summary>
        [Label("纸质批记录号"), Required, MaxLength(255)]
        public static readonly Property<string> PageNoProperty = P<BatchRecord>.Register(e => e.PageNo);

        public string PageNo
        {
            get { return GetProperty(PageNoProperty); }
            set { SetProperty(PageNoProperty, value); }
        }

        #endregion

        #region WorkOrderId

        /// <summary>
        /// Registered as a Normal reference, unlike the Parent reference that operation history
        /// rows use for their owner; a null id means no work order is linked.
        /// </summary>
        [Label("生产订单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<BatchRecord>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);

        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        #endregion

        #region WorkOrderProperty

        /// <summary>
        /// Registered against WorkOrderIdProperty, so the WorkOrder entity is keyed by the id held
        /// in WorkOrderId rather than stored on its own.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<BatchRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        #endregion

        #region BoxNo

        [Label("文件盒号"), MaxLength(255)]
        public static readonly Property<string> BoxNoProperty = P<BatchRecord>.Register(e => e.BoxNo);

        public string BoxNo
        {
            get { return GetProperty(BoxNoProperty); }
            set { SetProperty(BoxNoProperty, value); }
        }

        #endregion

        #region InBoxDate

        /// <summary>
        /// Both boxing fields are nullable or free text, so a record can exist before it is boxed;
        /// InStoreDate and InStoreUser below follow the same pattern for putting it in store.
        /// </summary>
        [Label("装盒时间")]
        public static readonly Property<DateTime?> InBoxDateProperty = P<BatchRecord>.Register(e => e.InBoxDate);

        public DateTime? InBoxDate
        {
            get { return GetProperty(InBoxDateProperty); }
            set { SetProperty(InBoxDateProperty, value); }
        }

        #endregion

        #region InBoxUser

        [Label("装盒人")]
        public static readonly Property<string> InBoxUserProperty = P<BatchRecord>.Register(e => e.InBoxUser);

        public string InBoxUser
        {
            get { return GetProperty(InBoxUserProperty); }
            set { SetProperty(InBoxUserProperty, value); }
        }

        #endregion

        #region LocationId

        [Label("入库库位")]
        public static readonly IRefIdProperty LocationIdProperty = P<BatchRecord>.RegisterRefId<double>(e => e.LocationId, ReferenceType.Normal);

        public double? LocationId
        {
            get { return GetRefNullableId(LocationIdProperty); }
            set { SetRefNullableId(LocationIdProperty, value); }
        }

        #endregion

        #region LocationProperty

        /// <summary>
        /// Resolves the BatchRecordLocation whose id is held in LocationIdProperty, in the same way
        /// as the work order pair above.
        /// </summary>
        public static readonly RefEntityProperty<BatchRecordLocation> LocationProperty = P<BatchRecord>.RegisterRef(e => e.Location, LocationIdProperty);

        public BatchRecordLocation Location
        {
            get { return GetRefEntity(LocationProperty); }
            set { SetRefEntity(LocationProperty, value); }
        }

        #endregion

        #region InStoreDate

        [Label("入库时间")]
        public static readonly Property<DateTime?> InStoreDateProperty = P<BatchRecord>.Register(e => e.InStoreDate);

        public DateTime? InStoreDate
        {
            get { return GetProperty(InStoreDateProperty); }
            set { SetProperty(InStoreDateProperty, value); }
        }

        #endregion

        #region InStoreUser

        [Label("入库人")]
        public static readonly Property<string> InStoreUserProperty = P<BatchRecord>.Register(e => e.InStoreUser);

        public string InStoreUser
        {
            get { return GetProperty(InStoreUserProperty); }
            set { SetProperty(InStoreUserProperty, value); }
        }

        #endregion

        #region Status

        /// <summary>
        /// The CLR property reads and writes through this descriptor; a record whose status was
        /// never assigned holds the enum's default of 0, not InStoreing.
        /// </summary>
        [Label("状态")]
        public static readonly Property<RecordStatus> StatusProperty = P<BatchRecord>.Register(e => e.Status);

        public RecordStatus Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }
        #endregion

        #region Remark

        [Label("备注"), MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<BatchRecord>.Register(e => e.Remark);

        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        #endregion

        #region BatchRecordOperationHistoryList

        /// <summary>
        /// Only a getter is exposed and the list comes from GetLazyList; its rows link back to this
        /// record through BatchRecordOperationHistory.BatchRecordId, which is registered as a
        /// Parent reference.
        /// </summary>
        public static readonly ListProperty<EntityList<BatchRecordOperationHistory>> BatchRecordOperationHistoryListProperty = P<BatchRecord>.RegisterList(e => e.BatchRecordOperationHistoryList);

        public EntityList<BatchRecordOperationHistory> BatchRecordOperationHistoryList
        {
            get { return GetLazyList(BatchRecordOperationHistoryListProperty); }
        }

        #endregion
    }

    internal class BatchRecordConfig : EntityConfig<BatchRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property onto MES_BATCH_RECORD first, so the
            // calls below only adjust column metadata for properties that are already mapped.
            Meta.MapTable("MES_BATCH_RECORD").MapAllProperties();

            Meta.Property(BatchRecord.PageNoProperty).ColumnMeta.HasLength(510);
            Meta.Property(BatchRecord.BoxNoProperty).ColumnMeta.HasLength(510);

            Meta.Property(BatchRecord.LocationProperty).ColumnMeta.HasLength(100);
            // The Remark column gets 4000 against the property's 2000-character MaxLength, the
            // same doubling used for PageNo and BoxNo (255 to 510) above.
            Meta.Property(BatchRecord.RemarkProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Values are numbered 1 to 4 with no member for 0, so the default value of a RecordStatus
    /// field matches none of the labels.
    /// </summary>
    public enum RecordStatus
    {
        [Label("待入库")]
        InStoreing = 1,

        [Label("入库")]
        InStored = 2,

        [Label("出库")]
        OutStored = 3,

        [Label("销毁")]
        Distory = 4
    }
}
