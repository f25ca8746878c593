/*
 * Holds one first-article confirmation record, which ties a production note to one pre-production
 * preparation item and stores the outcome: a result, a numeric value, a state and a confirmer.
 * PrenatalPrepara, ProductionNote and ComfirmBy are each stored as an id property paired with a
 * reference property, and both sides read and write the same key. ConfirmEnterprise,
 * ConfirmProject and Standard are read-only view properties copied through the PrenatalPrepara
 * reference, and ComfirmByName is copied through ComfirmBy. The controller fills these view
 * properties by loading with LoadWithViewProperty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.PrenatalPreparas;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;


namespace CYVIVO.MES.FirstArticleAssurances
{
    /// <summary>
    /// The attributes mark this class as a serializable root entity, so it is saved on its own
    /// rather than as a child of another aggregate.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("首件确认")]
    public class FirstArticleAssurance : DataEntity
    {
        #region 属性

        /// <summary>
        /// 产前准备清单
        /// </summary>
        [Label("产前准备清单")]
        public static readonly IRefIdProperty PrenatalPreparaIdProperty = P<FirstArticleAssurance>.RegisterRefId(e => e.PrenatalPreparaId);
        /// <summary>
        /// The id is non-nullable, so every record must point at a preparation item; generation
        /// copies it from PrenatalPrepara.Id.
        /// </summary>
        public double PrenatalPreparaId
        {
            get { return (double) this.GetRefId(PrenatalPreparaIdProperty); }
            set { SetRefId(PrenatalPreparaIdProperty, value); }
        }
        /// <summary>
        /// Registering the reference with PrenatalPreparaIdProperty makes the entity and the id
        /// share one stored key, so setting either one changes what the other returns.
        /// </summary>
        public static readonly RefEntityProperty<PrenatalPrepara> PrenatalPreparaProperty = P<FirstArticleAssurance>.RegisterRef(p => p.PrenatalPrepara, PrenatalPreparaIdProperty);

        public PrenatalPrepara PrenatalPrepara
        {
            get { return GetRefEntity(PrenatalPreparaProperty); }
            set { SetRefEntity(PrenatalPreparaProperty, value); }
        }
        
        

        /// <summary>
        /// 确认结果
        /// </summary>
        [Label("确认结果")]
        public static readonly Property<FfaConfirmResult?> FfaConfirmResultProperty = P<FirstArticleAssurance>.Register(e => e.FfaConfirmResult);
        /// <summary>
        /// Either this or ResultValue must be set before AuditFFA or CancelAuditFFA accepts the
        /// record; for example, ResultValue 1.5 with no result passes that check.
        /// </summary>
        public FfaConfirmResult? FfaConfirmResult
        {
            get { return GetProperty(FfaConfirmResultProperty); }
            set { SetProperty(FfaConfirmResultProperty, value); }
        }

        /// <summary>
        /// 数值
        /// </summary>
        [Label("数值")]
        public static readonly Property<decimal?> ResultValueProperty = P<FirstArticleAssurance>.Register(e => e.ResultValue);
        public decimal? ResultValue
        {
            get { return GetProperty(ResultValueProperty); }
            set { SetProperty(ResultValueProperty, value); }
        }
        
        #region 常用引用属性：确认人
        /// <summary>
        /// 确认人
        /// </summary>
        [Label("确认人")]
        public static readonly IRefIdProperty ComfirmByIdProperty = P<FirstArticleAssurance>.RegisterRefId(e => e.ComfirmById);
        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> ComfirmByProperty = P<FirstArticleAssurance>.RegisterRef(p => p.ComfirmBy, ComfirmByIdProperty);
        /// <summary>
        /// Nullable, because a newly generated record has no confirmer; the audit and cancel
        /// methods both overwrite it with the current identity id.
        /// </summary>
        public double? ComfirmById
        {
            get { return (double?)this.GetRefNullableId(ComfirmByIdProperty); }
            set { SetRefNullableId(ComfirmByIdProperty, value); }
        }

        public CYVIVO.Resources.Employees.Employee ComfirmBy
        {
            get { return this.GetRefEntity(ComfirmByProperty); }
            set { this.SetRefEntity(ComfirmByProperty, value); }
        }
        #endregion
        
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly  Property<FfaState?> FfaStateProperty = P<FirstArticleAssurance>.Register(e => e.FfaState);
        /// <summary>
        /// Generation leaves this unset (null); auditing sets Audit and cancelling sets Save, and
        /// nothing in the controller checks the current state before changing it.
        /// </summary>
        public FfaState? FfaState
        {
            get { return GetProperty(FfaStateProperty); }
            set { SetProperty(FfaStateProperty, value); }
        }
        
        #region 常用引用属性：生产通知单
        /// <summary>
        /// 生产通知单ID
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<FirstArticleAssurance>.RegisterRefId(e => e.ProductionNoteId);
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<FirstArticleAssurance>.RegisterRef(p => p.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// All controller queries select records by this id, and generation treats "no rows for
        /// this id" as the trigger to create them.
        /// </summary>
        public double ProductionNoteId
        {
            get { return (double) this.GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        public ProductionNote ProductionNote {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
      
        #endregion
        
         /// <summary>
        /// 确认类别
        /// </summary>
        [Label("确认类别")]
        public static readonly Property<CheckTag> ConfirmTypeProperty = P<FirstArticleAssurance>.Register(e => e.ConfirmType);
        /// <summary>
        /// Set once at generation from the preparation item's ConfirmType: Qualitative maps to
        /// Qualitative and every other value maps to Quantitative. The paged query filters on it.
        /// </summary>
        public CheckTag ConfirmType
        {
            get { return GetProperty(ConfirmTypeProperty); }
            set { SetProperty(ConfirmTypeProperty, value); }
        }
        
        
        /// <summary>
        /// 确认部门
        /// </summary>
        [Label("确认部门")]
        public static readonly Property<ConfirmEnterpriseEnum> ConfirmEnterpriseProperty =
            P<FirstArticleAssurance>.RegisterView(e => e.ConfirmEnterprise, p => p.PrenatalPrepara.ConfirmEnterprise);
        /// <summary>
        /// Has no setter because its value comes through PrenatalPrepara; it is only present when
        /// the entity was loaded with view properties.
        /// </summary>
        public ConfirmEnterpriseEnum ConfirmEnterprise
        {
            get { return GetProperty(ConfirmEnterpriseProperty); }
        }

        /// <summary>
        /// 确认项目
        /// </summary>
        [Label("确认项目")]
        public static readonly Property<string> ConfirmProjectProperty =
            P<FirstArticleAssurance>.RegisterView(e => e.ConfirmProject, p => p.PrenatalPrepara.ConfirmProject);
        /// <summary>
        /// Read-only view of the linked preparation item's ConfirmProject.
        /// </summary>
        public string ConfirmProject
        {
            get { return GetProperty(ConfirmProjectProperty); }
        }

        /// <summary>
        /// 标准
        /// </summary>
        [Label("标准")]
        public static readonly Property<string> StandardProperty =
            P<FirstArticleAssurance>.RegisterView(e => e.Standard, p => p.PrenatalPrepara.Standard);
        /// <summary>
        /// Read-only view of the linked preparation item's Standard.
        /// </summary>
        public string Standard
        {
            get { return GetProperty(StandardProperty); }
        }

        /// <summary>
        /// 确认人名称
        /// </summary>
        [Label("确认项目")]
        public static readonly Property<string> ComfirmByNameProperty =
            P<FirstArticleAssurance>.RegisterView(e => e.ComfirmByName, p => p.ComfirmBy.Name);
        /// <summary>
        /// Comes through the ComfirmBy employee, so it has no value while ComfirmById is null.
        /// </summary>
        public string ComfirmByName
        {
            get { return GetProperty(ComfirmByNameProperty); }
        }
        #endregion
        
    }
}
