/*
 * Declares a root entity that assigns a print template to a process for one print type, such as a
 * product-in slip, a label or a circulation card. Its config adds a uniqueness rule over process,
 * type and template, and maps the entity to TECH_PROC_P_TMP. References are registered as id and
 * entity pairs, so each pair shares one stored value.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs.Enums;
using System;

namespace CYVIVO.Tech.Processs {
	/// <summary>
	/// 工序打印模板
	/// </summary>
    [Serializable]
    [RootEntity]
    public class ProcessPrintTemplate : DataEntity {

		#region Property
		/// <summary>
		/// 工序打印类型
		/// </summary>
		[Label("工序打印类型")]
		public static readonly Property<ProcessPrintTypeEnum> ProcessPrintTypeProperty = P<ProcessPrintTemplate>.Register(e => e.ProcessPrintType);
		/// <summary>
		/// 打印模板
		/// </summary>
		[Label("打印模板")]
		public static readonly IRefIdProperty PrintTemplateIdProperty = P<ProcessPrintTemplate>.RegisterRefId<double>(e => e.PrintTemplateId, ReferenceType.Normal);
		/// <summary>
		/// Bound to PrintTemplateIdProperty; reading or writing either side changes the same stored
		/// reference.
		/// </summary>
		public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<ProcessPrintTemplate>.RegisterRef<PrintTemplate>(e => e.PrintTemplate, PrintTemplateIdProperty);
		/// <summary>
		/// 工序
		/// </summary>
		[Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<ProcessPrintTemplate>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Association);
		public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessPrintTemplate>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        #endregion

        public ProcessPrintTypeEnum ProcessPrintType
        {
            get { return GetProperty(ProcessPrintTypeProperty); }
            set { SetProperty(ProcessPrintTypeProperty, value); }
        }
        public double PrintTemplateId
        {
            get { return (double)GetRefId(PrintTemplateIdProperty); }
            set { this.SetRefId(PrintTemplateIdProperty, value); }
        }
        public PrintTemplate PrintTemplate
        {
            get { return this.GetRefEntity(PrintTemplateProperty); }
            set { this.SetRefEntity(PrintTemplateProperty, value); }
        }
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
    }
    /// <summary>
    /// 工序打印模板配置类
    /// </summary>
    public class ProcessPrintTemplateConfig : EntityConfig<ProcessPrintTemplate>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Uniqueness covers all three properties together, so a process may hold several
            // templates for one type when the templates differ. For process 5 with type
            // SmallLabel, saving template 9 twice fails. Adding template 10 for the same type, or
            // template 9 under ReturnLabel, passes.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { ProcessPrintTemplate.ProcessIdProperty, ProcessPrintTemplate.ProcessPrintTypeProperty, ProcessPrintTemplate.PrintTemplateIdProperty },
                MessageBuilder = e => "当前类型已配置了相同的打印模板。".L10N()
            });
        }
        /// <summary>
        /// 在该方法中配置实体元数据（仅运行一次）
        /// </summary>
        protected override void ConfigMeta()
        {
            // Every registered property, including the enum type and both reference ids, is mapped
            // to a column of TECH_PROC_P_TMP.
            this.Meta.MapTable("TECH_PROC_P_TMP").MapAllProperties()
                .EnablePhantoms();
        }
    }
}
