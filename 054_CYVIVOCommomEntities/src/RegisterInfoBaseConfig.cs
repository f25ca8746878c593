/*
 * Configures the registration-info entity: keeps the base validations, adds a rule rejecting a
 * repeated machine-model plus registration-number pair with a localized message, and maps every
 * property to SP_REGISTER.
 */
using System.Linq.Expressions;
using CYVIVO.Commom.Entities;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO;

namespace CYVIVO.Commom.Entities {
	internal class RegisterInfoBaseConfig : EntityConfig<RegisterInfoBase> {

		protected override void AddValidations(IValidationDeclarer rules) {
			base.AddValidations(rules);
			rules.AddRule(new NotDuplicateRule {
				Properties = { RegisterInfoBase.UdiModelProperty, RegisterInfoBase.RegisterNoProperty },
				MessageBuilder = (e)=>"机器型号+注册证号不能重复".L10N()
			});
		}

		protected override void ConfigMeta() {
			Meta.MapTable("SP_REGISTER")
				.MapAllProperties();

		}
	}
}
