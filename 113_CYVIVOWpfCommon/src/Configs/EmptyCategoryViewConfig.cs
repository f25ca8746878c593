/*
 * Configures the DefaultCategory view to show only its Name property, in declared order.
 */
using CYVIVO.Common.Configs;
using System.Linq.Expressions;

namespace CYVIVO.Wpf.Common.Configs {
  class EmptyCategoryViewConfig: WPFViewConfig<DefaultCategory> {
    protected override void ConfigView() {
      using (View.OrderProperties()) {
        View.Property(p => p.Name).Show();
      }
    }
  }
}
