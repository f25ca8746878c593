/*
 * Defines the stored value of the box-type configuration. It holds one managed string property,
 * BoxType, and Display returns that string as the value's text. The companion entity config
 * declares BoxType as required.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.EMS.Fixtures.Configs
{
    [Serializable]
    [RootEntity]
    [Label("工装车周转箱类型")]
    public class FixtureTaskCarConfigValue : ConfigValue
    {
        [Label("工装车周转箱类型")]
        public static readonly Property<string> BoxTypeProperty = P<FixtureTaskCarConfigValue>.Register(e => e.BoxType);

        public string BoxType
        {
            get { return GetProperty(BoxTypeProperty); }
            set { this.SetProperty(BoxTypeProperty, value); }
        }

        public override string Display()
        {
            return BoxType;
        }
    }

    class FixtureTaskCarConfigValueConfig : EntityConfig<FixtureTaskCarConfigValue>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The configuration's default value leaves BoxType unassigned, so the default fails
            // this rule until a box type is entered.
            rules.AddRule(FixtureTaskCarConfigValue.BoxTypeProperty, new RequiredRule());
        }
    }
}
