/*
 * Abstract configuration value that names a print template for a module, referenced by a nullable
 * double id. Display shows the template's file name, or "NIL" when no template entity is set.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;

namespace CYVIVO.Common.Prints.Configs
{
	/// <summary>
	/// 模块打印模板配置
	/// </summary>
	[Serializable]
	[RootEntity]
	public abstract class ModulePrintTemplateConfigValue : ConfigValue
	{
		/// <summary>
		/// 打印模板Id
		/// </summary>
		public static readonly IRefIdProperty TemplateIdProperty = P<ModulePrintTemplateConfigValue>.RegisterRefId<double>(e => e.TemplateId);
		/// <summary>
		/// 打印模板
		/// </summary>
		public static readonly RefEntityProperty<PrintTemplate> TemplateProperty = P<ModulePrintTemplateConfigValue>.RegisterRef<PrintTemplate>(e => e.Template, TemplateIdProperty);

		/// <summary>
		/// 打印模板Id
		/// </summary>
		public double? TemplateId
		{
			// Unlike most reference ids in these entities, this one is nullable, so a module can
			// have no template assigned.
			get { return GetRefId(TemplateIdProperty); }
			set { SetRefId(TemplateIdProperty, value); }
		}

		/// <summary>
		/// 打印模板
		/// </summary>
		public PrintTemplate Template
		{
			get { return GetRefEntity(TemplateProperty); }
			set { SetRefEntity(TemplateProperty, value); }
		}

		/// <summary>
		/// 重载方法
		/// </summary>
		/// <returns></returns>
		public override string Display()
		{
			// Reads the template through its reference; when it is null the fixed text "NIL" is
			// shown instead of a file name.
			return this.Template == null ? "NIL" : this.Template.FileName;
		}
	}
}
