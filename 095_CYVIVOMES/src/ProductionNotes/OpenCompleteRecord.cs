/*
 * Defines a root entity that records a begin time and an end time against one production note,
 * along with its table mapping. Both times are nullable, so a record can hold only one of them.
 * The note link is stored as an id property, and a reference property is bound to that id.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// 开完工记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("开完工记录")]
    public class OpenCompleteRecord : DataEntity
    {
        #region 开始时间
        [Label("开始时间")]
        public static readonly Property<DateTime?> BeginDateProperty = P<OpenCompleteRecord>.Register(e => e.BeginDate);
        public DateTime? BeginDate { get => GetProperty(BeginDateProperty); set { SetProperty(BeginDateProperty, value); } }
        #endregion

        #region 结束时间
        [Label("结束时间")]
        public static readonly Property<DateTime?> EndDateProperty = P<OpenCompleteRecord>.Register(e => e.EndDate);
        public DateTime? EndDate { get => GetProperty(EndDateProperty); set { SetProperty(EndDateProperty, value); } }
        #endregion

        #region 生产通知单
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<OpenCompleteRecord>.RegisterRefId<double>(e => e.ProductionNoteId);
        /// <summary>
        /// The getter and setter use the nullable-id accessors. ProductionNoteProperty below is
        /// registered against this id property, so the note entity and ProductionNoteId are two
        /// views of one reference.
        /// </summary>
        public double ProductionNoteId { get => (double)GetRefNullableId(ProductionNoteIdProperty); set => SetRefNullableId(ProductionNoteIdProperty, value); }
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<OpenCompleteRecord>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// 关联-生产通知单
        /// 生产通知单
        /// </summary>
        public ProductionNote ProductionNote { get => GetRefEntity(ProductionNoteProperty); set => SetRefEntity(ProductionNoteProperty, value); }
        #endregion

    }
    class OpenCompleteRecordConfig : EntityConfig<OpenCompleteRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties takes in the properties registered on OpenCompleteRecord, so a
            // newly registered property needs no separate mapping line here.
            Meta.MapTable("OPEN_COMPLETE_REC").MapAllProperties();
            Meta.EnablePhantoms();

        }
    }
}
