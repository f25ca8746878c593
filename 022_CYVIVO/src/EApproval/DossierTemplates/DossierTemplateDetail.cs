/*
 * Defines the child row of a dossier template and its table mapping. Each row names a form, its
 * data source and a document code, holds switches for strong control, pushing signing tasks and
 * mandatory validation before release, and records an optional entity name, query view and remark.
 * It links to a business owner, three signing officers and, through a required strong reference,
 * to its parent DossierTemplate, whose DetailList holds these rows. The config maps the rows to
 * their own table and widens the remark column beyond the property's validation limit.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Organizations;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Common.Catalogs;

namespace CYVIVO.EApproval.DossierTemplates
{
    /// <summary>
    /// Child entity of DossierTemplate; it is loaded through the parent's DetailList rather than on
    /// its own.
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("电子批档案子表")]
    public class DossierTemplateDetail : DataEntity
    {
        /// <summary>
        /// Required form name; a row cannot be saved with it empty.
        /// </summary>
        [Required]
        [Label("表单名称")]
        public static readonly Property<string> TableNameProperty = P<DossierTemplateDetail>.Register(e => e.TableName);
        public string TableName
        {
            get { return GetProperty(TableNameProperty); }
            set { SetProperty(TableNameProperty, value); }
        }

        /// <summary>
        /// Required data source name for the form, stored as plain text.
        /// </summary>
        [Required]
        [Label("数据源")]
        public static readonly Property<string> DataSourceProperty = P<DossierTemplateDetail>.Register(e => e.DataSource);
        public string DataSource
        {
            get { return GetProperty(DataSourceProperty); }
            set { SetProperty(DataSourceProperty, value); }
        }

        /// <summary>
        /// When true the row is marked for strong control; the property name is spelled
        /// IsControlStongly and mapped under that name.
        /// </summary>
        [Label("是否强卡控")]
        public static readonly Property<bool> IsControlStonglyProperty = P<DossierTemplateDetail>.Register(e => e.IsControlStongly);
        public bool IsControlStongly
        {
            get { return GetProperty(IsControlStonglyProperty); }
            set { SetProperty(IsControlStonglyProperty, value); }
        }

        /// <summary>
        /// Required document code identifying the document this row produces.
        /// </summary>
        [Required]
        [Label("文档编号")]
        public static readonly Property<string> DocumentCodeProperty = P<DossierTemplateDetail>.Register(e => e.DocumentCode);
        public string DocumentCode
        {
            get { return GetProperty(DocumentCodeProperty); }
            set { SetProperty(DocumentCodeProperty, value); }
        }

        /// <summary>
        /// Flag for whether signing tasks are pushed for this row; defaults to false like the other
        /// bool flags.
        /// </summary>
        [Label("是否推送签核任务")]
        public static readonly Property<bool> IsPushingTaskOfSigningProperty = P<DossierTemplateDetail>.Register(e => e.IsPushingTaskOfSigning);
        public bool IsPushingTaskOfSigning
        {
            get { return GetProperty(IsPushingTaskOfSigningProperty); }
            set { SetProperty(IsPushingTaskOfSigningProperty, value); }
        }

        /// <summary>
        /// Flag requiring this row to be validated before release.
        /// </summary>
        [Label("放行必须校验")]
        public static readonly Property<bool> ValidateBeforeReleaseProperty = P<DossierTemplateDetail>.Register(e => e.ValidateBeforeRelease);
        public bool ValidateBeforeRelease
        {
            get { return GetProperty(ValidateBeforeReleaseProperty); }
            set { SetProperty(ValidateBeforeReleaseProperty, value); }
        }

        /// <summary>
        /// Optional entity name for the row, kept as free text.
        /// </summary>
        [Label("实体对象")]
        public static readonly Property<string> EntityNameProperty = P<DossierTemplateDetail>.Register(e => e.EntityName);
        public string EntityName
        {
            get { return GetProperty(EntityNameProperty); }
            set { SetProperty(EntityNameProperty, value); }
        }

        /// <summary>
        /// Optional query view text used to read the form's data.
        /// </summary>
        [Label("查询视图")]
        public static readonly Property<string> QueryTableDataProperty = P<DossierTemplateDetail>.Register(e => e.QueryTableData);
        public string QueryTableData
        {
            get { return GetProperty(QueryTableDataProperty); }
            set { SetProperty(QueryTableDataProperty, value); }
        }

        /// <summary>
        /// Validation caps the remark at 200 characters even though the column below is declared
        /// with length 400.
        /// </summary>
        [Label("备注")]
        [MaxLength(200)]
        public static readonly Property<String> RemarkProperty = P<DossierTemplateDetail>.Register(e => e.Remark);
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        #region 业务操作人

        /// <summary>
        /// Optional business owner, held as a nullable id to an Organization.
        /// </summary>
        [Label("业务操作人")]
        public static readonly IRefIdProperty BusinessOwnerIdProperty = P<DossierTemplateDetail>.RegisterRefId(e => e.BusinessOwnerId);
        public Double? BusinessOwnerId
        {
            get { return (Double?)GetRefNullableId(BusinessOwnerIdProperty); }
            set { SetRefNullableId(BusinessOwnerIdProperty, value); }
        }

        /// <summary>
        /// Entity view of BusinessOwnerId; setting either one updates the same link.
        /// </summary>
        public static readonly RefEntityProperty<Organization> BusinessOwnerProperty = P<DossierTemplateDetail>.RegisterRef(e => e.BusinessOwner, BusinessOwnerIdProperty);

        public Organization BusinessOwner
        {
            get { return GetRefEntity(BusinessOwnerProperty); }
            set { SetRefEntity(BusinessOwnerProperty, value); }
        }

        #endregion

        #region 签核人1

        /// <summary>
        /// Optional first signing officer, referenced as an Organization.
        /// </summary>
        [Label("签核人1")]
        public static readonly IRefIdProperty ApprovedOfficer1IdProperty = P<DossierTemplateDetail>.RegisterRefId(e => e.ApprovedOfficer1Id);
        public Double? ApprovedOfficer1Id
        {
            get { return (Double?)GetRefNullableId(ApprovedOfficer1IdProperty); }
            set { SetRefNullableId(ApprovedOfficer1IdProperty, value); }
        }
        public static readonly RefEntityProperty<Organization> ApprovedOfficer1Property = P<DossierTemplateDetail>.RegisterRef(e => e.ApprovedOfficer1, ApprovedOfficer1IdProperty);
        public Organization ApprovedOfficer1
        {
            get { return GetRefEntity(ApprovedOfficer1Property); }
            set { SetRefEntity(ApprovedOfficer1Property, value); }
        }

        #endregion

        #region 签核人2

        /// <summary>
        /// Optional second signing officer, referenced as an Employee.
        /// </summary>
        [Label("签核人2")]
        public static readonly IRefIdProperty ApprovedOfficer2IdProperty = P<DossierTemplateDetail>.RegisterRefId(e => e.ApprovedOfficer2Id);
        public Double? ApprovedOfficer2Id
        {
            get { return (Double?)GetRefNullableId(ApprovedOfficer2IdProperty); }
            set { SetRefNullableId(ApprovedOfficer2IdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> ApprovedOfficer2Property = P<DossierTemplateDetail>.RegisterRef(e => e.ApprovedOfficer2, ApprovedOfficer2IdProperty);
        public Employee ApprovedOfficer2
        {
            get { return GetRefEntity(ApprovedOfficer2Property); }
            set { SetRefEntity(ApprovedOfficer2Property, value); }
        }

        #endregion

        #region 签核人3

        /// <summary>
        /// Optional third signing officer, referenced as an Employee.
        /// </summary>
        [Label("签核人3")]
        public static readonly IRefIdProperty ApprovedOfficer3IdProperty = P<DossierTemplateDetail>.RegisterRefId(e => e.ApprovedOfficer3Id);
        public Double? ApprovedOfficer3Id
        {
            get { return (Double?)GetRefNullableId(ApprovedOfficer3IdProperty); }
            set { SetRefNullableId(ApprovedOfficer3IdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> ApprovedOfficer3Property = P<DossierTemplateDetail>.RegisterRef(e => e.ApprovedOfficer3, ApprovedOfficer3IdProperty);
        public Employee ApprovedOfficer3
        {
            get { return GetRefEntity(ApprovedOfficer3Property); }
            set { SetRefEntity(ApprovedOfficer3Property, value); }
        }

        #endregion

        /// <summary>
        /// Non-nullable strong reference to the parent template, which ties each row to exactly one
        /// DossierTemplate.
        /// </summary>
        public static readonly IRefIdProperty DossierTemplateIdProperty = P<DossierTemplateDetail>.RegisterRefId(e => e.DossierTemplateId, ReferenceType.Strong);
        public Double DossierTemplateId
        {
            get { return (Double)GetRefId(DossierTemplateIdProperty); }
            set { SetRefId(DossierTemplateIdProperty, value); }
        }

        /// <summary>
        /// Entity view of the parent; it shares its value with DossierTemplateId.
        /// </summary>
        public static readonly RefEntityProperty<DossierTemplate> DossierTemplateProperty = P<DossierTemplateDetail>.RegisterRef(e => e.DossierTemplate, DossierTemplateIdProperty);
        public DossierTemplate DossierTemplate
        {
            get { return GetRefEntity(DossierTemplateProperty); }
            set { SetRefEntity(DossierTemplateProperty, value); }
        }

    }

    internal class DossierTemplateDetailConfig : EntityConfig<DossierTemplateDetail>
    {
        protected override void ConfigMeta()
        {
            // Stores rows in EAP_DOSSIER_TEMP_DTL with every registered property as a column.
            Meta.MapTable("EAP_DOSSIER_TEMP_DTL").MapAllProperties();
            // Widens the remark column to 400, above the 200-character validation limit on
            // RemarkProperty.
            Meta.Property(DossierTemplateDetail.RemarkProperty).ColumnMeta.HasLength(400);
            Meta.EnablePhantoms();
        }
    }
}
