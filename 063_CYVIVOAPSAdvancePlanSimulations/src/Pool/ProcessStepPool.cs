/*
 * Loads average process step counts into a map from order type to minimum to maximum, and returns
 * the value whose range covers a given step count. Load must run first, since
 * GetAverageProcessStep reads the map it builds.
 */
using System.Collections.Generic;
using CYVIVO.APS.AdvancePlan.AverageProcessSteps;
using CYVIVO.Services;

namespace CYVIVO.APS.AdvancePlan.Simulations.Pool
{
    public class ProcessStepPool
    {
        #region 属性

        private Dictionary<string, Dictionary<int, Dictionary<int, decimal>>> AverageProcessStepDic { get; set; }

        #endregion

        #region 事件
        /// <summary>
        /// 加载程式平均制程数
        /// </summary>
        public void Load()
        {
            AverageProcessStepDic = new Dictionary<string, Dictionary<int, Dictionary<int, decimal>>>();
            var list = AppRuntime.Service.Resolve<AverageProcessStepController>().GetAverageProcessSteps();
            foreach (AverageProcessStep p in list)
            {
                var orderType = p.OrderType;
                if (!AverageProcessStepDic.ContainsKey(orderType))
                    AverageProcessStepDic[orderType] = new Dictionary<int, Dictionary<int, decimal>>();

                // Bounds are truncated to int, and when several rows share order type, min and max
                // after truncation, only the first is kept.
                var min = (int)p.ProcessMinValue;
                var max = (int)p.ProcessMaxValue;

                if (!AverageProcessStepDic[orderType].ContainsKey(min))
                    AverageProcessStepDic[orderType][min] = new Dictionary<int, decimal>();

                if (!AverageProcessStepDic[orderType][min].ContainsKey(max))
                    AverageProcessStepDic[orderType][min][max] = p.AvgSteps;
            }
        }

        public decimal GetAverageProcessStep(string orderType, int processStep)
        {
            if (AverageProcessStepDic.ContainsKey(orderType))
            {
                // Ranges exclude min and include max, and if ranges overlap the first one found in
                // the dictionaries' enumeration wins. With rows 0 to 10 at 2.5 and 10 to 20 at 4,
                // step 10 returns 2.5 and step 0 returns zero.
                foreach (var min in AverageProcessStepDic[orderType].Keys)
                {
                    if (processStep > min) // 程序平均制成数大于设定的最小制成数
                    {
                        foreach (var max in AverageProcessStepDic[orderType][min].Keys)
                        {
                            if (processStep <= max) // 程序平均制成数小于设定的最大制成数
                            {
                                return AverageProcessStepDic[orderType][min][max];
                            }
                        }
                    }
                }
            }
            return decimal.Zero;
        }
        #endregion
    }
}
