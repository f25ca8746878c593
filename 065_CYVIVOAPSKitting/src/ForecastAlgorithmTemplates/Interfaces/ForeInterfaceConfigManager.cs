/*
 * Holds the pluggable handlers of the forecast pipeline: pre-process, demand and supply sorting,
 * execution steps and output. Each handler is created through ReflectionHelper from a default
 * type, and subclasses can override either factory method to supply other implementations.
 */
using System.Collections.Generic;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Impls;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Impls.Assigns;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces
{
    public class ForeInterfaceConfigManager
    {
        public IForecastPreProcess PreProcessHandle { get; set; }
        public IForecastDemandSorting DemandSortingHandle { get; set; }
        public IForecastSupplySorting SupplySortingHandle { get; set; }
        public List<IForecastExecute> ExecuteHandleList { get; set; }
        public IForecastOutput OutputHandle { get; set; }
                
        public virtual void GenerateInitMonitorHandle()
        {
            this.PreProcessHandle = ReflectionHelper.CreateInstance<IForecastPreProcess>(typeof(ForePreProcess));
            this.OutputHandle = ReflectionHelper.CreateInstance<IForecastOutput>(typeof(DefaultForeOutput));
            this.DemandSortingHandle = ReflectionHelper.CreateInstance<IForecastDemandSorting>(typeof(DefaultForeDemandSorting));
            this.SupplySortingHandle = ReflectionHelper.CreateInstance<IForecastSupplySorting>(typeof(DefaultForeSupplySorting));
        }

        /// <summary>
        /// Replaces the execute list on each call; by default it holds a single ForecastExecute.
        /// </summary>
        public virtual void GenerateMonitorHandle()
        {
            this.ExecuteHandleList = new List<IForecastExecute>();
            this.ExecuteHandleList.Add(ReflectionHelper.CreateInstance<IForecastExecute>(typeof(ForecastExecute)));
        }
    }
}
