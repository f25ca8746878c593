/*
 * Declares the ModuleConfigCriteria view config without adding any settings of its own.
 */
using CYVIVO.Common.Configs.Module;

namespace CYVIVO.Wpf.Common.Configs {
  class ModuleConfigCriteriaViewConfig : WPFViewConfig<ModuleConfigCriteria> {
  }
}
