/*
 * Sets a dependency property to a text's translation now, and again on the element's dispatcher
 * whenever the resource service reports a culture change.
 */
using System.Windows;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 界面文本的本地化：依赖属性设为文本的翻译，语言改变时重新翻译
    /// </summary>
    public static class ResourceBindingExtension
    {
        public static void SetResourceBinding(this DependencyObject element, DependencyProperty property, string text)
        {
            element.SetValue(property, text.L10N());
            AppRuntime.ResourceService.CultureChanged += (s, e) => element.Dispatcher.Invoke(() => element.SetValue(property, text.L10N()));
        }
    }
}
