/*
 * Base entity for inspection standards. It holds name, version, engineering version, remark,
 * state, effective period, inspection type and an optional customer, with the customer's name read
 * through the reference. The constructor marks each new instance as a draft that takes effect from
 * the current moment. The config adds two rules. The first fails an entity whose end time comes
 * before its start time. The second requires the version to be a plain decimal number.
 */
using System;
using System.Text.RegularExpressions;
using CYVIVO.Core.Inspections;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 检验标准
    /// </summary>
    [Label("检验标准")]
    [RootEntity]
    [Serializable]
    public class InspectionStandardBase : DataEntity, IStateEntity
    {
        protected InspectionStandardBase()
        {
            // DateTime.Now is local time including the time of day, while the end time below is
            // declared with a date-only part.
            EffectiveStartTime = DateTime.Now;
            this.State = State.Draft;
        }
        [Required]
        [Label("检验标准名称")]
        [MaxLength(200)]
        public static readonly Property<String> NameProperty = P<InspectionStandardBase>.Register(e => e.Name);

        public String Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        [Required]
        [Label("检验标准版本")]
        public static readonly Property<String> VersionProperty = P<InspectionStandardBase>.Register(e => e.Version);

        public String Version
        {
            get { return this.GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }

        [Label("工程版本")]
        public static readonly Property<String> EngVersionProperty = P<InspectionStandardBase>.Register(e => e.EngVersion);

        public String EngVersion
        {
            get { return this.GetProperty(EngVersionProperty); }
            set { this.SetProperty(EngVersionProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<InspectionStandardBase>.Register(e => e.Remark);

        public String Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<InspectionStandardBase>.Register(e => e.State);

        public State State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        [Label("生效开始时间")]
        public static readonly Property<DateTime> EffectiveStartTimeProperty = P<InspectionStandardBase>.Register(e => e.EffectiveStartTime);

        public DateTime EffectiveStartTime
        {
            get { return this.GetProperty(EffectiveStartTimeProperty); }
            set { this.SetProperty(EffectiveStartTimeProperty, value); }
        }

        [Label("失效结束时间")]
        public static readonly Property<DateTime?> EffectiveEndTimeProperty = P<InspectionStandardBase>.Register(e => e.EffectiveEndTime, new PropertyMetadata<DateTime?>() { DateTimePart = DateTimePart.Date });

        public DateTime? EffectiveEndTime
        {
            get { return this.GetProperty(EffectiveEndTimeProperty); }
            set { this.SetProperty(EffectiveEndTimeProperty, value); }
        }


        /// <summary>
        /// Nullable type with Required: a standard with no inspection type fails validation.
        /// </summary>
        [Required]
        [Label("检验类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<InspectionStandardBase>.Register(e => e.InspectionType);

        public InspectionType? InspectionType
        {
            get { return this.GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<InspectionStandardBase>.RegisterRefId(e => e.CustomerId);

        /// <summary>
        /// 数据实体ID（引用属性）。
        /// </summary>
        public Double? CustomerId
        {
            get { return this.GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Customer> CustomerProperty = P<InspectionStandardBase>.RegisterRef(e => e.Customer, CustomerIdProperty);

        public Customer Customer
        {
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        [Label("客户名称")]
        public static readonly Property<String> CustomerNameProperty = P<InspectionStandardBase>.RegisterView(e => e.CustomerName, p => p.Customer.Name);

        public String CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
        }
    }

    internal class InspectionStandardBaseConfig : EntityConfig<InspectionStandardBase>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.AddRule(new HandlerRule()
            {
                Handler = (o, e) =>
                {
                    InspectionStandardBase entity = (InspectionStandardBase)o;
                    DateTime EffectiveStartTime = entity.EffectiveStartTime;
                    DateTime? EffectiveEndTime = entity.EffectiveEndTime;
                    // A null end skips the check, so open-ended standards pass. Only a start
                    // strictly later than the end fails, so equal values pass. If the end holds
                    // only a date at midnight, a start at 10:30 on that same day is later and
                    // fails.
                    if (EffectiveEndTime != null && EffectiveStartTime > EffectiveEndTime)
                        e.BrokenDescription = "失效时间（生效结束时间）不能小于生效开始时间".L10N();
                }
            });

            // The pattern allows an optional leading minus, digits, and an optional dot followed
            // by digits. For example, "1", "-2" and "3.10" pass, while "v1", "1.2.3", ".5" and
            // "1." fail.
            rules.AddRule(InspectionStandardBase.VersionProperty, new RegexMatchRule()
            {
                Regex = new Regex(@"^(-)?\d+(\.\d+)?$"),
                MessageBuilder = o => "版本号只能是数值".L10N()
            });
        }
    }

}
