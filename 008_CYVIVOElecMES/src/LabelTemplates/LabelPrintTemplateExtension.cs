/*
 * Attaches a nullable boolean FixTemplate value to LabelPrintTemplate as a registered extension
 * property, with extension-method accessors that read and write it through the template's property
 * store.
 */
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.LabelTemplates
{
    [CompiledPropertyDeclarer]
    public static class LabelPrintTemplateExtension
    {
        #region FixTemplate

        /// <summary>
        /// 固定规则模板Property
        /// </summary>
        [Label("固定规则模板")]
        public static readonly Property<bool?> FixTemplateProperty = P<LabelPrintTemplate>.RegisterExtension<bool?>("FixTemplate", typeof(LabelPrintTemplateExtension));

        /// <summary>
        /// The result is nullable, so callers must handle null as well as true and false.
        /// </summary>
        public static bool? GetFixTemplate(this LabelPrintTemplate me)
        {
            return me.GetProperty(FixTemplateProperty);
        }

        public static void SetFixTemplate(this LabelPrintTemplate me, bool? value)
        {
            me.SetProperty(FixTemplateProperty, value);
        }

        #endregion

    }
}
