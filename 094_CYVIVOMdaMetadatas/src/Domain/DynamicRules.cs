/*
 * Dynamic rules let a platform validation rule be attached to a property by name, with a JSON
 * parameter script. Init binds the property and the script. At validation time, Validate fills in
 * the property if the caller left it empty, builds a new platform rule through CreateRule, and
 * lets that rule check the entity. Each rule reads its parameter under its own short name, so
 * MaxLengthDynamicRule takes 50 from {"MaxLength":50}. DynamicEntityValidationRule adapts any
 * IEntityRule to IRule by forwarding Check and Scope.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CYVIVO.Mda.Metadatas.Domain
{
	/// <summary>
	/// 动态规则：在元数据中按属性配置（规则名 + 参数脚本），运行时绑定到属性
	/// </summary>
	public abstract class DynamicRule : ValidationRule, IEntityRule
	{
		/// <summary>
		/// 规则所属的属性
		/// </summary>
		public IManagedProperty Property { get; private set; }

		/// <summary>
		/// 参数脚本，如 {"MaxLength":50}
		/// </summary>
		public string Script { get; private set; }

		/// <summary>
		/// 规则名：类型名去掉 DynamicRule 后缀（RequiredDynamicRule → Required）
		/// </summary>
		public static string GetRuleName(Type ruleType)
		{
			var name = ruleType.Name;
			// The suffix check is case-sensitive. A type without the suffix keeps its full name as
			// the rule name.
			return name.EndsWith("DynamicRule") ? name.Substring(0, name.Length - "DynamicRule".Length) : name;
		}

		/// <summary>
		/// 绑定属性与参数脚本
		/// </summary>
		public virtual void Init(IManagedProperty property, string script)
		{
			this.Property = property;
			this.Script = script;
		}

		/// <summary>
		/// 脚本中本规则名下的参数；没有脚本时为 null
		/// </summary>
		protected JToken Parameter
		{
			get
			{
				if (string.IsNullOrWhiteSpace(this.Script)) return null;
				// The script is parsed again on every read. A missing key gives null, and a script
				// that is not a JSON object throws from JObject.Parse.
				return JObject.Parse(this.Script)[GetRuleName(this.GetType())];
			}
		}

		/// <summary>
		/// 由被包装的平台规则完成验证
		/// </summary>
		protected abstract IRule CreateRule();

		protected override void Validate(IEntity entity, RuleArgs e)
		{
			// A property already set on RuleArgs takes precedence over the bound one.
			if (e.Property == null) e.Property = this.Property;
			// A new rule is built for each validation, so changes to Script take effect on the
			// next check.
			this.CreateRule().Check(entity, e);
		}
	}

	[DisplayName("非空验证")]
	public class RequiredDynamicRule : DynamicRule
	{
		protected override IRule CreateRule() => new RequiredRule();
	}

	[DisplayName("非重复验证")]
	public class NotDuplicateDynamicRule : DynamicRule
	{
		public NotDuplicateDynamicRule() { this.ConnectToDataSource = true; }

		protected override IRule CreateRule() => new NotDuplicateRule { Property = this.Property };
	}

	[DisplayName("最大长度验证")]
	public class MaxLengthDynamicRule : DynamicRule
	{
		/// <summary>
		/// With no parameter, Max is int.MaxValue, which means no upper bound in practice;
		/// {"MaxLength":50} gives Max 50.
		/// </summary>
		protected override IRule CreateRule() => new StringLengthRangeRule { Max = this.Parameter?.Value<int?>() ?? int.MaxValue };
	}

	[DisplayName("最小长度验证")]
	public class MinLengthDynamicRule : DynamicRule
	{
		/// <summary>
		/// With no parameter, Min is 0, so any length passes the lower bound.
		/// </summary>
		protected override IRule CreateRule() => new StringLengthRangeRule { Min = this.Parameter?.Value<int?>() ?? 0 };
	}

	[DisplayName("最大值验证")]
	public class MaxValueDynamicRule : DynamicRule
	{
		protected override IRule CreateRule() => new NumberRangeRule { Max = ToDouble(this.Parameter) };

		internal static double? ToDouble(JToken token)
		{
			if (token == null || token.Type == JTokenType.Null) return null;
			// Any JValue payload is converted with the invariant culture, so both "1.5" and 1.5
			// become 1.5. A JSON null gives no bound, and an object or array fails the cast.
			return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
		}
	}

	[DisplayName("最小值验证")]
	public class MinValueDynamicRule : DynamicRule
	{
		protected override IRule CreateRule() => new NumberRangeRule { Min = MaxValueDynamicRule.ToDouble(this.Parameter) };
	}

	[DisplayName("正则表达式验证")]
	public class RegularDynamicRule : DynamicRule
	{
		protected override IRule CreateRule()
		{
			var pattern = this.Parameter?.Value<string>();
			// An empty or missing pattern gives a null Regex. A malformed pattern throws
			// ArgumentException from the Regex constructor.
			return new RegexMatchRule { Regex = string.IsNullOrEmpty(pattern) ? null : new Regex(pattern) };
		}
	}

	/// <summary>
	/// 把业务规则（程序中定义的或元数据中配置的）作为验证规则运行
	/// </summary>
	public class DynamicEntityValidationRule : IRule
	{
		private readonly IEntityRule _rule;

		public DynamicEntityValidationRule(IEntityRule rule)
		{
			_rule = rule ?? throw new ArgumentNullException(nameof(rule));
		}

		/// <summary>
		/// 被包装的业务规则
		/// </summary>
		public IEntityRule Rule => _rule;

		public EntityStatusScopes Scope => _rule.Scope;

		public void Check(IEntity entity, RuleArgs e)
		{
			_rule.Check(entity, e);
		}
	}
}
