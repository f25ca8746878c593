/*
 * Supplies the pre-processing step of the forecast pipeline as a no-op: PreProcess accepts the
 * template and leaves it unchanged.
 */
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces;
using CYVIVO.Items;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Impls.Assigns
{
    public class ForePreProcess : IForecastPreProcess
    {
        public void PreProcess(ForecastTemplate forecastTemplate)
        {
        }
    }
}
