/*
 * Assigns a production task's sub-resource strategy and bars through SeekSubResStrategy, and
 * formats a task's sub-resources as display text. SetSubResStrategy changes the task and marks it
 * changed. The two Get methods only read, and they show the mould instead when the task has one.
 */
#pragma warning disable CS1591, CS0135, CS0109, CS0464
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.APS;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 子资源时间条控制器。
    /// </summary>
    [Service(FallbackType = typeof(SubResBarController))]
    public class SubResBarController : DataController
    {
        /// <summary>
        /// A faId of zero or below means the task's own resource. The pool is queried only when no
        /// strategy is passed, and when none is found SubResStrategysId is reset to 0 and the bars
        /// are cleared.
        /// </summary>
        public virtual void SetSubResStrategy(ProductionTask vp, Double faId = -1, SubResStrategys.SubResStrategy subResStrategy = null)
        {
            if (faId <= 0) faId = vp.ResourceID;
            var detail = vp.CaculateDetails.First();
            if (subResStrategy == null)
            {
                subResStrategy = Sim.SubResPool.GetSubResStrategy(detail.CaculateItemID, detail.ProcessTechID, faId);
                if (subResStrategy == null)
                {
                    vp.SubResStrategysId = 0;
                    vp.ClearSubRes();
                    vp.MarkChanged();
                    return;
                }
            }
            var seeker = new SeekSubResStrategy(Sim);
            // The seek covers the task's current start and end; passing the strategy means Seek
            // skips its own lookup.
            var lst = seeker.Seek(vp, faId, vp.StartTime, vp.EndTime, subResStrategy);
            if (lst.Count > 0)
            {
                vp.SubResStrategysId = subResStrategy.Id;
                vp.ClearSubRes();
                vp.AddRangeSubRes(lst);
                vp.MarkChanged();
            }
            else
            {
                // An empty result clears the bars but leaves SubResStrategysId as it was.
                vp.ClearSubRes();
                vp.MarkChanged();
            }
        }

        /// <summary>
        /// Returns the mould name when MouldId is non-zero. Otherwise it joins the pool names of
        /// the task's sub-resources with ";", e.g. "A;B", and removes the trailing separator by
        /// shortening the builder by one; no sub-resources gives an empty string.
        /// </summary>
        public string GetSubResourceName(ProductionTask task)
        {
            StringBuilder sb = new StringBuilder();
            if (task.MouldId != 0)
            {
                //符合条件模具
                return task.MouldName;
            }
            else
            {
                foreach (var subres in task.SubResList)
                {
                    var subresCode = Sim.SubResPool.GetSubResName(subres.SubResId);
                    sb.Append(subresCode);
                    sb.Append(";");
                }
                if (sb.Length > 0)
                {
                    sb.Length--;
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Each sub-resource becomes code[barCode], with a localized disabled marker inside the
        /// brackets when its State is 禁用, all joined by ";", e.g. "S1[B1];S2[B2(已禁用)]". A bar
        /// missing from the pool leaves empty brackets, and with a mould the result is
        /// MouldCode(MouldBarCode).
        /// </summary>
        public string GetSubResourceBarCode(ProductionTask task)
        {
            StringBuilder sb = new StringBuilder();
            if (task.MouldId != 0)
            {
                return task.MouldCode + "(" + task.MouldBarCode + ")";
            }
            else
            {
                foreach (var subres in task.SubResList)
                {
                    var subresCode = Sim.SubResPool.GetSubResCode(subres.SubResId);
                    var subresBarCode = Sim.SubResPool.GetSubResourceBar(subres.SubResBarId)?.Code;
                    sb.Append(subresCode + "[");
                    sb.Append(subresBarCode);
                    if (subres.State == CYVIVO.Domain.State.禁用) sb.Append("(已禁用)".L10N());
                    sb.Append("];");
                }
                if (sb.Length > 0)
                {
                    sb.Length--;
                }
                return sb.ToString();
            }
        }

    }
}
