/*
 * Configures validation for the inspection standard detail base entity; AddValidations only passes
 * the declarer on to the base configuration and adds no rules of its own.
 */
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// InspectionStandardDetail 质量标准-质检标准表体的配置基类
    /// </summary>
    internal class InspectionStandardDetailBaseConfig : EntityConfig<InspectionStandardDetailBase>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
        }
    }
}
