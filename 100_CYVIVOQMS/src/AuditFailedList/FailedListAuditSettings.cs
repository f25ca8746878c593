/*
 * Root entity that holds the failed-list audit settings for one inspection type. It has a
 * required, non-duplicate code, a required inspection type, a comma-separated string of auditor
 * ids and a child list of auditor rows. The auditor string and the child list describe the same
 * people, and the controller brings the list into line with the string when settings are passed to
 * it. Each property reads and writes through its registered managed property, so the values live
 * in the entity's property store and not in backing fields.
 */
namespace CYVIVO.QMS.AuditFailedList
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Core.Inspections;

    /// <summary>
    /// 不合格审核设置
    /// </summary>
    [LabelAttribute("不合格审核设置")]
    [Serializable]
    [DisplayMember("Code")]
    [RootEntity]
    [CriteriaQuery]
    public class FailedListAuditSettings : DataEntity
    {
        #region 私有属性
        /// <summary>
        /// (string) - 编码
        /// </summary>
        [LabelAttribute("编码")]
        [RequiredAttribute]
        [NotDuplicateAttribute]
        public static readonly Property<string> CodeProperty = P<FailedListAuditSettings>.Register<string>(e => e.Code);

        /// <summary>
        /// (string) - 单据审核人
        /// </summary>
        [LabelAttribute("单据审核人")]
        [MaxLength(2000)]
        public static readonly Property<string> AuditorsProperty = P<FailedListAuditSettings>.Register<string>(e => e.Auditors);

        /// <summary>
        /// (CYVIVO.Core.Inspections.InspectionType) - 检验类型
        /// </summary>
        [LabelAttribute("检验类型")]
        [RequiredAttribute]
        public static readonly Property<InspectionType?> InspecitonTypeProperty = P<FailedListAuditSettings>.Register<InspectionType?>(e => e.InspecitonType);

        /// <summary>
        /// (CYVIVO.QMS.AuditFailedList.FailedListAuditors) - 单据审核人
        /// </summary>
        [LabelAttribute("单据审核人")]
        public static readonly ListProperty<EntityList<FailedListAuditors>> AuditorListProperty = P<FailedListAuditSettings>.RegisterList(e => e.AuditorList);

        #endregion

        #region Properties

        #region public string Code

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        #endregion //Code

        #region public string Auditors

        /// <summary>
        /// 单据审核人
        /// </summary>
        public string Auditors
        {
            get { return GetProperty(AuditorsProperty); }
            set { SetProperty(AuditorsProperty, value); }
        }
        #endregion //Auditors

        #region public CYVIVO.Core.Inspections.InspectionType? InspecitonType

        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType? InspecitonType
        {
            // The type is nullable, but the property is marked required, and the config rejects a
            // second settings row with the same inspection type.
            get { return GetProperty(InspecitonTypeProperty); }
            set { SetProperty(InspecitonTypeProperty, value); }
        }
        #endregion //InspecitonType
        #endregion //属性

        #region Lists

        #region public CYVIVO.Domain.EntityList<CYVIVO.QMS.AuditFailedList.FailedListAuditors> AuditorList

        /// <summary>
        /// 单据审核人
        /// </summary>
        public EntityList<FailedListAuditors> AuditorList
        {
            // The list is loaded lazily from the auditor child rows on first access; the
            // controller adds and removes entries here to match Auditors.
            get { return this.GetLazyList<EntityList<FailedListAuditors>>(AuditorListProperty); }
        }
        #endregion //AuditorList

        #endregion //列表
    }
}
