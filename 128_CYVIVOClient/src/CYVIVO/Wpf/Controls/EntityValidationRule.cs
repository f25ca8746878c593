/*
 * A WPF binding validation rule. It validates the whole bound entity and turns only the broken
 * rules for the bound property into one error.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Wpf.Controls
{
    /// <summary>
    /// 绑定的验证规则：值写回实体之后，按实体的验证规则检查绑定的属性，违反的规则作为控件的验证错误
    /// </summary>
    public class EntityValidationRule : System.Windows.Controls.ValidationRule
    {
        /// <summary>
        /// A shared instance is enough because the rule keeps no fields.
        /// </summary>
        public static readonly EntityValidationRule Instance = new EntityValidationRule();

        /// <summary>
        /// With the UpdatedValue step, WPF passes the BindingExpression instead of the raw value,
        /// and Validate relies on this. The true argument also runs the rule when the target is
        /// updated from the source.
        /// </summary>
        public EntityValidationRule() : base(ValidationStep.UpdatedValue, true) { }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var expression = value as BindingExpression;
            // ResolvedSource is preferred, and DataItem is the fallback.
            var entity = (expression?.ResolvedSource ?? expression?.DataItem) as Entity;
            var name = expression?.ResolvedSourcePropertyName;
            // A non-entity source, or a binding with no resolved property name, counts as valid.
            if (entity == null || name == null) return ValidationResult.ValidResult;
            var broken = EntityValidator.Validate(entity).Where(b => b.Property?.Name == name).ToList();
            // Several broken rules on one property are joined with line breaks into one message.
            return broken.Count == 0 ? ValidationResult.ValidResult : new ValidationResult(false, string.Join("\n", broken.Select(b => b.Description)));
        }
    }
}
