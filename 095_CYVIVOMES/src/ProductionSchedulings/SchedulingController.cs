/*
 * Maps scheduling type names to production process values, and issues new scheduling order numbers
 * from a configured number rule. GetSchedulingProcess is a pure lookup on a fully qualified type
 * name string. GetSchedulingCode reads the order-number config, checks that a barcode rule is set,
 * and then asks NumberRuleController to generate a single number from that rule.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionSchedulings.Configs;
using System.Linq;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// SchedulingController 。
    /// </summary>
    public partial class SchedulingController : DomainController
    {
        /// <summary>
        /// 获取排产工序
        /// </summary>
        /// <returns></returns>
        public virtual SchedulingProcess GetSchedulingProcess(string type)
        {
            // GrassSilk is the fallback, so a null, unknown or differently cased name returns
            // GrassSilk instead of failing. Matching is exact and ordinal, for example
            // "CYVIVO.MES.ProductionSchedulings.TwistingScheduling" gives Twisting.
            var typeProcess = SchedulingProcess.GrassSilk;
            switch (type)
            {
                case "CYVIVO.MES.ProductionSchedulings.TwistingScheduling":
                    typeProcess = SchedulingProcess.Twisting;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.GrasssilkScheduling":
                    typeProcess = SchedulingProcess.GrassSilk;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.KDKScheduling":
                    typeProcess = SchedulingProcess.KDK;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.ColorMasterbatch":
                    typeProcess = SchedulingProcess.ColorMasterbatch;
                    break;
                // The bare "Scheduling" type name maps to Tufting, not to a process of its own.
                case "CYVIVO.MES.ProductionSchedulings.Scheduling":
                    typeProcess = SchedulingProcess.Tufting;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.SupermarketGrassScheduling":
                    typeProcess = SchedulingProcess.SupermarketGrass;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.AdhesiveBacking":
                    typeProcess = SchedulingProcess.AdhesiveBacking;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.RingSpinning":
                    typeProcess = SchedulingProcess.RingSpinning;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.ColorPaste":
                    typeProcess = SchedulingProcess.ColorPaste;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.PlasticDistributor":
                    typeProcess = SchedulingProcess.PlasticDistributor;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.PMaterial":
                    typeProcess = SchedulingProcess.PMaterial;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.MixingMaterials":
                    typeProcess = SchedulingProcess.MixingMaterials;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.PRTBottom":
                    typeProcess = SchedulingProcess.PRTBottom;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.Masterbatch":
                    typeProcess = SchedulingProcess.Masterbatch;
                    break;
                case "CYVIVO.MES.ProductionSchedulings.Granulation":
                    typeProcess = SchedulingProcess.Granulation;
                    break;
            }

            return typeProcess;
        }

        /// <summary>
        /// 获取排产单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetSchedulingCode()
        {
            // The config is always looked up under GrasssilkScheduling, so every process shares
            // one order-number rule.
            var data = ConfigService.GetConfig(new SchedulingNoConfig(), typeof(GrasssilkScheduling));

            // A missing config record and a config with no barcode rule both stop with the same
            // localized validation error before any number is generated.
            if (data == null || data.BacodeRule == null)
                throw new ValidationException("请维护排产单号生成规则数据!".L10N());

            // Requests a count of one number from the rule and takes the first result. If the rule
            // yields nothing, FirstOrDefault returns null instead of throwing.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(data.BacodeRule.Id, 1, null).FirstOrDefault();
        }
    }
}
