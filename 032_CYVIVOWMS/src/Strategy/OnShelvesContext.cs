using CYVIVO.Common.Sort;
using CYVIVO.Domain;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Invertory.Strategy;
using System;
using System.Reflection;

namespace CYVIVO.WMS.Strategy
{
    /// <summary>
    /// 上架策略场景上下文
    /// </summary>
    public class OnShelvesContext
    {
        /// <summary>
        /// 上架策略
        /// </summary>
        private readonly OnShelvesStrategy _strategy;

        /// <summary>
        /// 构造函数
        /// </summary>
        public OnShelvesContext(StrategyType strategyType)
        {
            // The strategy class is found by name: the enum member's text is appended to this
            // class's own namespace, so a StrategyType value must match a class name here exactly,
            // e.g. Strategy01 resolves to CYVIVO.WMS.Strategy.Strategy01.
            string strategy = MethodBase.GetCurrentMethod().DeclaringType.Namespace + "." + strategyType.ToString();
            Type type = Type.GetType(strategy);
            // A class that is missing or not derived from OnShelvesStrategy leaves the field null
            // (Type.GetType or the "as" cast yields null), and the failure only surfaces in
            // GetResult.
            this._strategy = Activator.CreateInstance(type) as OnShelvesStrategy;
        }

        /// <summary>
        /// 获取上架策略计算库位
        /// </summary>
        /// <param name="dtl"></param>
        /// <param name="param"></param>
        public DataEntity GetResult(OnShelvesRuleDetail dtl, OnShelvesParam param)
        {
            return this._strategy.GetResult(dtl, param);
        }
    }
}
