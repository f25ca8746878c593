/*
 * Defines the stored finished-product inspection report row. It adds a required production line
 * reference and an optional customer reference to the fields of PrepareDataForReport.
 * OqcBillReportController queries it through PrepareDataForShipBillReportCriteria, which the
 * ConditionQueryType attribute names.
 */
using System;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.OQC.Reports
{
    /// <summary>
    /// 成品检验报表
    /// </summary>
    [Serializable, RootEntity]
    [ConditionQueryType(typeof(PrepareDataForShipBillReportCriteria))]
    [Label("成品检验报表数据来源表")]
    public class PrepareDataForShipBillReport : PrepareDataForReport
    {
        /// <summary>
        /// 产线Id
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty LineIdProperty = P<PrepareDataForShipBillReport>.RegisterRefId(e => e.LineId);

        /// <summary>
        /// 产线
        /// </summary>
        public static readonly RefEntityProperty<WipResource> LineProperty = P<PrepareDataForShipBillReport>.RegisterRef(e => e.Line, LineIdProperty);

        /// <summary>
        /// 客户Id
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<PrepareDataForShipBillReport>.RegisterRefId(e => e.CustomerId);

        /// <summary>
        /// Customer is linked through the nullable CustomerIdProperty, so a row may carry no
        /// customer. Line differs, because its id is cast to a non-nullable double.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<PrepareDataForShipBillReport>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// Gets or sets 产线Id
        /// </summary>
        public double LineId { get => (double)GetRefId(LineIdProperty); set => SetRefId(LineIdProperty, value); }

        /// <summary>
        /// Gets or sets 产线
        /// </summary>
        public WipResource Line
        {
            get => GetRefEntity<WipResource>(LineProperty);
            set => SetRefEntity(LineProperty, value);
        }

        /// <summary>
        /// Gets or sets 客户Id
        /// </summary>
        public double? CustomerId { get => (double?)GetRefNullableId(CustomerIdProperty); set => SetRefNullableId(CustomerIdProperty, value); }

        /// <summary>
        /// Gets or sets 客户
        /// </summary>
        public Customer Customer
        {
            get => GetRefEntity<Customer>(CustomerProperty);
            set => SetRefEntity(CustomerProperty, value);
        }
    }

    internal class PrepareDataForShipBillReportConfig : EntityConfig<PrepareDataForShipBillReport>
    {
        protected override void ConfigMeta()
        {
            // Maps the registered properties as columns of this table.
            this.Meta.MapTable("OQC_SHIP_BILL_REPORT").MapAllProperties();

            Meta.EnablePhantoms();
            // InspectionDate is indexed because the report controller filters on it: by exact day
            // in GetReportRecord, and by begin and end bounds in GetOqcBillReportRecord.
            this.Meta.Property(PrepareDataForShipBillReport.InspectionDateProperty).ColumnMeta.HasIndex();
        }
    }
}
