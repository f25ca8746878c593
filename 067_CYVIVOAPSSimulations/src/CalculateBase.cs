/*
 * Converts between quantity, SAM per unit, efficiency and duration, treating SAM as seconds per
 * unit and durations as hours, and scales a duration down to one transfer batch.
 */
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.Simulations
{
    public static class CalculateBase
    {
        #region 标准产能计算基础
        /// <summary>
        /// 标准产能计算
        /// </summary>
        /// <param name="pt">工艺类型</param>
        /// <param name="SAM">sam时间</param>
        /// <param name="amount">生产数量</param>
        /// <param name="wns">波峰个数</param>
        /// <param name="eff">生产效率</param>
        /// <returns></returns>
        public static double CalculateDuration(AlgorithmMarking pt, double SAM, double amount, int wns = 0, double eff = 1)
        {
            // Example: 100 units at SAM 36 and eff 0.5 give 100*36/0.5/3600 = 2 hours.
            return amount * SAM / eff / 3600d;
        }

        public static double CalculateEff(double duration, double amount, double SAM)
        {
            return amount * (SAM / 3600d) / duration;
        }

        public static double CalculateAmount(AlgorithmMarking pt, double duration, double SAM, int wns = 0, double eff = 1)
        {
            var amount = duration * 3600d * eff / SAM;
            
            return amount;
        }

        public static double CalculateTransferBatch(double duration, double detailPlanAmount, double detailTransferBatch)
        {
            // A duration of 10 for 100 planned units with a batch of 20 becomes 10/100*20 = 2, and
            // when the plan is not larger than the batch the duration is returned unchanged.
            if (detailPlanAmount > detailTransferBatch)
            {
                duration = duration / detailPlanAmount * detailTransferBatch;
            }
            return duration;
        }
        #endregion
    }
}
