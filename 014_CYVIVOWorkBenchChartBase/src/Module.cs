/*
 * Domain module entry point; Initialize receives the app but performs no setup.
 */
using CYVIVO.Modules;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchChartBase
{
    internal class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {


        }
    }
}
