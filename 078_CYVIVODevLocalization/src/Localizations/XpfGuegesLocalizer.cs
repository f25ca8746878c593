/*
 * Gives Chinese text for the DevExpress WPF gauge ids. The override switches on GaugeStringId and
 * returns a fixed literal, passed through L10N(), for the fourteen listed ids. Every other id
 * falls back to the base GaugeLocalizer. None of these literals contains a {n} placeholder, so
 * each can be reworded without regard to formatting arguments, and the class keeps no state
 * between calls.
 */
using System;
using DevExpress.Xpf.Gauges.Localization;
namespace CYVIVO.Dev.Localization.Localizations
{
    public class XpfGuegesLocalizer : GaugeLocalizer
    {
        public override string GetLocalizedString(GaugeStringId id)
        {
            switch (id)
            {
                case GaugeStringId.CircularGaugeDescription:
                    return "一个在圆形刻度上显示值的仪表".L10N();
                case GaugeStringId.CircularGaugeHeader:
                    return "圆形压力表".L10N();
                case GaugeStringId.DigitalGaugeDescription:
                    return "仪表控制显示使用数字符号的值".L10N();
                case GaugeStringId.DigitalGaugeHeader:
                    return "数字仪表".L10N();
                case GaugeStringId.HorizontalBarDescription:
                    return "水平栏".L10N();
                case GaugeStringId.LinearGaugeDescription:
                    return "一个在线性刻度上显示值的仪表".L10N();
                case GaugeStringId.LinearGaugeHeader:
                    return "线性仪表".L10N();
                case GaugeStringId.MarkerDescription:
                    return "标记".L10N();
                case GaugeStringId.NeedledDescription:
                    return "指针".L10N();
                case GaugeStringId.RangeBarDescription:
                    return "范围栏".L10N();
                case GaugeStringId.ScaleDescription:
                    return "刻度".L10N();
                case GaugeStringId.StateIndicatorGaugeDescription:
                    return "一个状态指示灯控制显示图像以对应其当前状态".L10N();
                case GaugeStringId.StateIndicatorGaugeHeader:
                    return "状态指示灯".L10N();
                case GaugeStringId.ValueFullName:
                    return "仪表值".L10N();
                // The base result is returned as is; L10N() is applied only to the literals above.
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
