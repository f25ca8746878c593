/*
 * Defines the operation history child entity kept under a BatchRecord and maps it to
 * MES_BATCH_RECORD_OP_HIS. Each row records an OperationType, an optional location and a box
 * number. Its BatchRecordId is registered as a Parent reference and is non-nullable, tying each
 * row to one owning record, which exposes the rows through its lazy
 * BatchRecordOperationHistoryList.
 */
using System;
using CYVIVO.BatchRecord.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.BatchRecord.BatchRecords
{
    /// <summary>
    /// 批记录操作记录
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("操作记录")]
    public class BatchRecordOperationHistory : DataEntity
    {
        #region BatchRecordId

        /// <summary>
        /// Registered as a Parent reference, unlike the Normal references used for locations and
        /// work orders. The id is a non-nullable double read through GetRefId, not the nullable
        /// accessors used for LocationId.
        /// </summary>
        [Label("纸质批记录")]
        public static readonly IRefIdProperty BatchRecordIdProperty = P<BatchRecordOperationHistory>.RegisterRefId<double>(e => e.BatchRecordId, ReferenceType.Parent);

        public double BatchRecordId
        {
            get { return GetRefId(BatchRecordIdProperty); }
            set { SetRefId(BatchRecordIdProperty, value); }
        }

        #endregion

        #region BatchRecordProperty

        public static readonly RefEntityProperty<BatchRecord> BatchRecordProperty = P<BatchRecordOperationHistory>.RegisterRef(e => e.BatchRecord, BatchRecordIdProperty);

        public BatchRecord BatchRecord
        {
            get { return GetRefEntity(BatchRecordProperty); }
            set { SetRefEntity(BatchRecordProperty, value); }
        }

        #endregion
        #region OperationType

        [Label("操作类型")]
        public static readonly Property<OperationType> OperationTypeProperty = P<BatchRecordOperationHistory>.Register(e => e.OperationType);

        public OperationType OperationType
        {
            get { return GetProperty(OperationTypeProperty); }
            set { SetProperty(OperationTypeProperty, value); }
        }

        #endregion

        #region LocationId

        /// <summary>
        /// Nullable, so an operation can be recorded without a location. It is a separate column
        /// from the parent's LocationId, so a row keeps whatever location was set on it even after
        /// the record's own location changes.
        /// </summary>
        [Label("操作库位")]
        public static readonly IRefIdProperty LocationIdProperty = P<BatchRecordOperationHistory>.RegisterRefId<double>(e => e.LocationId, ReferenceType.Normal);

        public double? LocationId
        {
            get { return GetRefNullableId(LocationIdProperty); }
            set { SetRefNullableId(LocationIdProperty, value); }
        }

        #endregion

        #region LocationProperty

        public static readonly RefEntityProperty<BatchRecordLocation> LocationProperty = P<BatchRecordOperationHistory>.RegisterRef(e => e.Location, LocationIdProperty);

        public BatchRecordLocation Location
        {
            get { return GetRefEntity(LocationProperty); }
            set { SetRefEntity(LocationProperty, value); }
        }

        #endregion

        #region BoxNo

        /// <summary>
        /// Kept apart from BatchRecord.BoxNo so each history row holds its own box number; unlike
        /// the parent's BoxNo, no MaxLength attribute is declared here.
        /// </summary>
        [Label("盒码")]
        public static readonly Property<string> BoxNoProperty = P<BatchRecordOperationHistory>.Register(e => e.BoxNo);

        public string BoxNo
        {
            get { return GetProperty(BoxNoProperty); }
            set { SetProperty(BoxNoProperty, value); }
        }
        #endregion
    }

    internal class BatchRecordOperationHistoryConfig : EntityConfig<BatchRecordOperationHistory>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_BATCH_RECORD_OP_HIS").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    /// <summary>
    /// Numbered 1 to 5 with no zero member; these name the kinds of operation a history row
    /// records, separate from RecordStatus, which holds the record's current state.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// 生成
        /// </summary>
        [Label("生成")]
        Generation = 1,

        /// <summary>
        /// 装盒
        /// </summary>
        [Label("装盒")]
        InBox = 2,

        /// <summary>
        /// 取出
        /// </summary>
        [Label("取出")]
        PutOut = 3,

        /// <summary>
        /// 入库
        /// </summary>
        [Label("入库")]
        InStore = 4,

        /// <summary>
        /// 出库
        /// </summary>
        [Label("出库")]
        OutStore = 5
    }
}
