/*
 * Defines the stored value of the model-type configuration. It holds one managed string property,
 * ModelType, and Display returns that string as the value's text. The companion entity config
 * declares ModelType as required.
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
    [Label("工装设备型号类型")]
    public class FixtureTaskModelConfigValue : ConfigValue
    {
        [Label("设备型号类型")]
        public static readonly Property<string> ModelTypeProperty = P<FixtureTaskModelConfigValue>.Register(e => e.ModelType);

        public string ModelType
        {
            get { return GetProperty(ModelTypeProperty); }
            set { this.SetProperty(ModelTypeProperty, value); }
        }
        public override string Display()
        {
            return ModelType;
        }
    }
    class FixtureTaskModelConfigValueConfig : EntityConfig<FixtureTaskModelConfigValue>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The configuration's default value leaves ModelType unassigned, so the default fails
            // this rule until a model type is entered.
            rules.AddRule(FixtureTaskModelConfigValue.ModelTypeProperty, new RequiredRule());
        }
    }

}
