/*
 * Subclasses OnSubmitted for WavePlanDetail so the submit pipeline picks up this handler; the
 * DisplayName and Description attributes supply its label and purpose text.
 */
using CYVIVO;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.Items;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Shipment
{
    [DisplayName("波次计划明细保存后事件")]
    [Description("波次计划明细保存后回写物料扩展属性")]
    public class WavePlanDetailSubmitted : OnSubmitted<WavePlanDetail>
    {
        /// <summary>
        /// 执行Submit方法之后以下OnSubmitted方法会被调用
        /// </summary>
        protected override void Invoke(WavePlanDetail entity, EntitySubmittedEventArgs e)
        {
        }
    }
}
