/*
 * Declares the GlobalConfigCriteria view config without adding any settings of its own.
 */
using CYVIVO.Common.Configs.Global;

namespace CYVIVO.Wpf.Common.Configs {
  class GlobalConfigCriteriaViewConfig : WPFViewConfig<GlobalConfigCriteria> {
  }
}
