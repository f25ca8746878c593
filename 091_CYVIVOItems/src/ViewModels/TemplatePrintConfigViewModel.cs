/*
 * A view model that carries one print-template string, exposed through a registered Property in
 * the same way as the entity properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;


namespace CYVIVO.Items.ViewModels {
#region Entity

    /// <summary>
    /// 打印模板
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("打印模板")]
    public class TemplatePrintConfigViewModel : ViewModel {

        /// <summary>
        /// 打印模板
        /// </summary>
        [Label("打印模板")]
        public static readonly Property<string> TemplateProperty = P<TemplatePrintConfigViewModel>.Register(e => e.Template);

        public string Template {
            get { return GetProperty(TemplateProperty); }
            set { SetProperty(TemplateProperty, value); }
        }
    }

#endregion Entity
}
