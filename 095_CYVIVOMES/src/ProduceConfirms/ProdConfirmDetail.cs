/*
 * Defines one confirmation item that belongs to a parent ProduceConfirm, and each value lives in a
 * registered managed property read and written through GetProperty/SetProperty rather than a
 * backing field. Besides the required category and item text, it holds several nullable answer
 * fields: result, number, yes/no, date, text, have/have-not and a choice. The choice can be set
 * directly or derived from a string reference id, which ProdConfirmDetailSubmitting parses into
 * TemplatureChoice before saving. Two read-only view properties reach through the parent reference
 * for the parent's enterprise and state, so they depend on ProduceConfirmId pointing at a loaded
 * parent.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.PrenatalPreparas.Enums;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProduceConfirms.Enum;
using CYVIVO.MES.ProduceConfirms.Common.Entity;
using CYVIVO.ZENNOTIA.BaseData.Enums;



namespace CYVIVO.MES.ProduceConfirms
{
    /// <summary>
    /// 确认项目明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("确认项目")]
    [DisplayMember(nameof(ConfirmType))]
    public class ProdConfirmDetail : DataEntity
    {
        /// <summary>
        /// 确认类型
        /// </summary>
        [Required]
        [Label("确认类别")]
        public static readonly Property<ConnfirmTypeEnum> ConfirmTypeProperty = P<ProdConfirmDetail>.Register(e => e.ConfirmType);
        /// <summary>
        /// Required category of the item; being a non-nullable enum, it reads as the enum's default
        /// value until set.
        /// </summary>
        public ConnfirmTypeEnum ConfirmType
        {
            get { return GetProperty(ConfirmTypeProperty); }
            set { SetProperty(ConfirmTypeProperty, value); }
        }
        /// <summary>
        /// 确认项目
        /// </summary>
        [Required]
        [Label("确认项目")]
        public static readonly Property<string> ConfirmProjectProperty = P<ProdConfirmDetail>.Register(e => e.ConfirmProject);
        public string ConfirmProject
        {
            get { return GetProperty(ConfirmProjectProperty); }
            set { SetProperty(ConfirmProjectProperty, value); }
        }
        /// <summary>
        /// 标准
        /// </summary>
        [Label("标准")]
        public static readonly Property<string> StandardProperty = P<ProdConfirmDetail>.Register(e => e.Standard);
        public string Standard
        {
            get { return GetProperty(StandardProperty); }
            set { SetProperty(StandardProperty, value); }
        }
        /// <summary>
        /// 确认结果
        /// </summary>
        [Label("确认结果")]
        public static readonly Property<ConfirmResult?> ConfirmResultProperty = P<ProdConfirmDetail>.Register(e => e.ConfirmResult);
        /// <summary>
        /// The answer fields from here on are all nullable, so an item left unanswered stays null
        /// instead of taking a default value.
        /// </summary>
        public ConfirmResult? ConfirmResult
        {
            get { return GetProperty(ConfirmResultProperty); }
            set { SetProperty(ConfirmResultProperty, value); }
        }
        /// <summary>
        /// 数值
        /// </summary>
        [Label("数值")]
        public static readonly Property<decimal?> ConfirmValueProperty = P<ProdConfirmDetail>.Register(e => e.ConfirmValue);
        public decimal? ConfirmValue
        {
            get { return GetProperty(ConfirmValueProperty); }
            set { SetProperty(ConfirmValueProperty, value); }
        }

        /// <summary>
        /// 生产确认清单
        /// </summary>
        [Label("生产确认清单")]
        public static readonly IRefIdProperty ProduceConfirmIdProperty = P<ProdConfirmDetail>.RegisterRefId(d => d.ProduceConfirmId, ReferenceType.Parent);
        /// <summary>
        /// Parent reference; the getter casts what GetRefId returns to double, so the stored id
        /// must convert to a double or the read throws.
        /// </summary>
        public double ProduceConfirmId
        {
            get { return (double)GetRefId(ProduceConfirmIdProperty); }
            set { SetRefId(ProduceConfirmIdProperty, value); }
        }
        /// <summary>
        /// Navigation to the parent, registered against ProduceConfirmIdProperty; the two view
        /// properties at the end of the class read through it.
        /// </summary>
        public static readonly RefEntityProperty<ProduceConfirm> ProduceConfirmProperty = P<ProdConfirmDetail>.RegisterRef(d => d.ProduceConfirm, ProduceConfirmIdProperty);
        public ProduceConfirm ProduceConfirm
        {
            get { return GetRefEntity(ProduceConfirmProperty); }
            set { SetRefEntity(ProduceConfirmProperty, value); }
        }

        /// <summary>
        /// 是否,lookup选项组
        /// </summary>
        [Label("是否")]
        public static readonly Property<YesNo?> WhetherProperty = P<ProdConfirmDetail>.Register(e => e.Whether);
        /// <summary>
        /// Whether and HaveNot share the YesNo? type and differ only by label, so the two are kept
        /// as separate values.
        /// </summary>
        public YesNo? Whether
        {
            get { return GetProperty(WhetherProperty); }
            set { SetProperty(WhetherProperty, value); }
        }
        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime?> DateProperty = P<ProdConfirmDetail>.Register(e => e.Date);
        public DateTime? Date
        {
            get { return GetProperty(DateProperty); }
            set { SetProperty(DateProperty, value); }
        }
        /// <summary>
        /// 文本选项
        /// </summary>
        [Label("文本")]
        public static readonly Property<string> TextProperty = P<ProdConfirmDetail>.Register(e => e.Text);
        public string Text
        {
            get { return GetProperty(TextProperty); }
            set { SetProperty(TextProperty, value); }
        }

        /// <summary>
        /// 有无，lookup选项组
        /// </summary>
        [Label("有无")]
        public static readonly Property<YesNo?> HaveNotProperty = P<ProdConfirmDetail>.Register(e => e.HaveNot);
        public YesNo? HaveNot
        {
            get { return GetProperty(HaveNotProperty); }
            set { SetProperty(HaveNotProperty, value); }
        }

        /// <summary>
        /// 选择
        /// </summary>
        [Label("选择")]
        public static readonly Property<TemplatureChoice?> TemplatureChoiceProperty = P<ProdConfirmDetail>.Register(e => e.TemplatureChoice);
        /// <summary>
        /// Stored choice value that ProdConfirmDetailSubmitting overwrites on every insert or
        /// update from TemplatureChoiceInfoId, so a value set here directly does not survive a
        /// save.
        /// </summary>
        public TemplatureChoice? TemplatureChoice
        {
            get { return GetProperty(TemplatureChoiceProperty); }
            set { SetProperty(TemplatureChoiceProperty, value); }
        }

        /// <summary>
        /// 选择
        /// </summary>
        [Label("选择")]
        public static readonly IRefIdProperty TemplatureChoiceInfoIdProperty = P<ProdConfirmDetail>.RegisterRefId(d => d.TemplatureChoiceInfoId);
        /// <summary>
        /// Nullable string reference id with no column of its own, since ProdConfirmDetailConfig
        /// leaves it out of the table mapping; it reaches storage only by being parsed into
        /// TemplatureChoice on submit.
        /// </summary>
        public string TemplatureChoiceInfoId
        {
            get { return (string)GetRefNullableIdObject(TemplatureChoiceInfoIdProperty); }
            set { SetRefNullableId(TemplatureChoiceInfoIdProperty, value); }
        }

        public static readonly RefEntityProperty<TemplatureChoiceInfo> TemplatureChoiceInfoProperty = P<ProdConfirmDetail>.RegisterRef(d => d.TemplatureChoiceInfo, TemplatureChoiceInfoIdProperty);
        public TemplatureChoiceInfo TemplatureChoiceInfo
        {
            get { return GetRefEntity(TemplatureChoiceInfoProperty); }
            set { SetRefEntity(TemplatureChoiceInfoProperty, value); }
        }

        /// <summary>
        /// 确认部门
        /// </summary>
        [Label("确认部门")]
        public static readonly Property<ConfirmEnterpriseEnum> ConfirmEnterpriseViewProperty = P<ProdConfirmDetail>.RegisterView(d => d.ConfirmEnterpriseView, p => p.ProduceConfirm.ConfirmEnterprise);
        /// <summary>
        /// Read-only view with no setter; its value comes from ProduceConfirm.ConfirmEnterprise on
        /// the parent.
        /// </summary>
        public ConfirmEnterpriseEnum ConfirmEnterpriseView
        {
            get { return this.GetProperty(ConfirmEnterpriseViewProperty); }
        }

        /// <summary>
        /// 确认状态
        /// </summary>
        [Label("确认状态")]
        public static readonly Property<ProConfirmState> ConfirmStateProperty = P<ProdConfirmDetail>.RegisterView(d => d.ConfirmState, p => p.ProduceConfirm.ConfirmState);
        /// <summary>
        /// Read-only view of the parent's ConfirmState, giving the item the state of its parent.
        /// </summary>
        public ProConfirmState ConfirmState
        {
            get { return GetProperty(ConfirmStateProperty); }
        }
    }
}
