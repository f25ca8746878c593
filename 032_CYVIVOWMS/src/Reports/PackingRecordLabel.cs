/*
 * Defines the label entity whose Ids decide which packing labels the report loads. It is read
 * through a SQL Server query rather than a plain table mapping. Its rows come from a fixed SELECT
 * over PackingRecordLabeL, and the config maps every property onto that query's columns.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Utils;
using System;


namespace CYVIVO.WMS.Reports
{
    [LabelAttribute("成品入库箱码")]
    [Serializable]
    [CriteriaQuery]
    [RootEntity]
    public class PackingRecordLabel : Entity<double>
    {
        /// <summary>
        /// 包装条码
        /// </summary>
        [LabelAttribute("条码")]
        public static readonly Property<string> NoProperty = P<PackingRecordLabel>.Register(e => e.No);

        public string No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        [LabelAttribute("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingRecordLabel>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// The reference Id is returned untyped by GetRefId and cast to double, matching the
        /// entity's double key type.
        /// </summary>
        public double ItemId
        {
            set { this.SetRefId(ItemIdProperty, value); }
            get { return (double)GetRefId(ItemIdProperty); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<PackingRecordLabel>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        [LabelAttribute("创建时间")]
        public static readonly Property<DateTime?> CreateDateProperty = P<PackingRecordLabel>.Register(e => e.CreateDate);
        public DateTime? CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

    }
    internal class PackingRecordLabelEntityConfig : EntityConfig<PackingRecordLabel>
    {
        protected override void ConfigMeta()
        {
            Func<IQuery> factory = () =>
            {
                // CreateDate is not read from the table: GETDATE() gives every row the server's
                // current time at the moment the query runs. CountStatement counts the same rows
                // without selecting any columns.
                var q = new SQLServerQuery
                {
                    SelectStatement = @"SELECT pl.ID, pl.NO, pl.ItemId, GETDATE() AS CreateDate FROM PackingRecordLabeL pl",
                    CountStatement = @"SELECT COUNT(1) FROM PackingRecordLabeL pl"
                };
                return q;
            };

            // The SELECT column names line up with the property names No, ItemId and CreateDate,
            // plus ID for the key.
            Meta.MapView(factory).MapAllProperties();
        }
    }
}
