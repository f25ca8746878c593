/*
 * Persistent record linking a product and an on-hand lot to a production lot, a ColorMother value,
 * a work order and a mixed batch number. It also carries a flag for records that come from
 * inspection. MixedBatchRecordController creates these rows and checks for them by product and
 * on-hand lot.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.MixedBatch
{
    /// <summary>
    /// 混批记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("混批记录")]
    public class MixedBatchRecord : DataEntity
    {
        /// <summary>
        /// 产品
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<MixedBatchRecord>.RegisterRefId(e => e.ProductId);
        /// <summary>
        /// ID of the product item; the Product reference below resolves through it.
        /// </summary>
        public double ProductId
        {
            get { return GetRefId<double>(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }

        /// <summary>
        /// Registered over ProductIdProperty, so the Item entity is reached through the stored
        /// product ID.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<MixedBatchRecord>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly Property<double> WorkOrderIdProperty = P<MixedBatchRecord>.Register(e => e.WorkOrderId);
        /// <summary>
        /// A plain numeric value, not a reference property, so no work order entity is loaded
        /// through it.
        /// </summary>
        public double WorkOrderId
        {
            get { return GetProperty(WorkOrderIdProperty); }
            set { SetProperty(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 库存批次
        /// </summary>
        [Label("库存批次")]
        public static readonly Property<string> OnhandLotProperty = P<MixedBatchRecord>.Register(e => e.OnhandLot);
        /// <summary>
        /// Together with ProductId, this is what the controller's existence check matches on.
        /// </summary>
        public string OnhandLot
        {
            get { return GetProperty(OnhandLotProperty); }
            set { SetProperty(OnhandLotProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> LotProperty = P<MixedBatchRecord>.Register(e => e.Lot);
        /// <summary>
        /// Stored apart from OnhandLot; the existence check looks only at OnhandLot, never at this
        /// field.
        /// </summary>
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 色母
        /// </summary>
        [Label("色母")]
        public static readonly Property<string> ColorMotherProperty = P<MixedBatchRecord>.Register(e => e.ColorMother);
        public string ColorMother
        {
            get { return GetProperty(ColorMotherProperty); }
            set { SetProperty(ColorMotherProperty, value); }
        }

        /// <summary>
        /// 混批号
        /// </summary>
        [Label("混批号")]
        public static readonly Property<string> MixedBatchNoProperty = P<MixedBatchRecord>.Register(e => e.MixedBatchNo);
        /// <summary>
        /// Set as passed to AddMixedBatchRecord; the record does not generate the number itself.
        /// </summary>
        public string MixedBatchNo
        {
            get { return GetProperty(MixedBatchNoProperty); }
            set { SetProperty(MixedBatchNoProperty, value); }
        }

        /// <summary>
        /// 来自检验单(首检/空产检验)
        /// </summary>
        [Label("来自检验单")]
        public static readonly Property<bool> IsInspectionProperty = P<MixedBatchRecord>.Register(e => e.IsInspection);
        /// <summary>
        /// AddMixedBatchRecord sets this to false unless the caller passes true.
        /// </summary>
        public bool IsInspection
        {
            get { return GetProperty(IsInspectionProperty); }
            set { SetProperty(IsInspectionProperty, value); }
        }
    }

    internal class MixedBatchRecordConfig : EntityConfig<MixedBatchRecord>
    {
        protected override void ConfigMeta()
        {
            // Maps the record to its table with each registered property as a column.
            Meta.MapTable().MapAllProperties();
        }
    }
}
