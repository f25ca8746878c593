/*
 * Defines a root entity that holds one wave rule's limits. The limit values themselves are
 * inherited from BaseWaveLimit; this type adds only the required, non-nullable WaveRuleId
 * reference and the WaveRule entity resolved from it. WaveRuleLimitRule checks the limit values.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [RootEntity]
    [Label("波次限制")]
    public class WaveRuleLimit : BaseWaveLimit
    {
        public WaveRuleLimit() { }

        [Label("波次规则")]
        public static readonly IRefIdProperty WaveRuleIdProperty = P<WaveRuleLimit>.RegisterRefId<double>(e => e.WaveRuleId);
        public static readonly RefEntityProperty<WaveRule> WaveRuleProperty = P<WaveRuleLimit>.RegisterRef(e => e.WaveRule, WaveRuleIdProperty);
        public double WaveRuleId
        {
            get { return (double)GetRefId(WaveRuleIdProperty); }
            set { SetRefId(WaveRuleIdProperty, value); }
        }
        public WaveRule WaveRule
        {
            get { return GetRefEntity(WaveRuleProperty); }
            set { SetRefEntity(WaveRuleProperty, value); }
        }

    }

}
