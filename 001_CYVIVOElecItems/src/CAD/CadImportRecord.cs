/*
 * Stores one CAD import record as a root data entity in ELEC_CAD_IMP_RECORD. Each row links to
 * four entities through a numeric key plus a reference. The material Item and the Employee
 * operator use non-nullable double keys. A CadImportSolution and a CadAttachment use nullable
 * keys, which may be empty. The row also keeps the import time, a CadOperationType value, a
 * version, and three decimal adjustments for angle and for the X and Y coordinates. OperatorName
 * and ImportSolutionName are view properties read through the Operator and ImportSolution
 * references.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.Elec.Items.CAD
{
    /// <summary>
    /// CAD导入记录
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("CAD导入记录")]
    public class CadImportRecord : DataEntity
    {
        #region 属性
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<CadImportRecord>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// This key is a plain double, cast from GetRefId, so it has no null state.
        /// ImportSolutionId and CadAttachmentId below differ on this point.
        /// </summary>
        public double ItemId
        {
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<CadImportRecord>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// Bound to ItemIdProperty, the same pattern CadManage uses for its Item link.
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        [Label("操作时间")]
        public static readonly Property<DateTime> ImportDateProperty = P<CadImportRecord>.Register(e => e.ImportDate);

        /// <summary>
        /// The time is stored on this row as a DateTime instead of being read from a related
        /// entity.
        /// </summary>
        public DateTime ImportDate
        {
            get { return this.GetProperty(ImportDateProperty); }
            set { this.SetProperty(ImportDateProperty, value); }
        }


        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<CadOperationType> OperationTypeProperty = P<CadImportRecord>.Register(e => e.OperationType);

        /// <summary>
        /// 操作类型
        /// </summary>
        public CadOperationType OperationType
        {
            get { return this.GetProperty(OperationTypeProperty); }
            set { this.SetProperty(OperationTypeProperty, value); }
        }

        /// <summary>
        /// 角度调整值
        /// </summary>
        [Label("角度调整值")]
        public static readonly Property<decimal> AdjustAngleProperty = P<CadImportRecord>.Register(e => e.AdjustAngle);
        /// <summary>
        /// The rotation adjustment for this import. The X and Y adjustments below are also decimal,
        /// so all three hold exact decimal values rather than floating-point ones.
        /// </summary>
        public decimal AdjustAngle
        {
            get { return this.GetProperty(AdjustAngleProperty); }
            set { this.SetProperty(AdjustAngleProperty, value); }
        }

        /// <summary>
        /// X坐标调整值
        /// </summary>
        [Label("X坐标调整值")]
        public static readonly Property<decimal> AdjustXCoordsProperty = P<CadImportRecord>.Register(e => e.AdjustXCoords);
        /// <summary>
        /// The X-axis adjustment, paired with AdjustYCoords below.
        /// </summary>
        public decimal AdjustXCoords
        {
            get { return this.GetProperty(AdjustXCoordsProperty); }
            set { this.SetProperty(AdjustXCoordsProperty, value); }
        }

        /// <summary>
        /// Y坐标调整值
        /// </summary>
        [Label("Y坐标调整值")]
        public static readonly Property<decimal> AdjustYCoordsProperty = P<CadImportRecord>.Register(e => e.AdjustYCoords);
        public decimal AdjustYCoords
        {
            get { return this.GetProperty(AdjustYCoordsProperty); }
            set { this.SetProperty(AdjustYCoordsProperty, value); }
        }

        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperatorIdProperty = P<CadImportRecord>.RegisterRefId<double>(e => e.OperatorId, ReferenceType.Normal);

        /// <summary>
        /// The Employee key, a non-nullable double like ItemId. OperatorProperty below resolves it
        /// to the Employee entity.
        /// </summary>
        public double OperatorId
        {
            get { return (double)this.GetRefId(OperatorIdProperty); }
            set { this.SetRefId(OperatorIdProperty, value); }
        }

        /// <summary>
        /// 操作人
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<CadImportRecord>.RegisterRef(e => e.Operator, OperatorIdProperty);

        /// <summary>
        /// The Employee reached here also feeds OperatorName, whose view path is p.Operator.Name.
        /// </summary>
        public Employee Operator
        {
            get { return GetRefEntity<Employee>(OperatorProperty); }
            set { SetRefEntity(OperatorProperty, value); }
        }

        /// <summary>
        /// 版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<int> VersionProperty = P<CadImportRecord>.Register(e => e.Version);

        /// <summary>
        /// An int version stored on the record itself, like CadManage.Version.
        /// </summary>
        public int Version
        {
            get { return this.GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 导入方案
        /// </summary>
        [Label("导入方案")]
        public static readonly IRefIdProperty ImportSolutionIdProperty = P<CadImportRecord>.RegisterRefId<double>(e => e.ImportSolutionId, ReferenceType.Normal);

        /// <summary>
        /// This accessor goes through GetRefNullableId and SetRefNullableId and exposes double?, so
        /// null stands for a record that has no import solution.
        /// </summary>
        public double? ImportSolutionId
        {
            get { return (double?)this.GetRefNullableId(ImportSolutionIdProperty); }
            set { this.SetRefNullableId(ImportSolutionIdProperty, value); }
        }

        /// <summary>
        /// 导入方案
        /// </summary>
        public static readonly RefEntityProperty<CadImportSolution> ImportSolutionProperty = P<CadImportRecord>.RegisterRef(e => e.ImportSolution, ImportSolutionIdProperty);

        /// <summary>
        /// ImportSolutionName reads the solution's Name through this reference.
        /// </summary>
        public CadImportSolution ImportSolution
        {
            get { return GetRefEntity<CadImportSolution>(ImportSolutionProperty); }
            set { SetRefEntity(ImportSolutionProperty, value); }
        }

        /// <summary>
        /// CAD附件
        /// </summary>
        [Label("CAD附件")]
        public static readonly IRefIdProperty CadAttachmentIdProperty = P<CadImportRecord>.RegisterRefId<double>(e => e.CadAttachmentId, ReferenceType.Normal);

        /// <summary>
        /// Follows the same nullable pattern as ImportSolutionId: null means no CadAttachment is
        /// linked.
        /// </summary>
        public double? CadAttachmentId
        {
            get { return (double?)this.GetRefNullableId(CadAttachmentIdProperty); }
            set { this.SetRefNullableId(CadAttachmentIdProperty, value); }
        }

        /// <summary>
        /// CAD附件
        /// </summary>
        public static readonly RefEntityProperty<CadAttachment> CadAttachmentProperty = P<CadImportRecord>.RegisterRef(e => e.CadAttachment, CadAttachmentIdProperty);

        /// <summary>
        /// Links the record to a single CadAttachment, the same type that CadManage keeps in its
        /// Attachments list.
        /// </summary>
        public CadAttachment CadAttachment
        {
            get { return GetRefEntity<CadAttachment>(CadAttachmentProperty); }
            set { SetRefEntity(CadAttachmentProperty, value); }
        }

        /// <summary>
        /// 操作人
        /// </summary>
        [Label("操作人")]
        public static readonly Property<string> OperatorNameProperty = P<CadImportRecord>.RegisterView<string>(e => e.OperatorName, p => p.Operator.Name);
        /// <summary>
        /// A view over p.Operator.Name, so the value follows the Employee referenced by OperatorId.
        /// </summary>
        public string OperatorName
        {
            get { return this.GetProperty(OperatorNameProperty); }
            set { this.SetProperty(OperatorNameProperty, value); }
        }

        /// <summary>
        /// 导入方案名称
        /// </summary>
        [Label("导入方案名称")]
        public static readonly Property<string> ImportSolutionNameProperty = P<CadImportRecord>.RegisterView<string>(e => e.ImportSolutionName, p => p.ImportSolution.Name);
        /// <summary>
        /// A view over p.ImportSolution.Name. CadImportSolution requires a Name and forbids
        /// duplicates, so this text singles out one solution.
        /// </summary>
        public string ImportSolutionName
        {
            get { return this.GetProperty(ImportSolutionNameProperty); }
            set { this.SetProperty(ImportSolutionNameProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Registers metadata for CadImportRecord the same way as the other two configs in this
    /// namespace.
    /// </summary>
    internal class CadImportRecordConfig : EntityConfig<CadImportRecord>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity onto the ELEC_CAD_IMP_RECORD table before phantoms are enabled on
            // the same Meta.
            this.Meta.MapTable("ELEC_CAD_IMP_RECORD").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
