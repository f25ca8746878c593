/*
 * Describes one configurable header field for declaration drafts: its name, description, source,
 * input restriction, default value and required flag. Rows are root entities queried by criteria.
 * DeclaraFormController.VerifyDeclaraFormConfiguration checks a list of these rows: any row whose
 * restriction is Number must have a default value that parses as a decimal.
 */
using System;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment.DeclaraForms.Enums;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.DeclaraForms
{
    /// <summary>
    /// 报关单表头信息配置清单
    /// </summary>
    [Serializable]
    [CriteriaQuery]
    [RootEntity]
    [Label("报关草单表头信息配置清单")]
    public class DeclaraFormConfiguration : DataEntity
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DeclaraFormConfiguration()
        {
            // A new row is manually entered, free text and optional, so it passes the controller's
            // check until its restriction is changed to Number.
            this.FiledSource = FiledSource.ManualInput;
            this.InputRestriction = InputRestriction.Text;
            this.IsRequired = YesNo.No;
        }

        #region 属性
        #region FieldName
        /// <summary>
        /// 字段名称属性
        /// </summary>
        [Required]
        [Label("字段名称")]
        public static readonly Property<string> FieldNameProperty = P<DeclaraFormConfiguration>.Register<string>(e => e.FieldName);
        /// <summary>
        /// 获取或设置字段名称
        /// </summary>
        public string FieldName
        {
            // Required, but unlike DeclaraForm.No it carries no NotDuplicate rule, so two rows may
            // share a name.
            get { return GetProperty(FieldNameProperty); }
            set { SetProperty(FieldNameProperty, value); }
        }
        #endregion
        #region FiledDescription
        /// <summary>
        /// 字段描述属性
        /// </summary>
        [MaxLength(400)]
        [Label("字段描述")]
        public static readonly Property<string> FiledDescriptionProperty = P<DeclaraFormConfiguration>.Register<string>(e => e.FiledDescription);
        /// <summary>
        /// 获取或设置字段描述
        /// </summary>
        public string FiledDescription
        {
            // Limited to 400 characters by MaxLength.
            get { return GetProperty(FiledDescriptionProperty); }
            set { SetProperty(FiledDescriptionProperty, value); }
        }
        #endregion
        #region FiledSource
        /// <summary>
        /// 字段来源属性
        /// </summary>
        [Label("字段来源")]
        [DefaultValue(1)]
        public static readonly Property<FiledSource> FiledSourceProperty = P<DeclaraFormConfiguration>.Register<FiledSource>(e => e.FiledSource);
        /// <summary>
        /// 获取或设置字段来源
        /// </summary>
        public FiledSource FiledSource
        {
            // The constructor always assigns ManualInput, whatever the attribute on the property
            // states.
            get { return GetProperty(FiledSourceProperty); }
            set { SetProperty(FiledSourceProperty, value); }
        }
        #endregion
        #region InputRestriction
        /// <summary>
        /// 录入限制属性
        /// </summary>
        [Label("录入限制")]
        public static readonly Property<InputRestriction> InputRestrictionProperty = P<DeclaraFormConfiguration>.Register<InputRestriction>(e => e.InputRestriction);
        /// <summary>
        /// 获取或设置录入限制
        /// </summary>
        public InputRestriction InputRestriction
        {
            // Only the Number value triggers the default-value check in
            // VerifyDeclaraFormConfiguration; Text rows are never checked.
            get { return GetProperty(InputRestrictionProperty); }
            set { SetProperty(InputRestrictionProperty, value); }
        }
        #endregion
        #region DefaultValue
        /// <summary>
        /// 默认值属性
        /// </summary>
        [Label("默认值")]
        public static readonly Property<string> DefaultValueProperty = P<DeclaraFormConfiguration>.Register<string>(e => e.DefaultValue);
        /// <summary>
        /// 获取或设置默认值
        /// </summary>
        public string DefaultValue
        {
            // Stored as a string for every restriction. Under Number, null fails with the
            // empty-value message. Both "" and "abc" fail decimal.TryParse with the must-be-number
            // message, while "12.5" passes.
            get { return GetProperty(DefaultValueProperty); }
            set { SetProperty(DefaultValueProperty, value); }
        }
        #endregion
        #region IsRequired
        /// <summary>
        /// 是否必填属性
        /// </summary>
        [Label("是否必填")]
        public static readonly Property<YesNo> IsRequiredProperty = P<DeclaraFormConfiguration>.Register<YesNo>(e => e.IsRequired);
        /// <summary>
        /// 获取或设置是否必填
        /// </summary>
        public YesNo IsRequired
        {
            // Defaults to No in the constructor.
            get { return GetProperty(IsRequiredProperty); }
            set { SetProperty(IsRequiredProperty, value); }
        }
        #endregion

        #endregion
    }
}
