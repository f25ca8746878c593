/*
 * Adds a Language extension property to flow definitions, with get and set extension methods.
 * FlowInstanceBaseExtController reads it during the duplicate-definition check.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.Domain;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    [CompiledPropertyDeclarer]
    public static class FlowDefinitionExt
    {
        public static readonly Property<Language> LanguageProperty = P<FlowDefinition>.RegisterExtension<Language>("Language", typeof(FlowDefinitionExt));
        public static Language GetLanguage(this FlowDefinition me) => me.GetProperty(LanguageProperty);
        public static void SetLanguage(this FlowDefinition me, string value) => me.SetProperty(LanguageProperty, value);
    }

}
