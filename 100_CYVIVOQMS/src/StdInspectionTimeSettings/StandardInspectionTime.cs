/*
 * Defines the stored standard inspection time, in hours, for one quality category, kept in table
 * QMS_STD_INSP_TIME, together with its configuration class. The entity holds a weak reference to
 * QualityCategory by id. It exposes the category's code and name as read-only view properties that
 * follow that reference. The config class maps the entity to the table and adds one validation
 * rule: a time, when present, must be greater than zero, and an empty time is accepted.
 */
using System;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


namespace CYVIVO.QMS.StdInspectionTimeSettings
{
    /// <summary>
    /// 标准检验时间设置
    /// </summary>
    [Serializable]
    [RootEntity, CriteriaQuery]
    [Label("标准检验时间设置")]
    public class StandardInspectionTime : DataEntity
    {
        #region 标准检验时间

        /// <summary>
        /// 质量分类记录的标准检验时间
        /// </summary>
        [Label("标准检验时间(小时)")]
        public static readonly Property<decimal?> ConfigInspetionTimeProperty = P<StandardInspectionTime>.Register(e => e.ConfigInspetionTime);

        /// <summary>
        /// 质量分类记录的标准检验时间
        /// </summary>
        public decimal? ConfigInspetionTime
        {
            get { return GetProperty(ConfigInspetionTimeProperty); }
            set { SetProperty(ConfigInspetionTimeProperty, value); }
        }
        #endregion

        #region 质量分类编码
        /// <summary>
        /// 质量分类属性
        /// </summary>
        [Label("质量分类")]
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<StandardInspectionTime>.RegisterRefId(e => e.QualityCategoryId, ReferenceType.Weak);

        /// <summary>
        /// Registered against QualityCategoryIdProperty, so the QualityCategory object and
        /// QualityCategoryId read and write one stored reference. The code and name view properties
        /// below read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<StandardInspectionTime>.RegisterRef(e => e.QualityCategory, QualityCategoryIdProperty);
        /// <summary>
        /// 质量分类编码
        /// </summary>
        [Label("质量分类编码")]
        public static readonly Property<string> QualityCategoryCodeProperty = P<StandardInspectionTime>.RegisterView(e => e.QualityCategoryCode, p => p.QualityCategory.Code);


        /// <summary>
        /// 分类属性。
        /// </summary>
        public double QualityCategoryId
        {
            // The reference id is cast to double, the same type as QualityCategory.Id. The
            // controller compares this value with the existing category ids to find settings whose
            // category is gone.
            get { return (double)GetRefId(QualityCategoryIdProperty); }
            set { SetRefId(QualityCategoryIdProperty, value); }
        }

        /// <summary>
        /// 分类属性。
        /// </summary>
        public QualityCategory QualityCategory
        {
            get { return GetRefEntity(QualityCategoryProperty); }
            set { SetRefEntity(QualityCategoryProperty, value); }
        }

        /// <summary>
        /// 质量分类编码
        /// </summary>
        public string QualityCategoryCode
        {
            // Read-only, with no setter. The value follows the QualityCategory.Code path given at
            // registration, so it changes only when the reference points at another category.
            get { return GetProperty(QualityCategoryCodeProperty); }
        }

        #endregion

        #region 质量分类名称
        /// <summary>
        /// 质量分类名称
        /// </summary>
        [Label("质量分类名称")]
        public static readonly Property<string> QualityCategoryNameProperty = P<StandardInspectionTime>.RegisterView(e => e.QualityCategoryName, p => p.QualityCategory.Name);

        /// <summary>
        /// 质量分类名称
        /// </summary>
        public string QualityCategoryName
        {
            get { return GetProperty(QualityCategoryNameProperty); }
        }
        #endregion

    }

    internal class StandardInspectionTimeConfig : EntityConfig<StandardInspectionTime>
    {
        #region 额外的校验规则
        /// <summary>
        /// The base rules are kept, and one handler rule for the time value is added after them.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    var entity = o.CastTo<StandardInspectionTime>();
                    // A missing time passes, because the check runs only when a value is present.
                    // For example, null passes, 0 or -1.5 sets the broken description, and 2.5
                    // passes.
                    if (entity.ConfigInspetionTime.HasValue)
                    {
                        if (entity.ConfigInspetionTime.Value <= 0)
                        {
                            // The message names the category through the QualityCategory
                            // reference, not through the QualityCategoryName view property.
                            e.BrokenDescription = "{0}的标准检验时间必须大于0".L10nFormat(entity.QualityCategory.Name);
                        }
                    }
                }
            });
        }
        #endregion

        #region 配置

        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_STD_INSP_TIME").MapAllProperties();
            Meta.EnablePhantoms();
        }
        #endregion

    }
}
