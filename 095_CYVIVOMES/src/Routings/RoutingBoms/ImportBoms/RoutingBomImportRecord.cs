/*
 * Defines a root entity that logs one import of a RoutingBom. It stores the BOM, the import time,
 * the importing Employee and an attachment id. The BOM and the operator are id references with
 * navigation properties over them. The attachment is a plain stored number.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.MES.Routings.RoutingBoms.ImportBoms
{
    /// <summary>
    /// 工序BOM导入记录（映射见 RoutingBomImportRecordConfig）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工序BOM导入记录")]
    public class RoutingBomImportRecord : DataEntity
    {
        /// <summary>
        /// This is a non-nullable reference to the imported RoutingBom.
        /// </summary>
        [Label("工序BOM")]
        public static readonly IRefIdProperty RoutingBomIdProperty = P<RoutingBomImportRecord>.RegisterRefId(e => e.RoutingBomId, ReferenceType.Normal);
        public double RoutingBomId
        {
            get { return (double)GetRefId(RoutingBomIdProperty); }
            set { SetRefId(RoutingBomIdProperty, value); }
        }
        /// <summary>
        /// This resolves the BOM from RoutingBomIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<RoutingBom> RoutingBomProperty = P<RoutingBomImportRecord>.RegisterRef(e => e.RoutingBom, RoutingBomIdProperty);
        public RoutingBom RoutingBom
        {
            get { return GetRefEntity(RoutingBomProperty); }
            set { SetRefEntity(RoutingBomProperty, value); }
        }

        /// <summary>
        /// The import time is a non-nullable DateTime, so every record carries a value.
        /// </summary>
        [Label("导入时间")]
        public static readonly Property<DateTime> ImportDateProperty = P<RoutingBomImportRecord>.Register(e => e.ImportDate);
        public DateTime ImportDate
        {
            get { return GetProperty(ImportDateProperty); }
            set { SetProperty(ImportDateProperty, value); }
        }

        /// <summary>
        /// The operator is a non-nullable Employee reference.
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperatorIdProperty = P<RoutingBomImportRecord>.RegisterRefId(e => e.OperatorId, ReferenceType.Normal);
        public double OperatorId
        {
            get { return (double)GetRefId(OperatorIdProperty); }
            set { SetRefId(OperatorIdProperty, value); }
        }
        /// <summary>
        /// This resolves the Employee from OperatorIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<RoutingBomImportRecord>.RegisterRef(e => e.Operator, OperatorIdProperty);
        public Employee Operator
        {
            get { return GetRefEntity(OperatorProperty); }
            set { SetRefEntity(OperatorProperty, value); }
        }

        /// <summary>
        /// This is registered as a plain property, not a reference, so no entity navigation comes
        /// with it. It is stored as a bare number.
        /// </summary>
        [Label("导入附件")]
        public static readonly Property<double> AttachmentIdProperty = P<RoutingBomImportRecord>.Register(e => e.AttachmentId);
        public double AttachmentId
        {
            get { return GetProperty(AttachmentIdProperty); }
            set { SetProperty(AttachmentIdProperty, value); }
        }
    }
}
