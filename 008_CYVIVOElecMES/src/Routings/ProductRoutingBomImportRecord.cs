/*
 * Holds an import log row as a root entity, with the import time, the operating employee and an
 * attachment id. Its version reference is normal rather than parent, so these rows are not
 * declared as children of the version. All registered properties map to
 * TECH_PRODUCT_RT_BOM_IMP_REC.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Elec.MES.Routings
{
    /// <summary>
    /// 工序BOM导入记录：每次导入时按产品工艺路线版本记一条
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工序BOM导入记录")]
    public class ProductRoutingBomImportRecord : DataEntity
    {
        /// <summary>
        /// Same label as the BOM line's parent key, but registered as ReferenceType.Normal here.
        /// </summary>
        [Label("工序bom维护主表")]
        public static readonly IRefIdProperty ProductRoutingVersionIdProperty = P<ProductRoutingBomImportRecord>.RegisterRefId(e => e.ProductRoutingVersionId, ReferenceType.Normal);
        public double ProductRoutingVersionId
        {
            get { return (double)GetRefId(ProductRoutingVersionIdProperty); }
            set { SetRefId(ProductRoutingVersionIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductRoutingVersion> ProductRoutingVersionProperty = P<ProductRoutingBomImportRecord>.RegisterRef(e => e.ProductRoutingVersion, ProductRoutingVersionIdProperty);
        public ProductRoutingVersion ProductRoutingVersion
        {
            get { return GetRefEntity(ProductRoutingVersionProperty); }
            set { SetRefEntity(ProductRoutingVersionProperty, value); }
        }

        [Label("导入时间")]
        public static readonly Property<DateTime> ImportDateProperty = P<ProductRoutingBomImportRecord>.Register(e => e.ImportDate);
        /// <summary>
        /// A DateTime with no time zone handling in this class; the stored value is whatever the
        /// caller sets.
        /// </summary>
        public DateTime ImportDate
        {
            get { return GetProperty(ImportDateProperty); }
            set { SetProperty(ImportDateProperty, value); }
        }

        /// <summary>
        /// Employee who ran the import; the getter casts to a non-nullable double, so this
        /// reference is treated as required.
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperatorIdProperty = P<ProductRoutingBomImportRecord>.RegisterRefId(e => e.OperatorId, ReferenceType.Normal);
        public double OperatorId
        {
            get { return (double)GetRefId(OperatorIdProperty); }
            set { SetRefId(OperatorIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<ProductRoutingBomImportRecord>.RegisterRef(e => e.Operator, OperatorIdProperty);
        public Employee Operator
        {
            get { return GetRefEntity(OperatorProperty); }
            set { SetRefEntity(OperatorProperty, value); }
        }

        /// <summary>
        /// Plain double, not a reference, like the BOM line's AttachmentId; no entity is resolved
        /// from it.
        /// </summary>
        [Label("导入附件")]
        public static readonly Property<double> AttachmentIdProperty = P<ProductRoutingBomImportRecord>.Register(e => e.AttachmentId);
        public double AttachmentId
        {
            get { return GetProperty(AttachmentIdProperty); }
            set { SetProperty(AttachmentIdProperty, value); }
        }
    }

    internal class ProductRoutingBomImportRecordConfig : EntityConfig<ProductRoutingBomImportRecord>
    {
        protected override void ConfigMeta()
        {
            // Mapping covers every property registered above, so the version, operator and
            // attachment ids each get a column.
            Meta.MapTable("TECH_PRODUCT_RT_BOM_IMP_REC").MapAllProperties();
        }
    }
}
