/*
 * Records where and when one job is placed: the resource, the overall occupied span and the inner
 * production span, in both numeric and DateTime form. It also holds the sub-resource barcodes the
 * job uses. The pool creates it from a Job, resolves the barcode IDs to codes through the
 * simulation, and fills the two SchedulingScore objects from neighbouring placements. GetScore
 * turns the front score and the deadline into one number. ToCompareTask packages the fields used
 * for changeover similarity.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// 排程任務解(任務於資源上的占用),若有換線(換線:換模時間,此段時間不屬於 主體任務使用時間範圍內)
    /// </summary>
    public class JobSolution
    {
        public JobSolution()
        {
            // Priority starts at Int32.MaxValue, the largest value, so under the smaller-is-higher
            // rule any assigned priority ranks ahead of an unset one. The score objects and the
            // barcode list exist from the start, so later code can write into them without null
            // checks.
            this.Priority = Int32.MaxValue;
            this.SubResBarIdList = new List<double>();
            this.FrontSchScore = new SchedulingScore();
            this.PostSchScore = new SchedulingScore();
        }

        /// <summary>
        /// 任務編號 
        /// </summary>
        public String ID
        {
            get
            {
                // Falling back to "-1" keeps ID non-null, so it can always serve as a key in the
                // pool's ID maps.
                if (this.Job != null) return this.Job.ID;
                else return "-1";
            }
        }

        /// <summary>
        /// 任務
        /// </summary>
        public Job Job { get; set; }

        /// <summary>
        /// 占用資源開始時間
        /// </summary>
        public Double ToStart { get; set; }

        /// <summary>
        /// 占用資源結束時間
        /// </summary>
        public Double ToEnd { get; set; }

        /// <summary>
        /// 生產線實際使用開始
        /// </summary>
        public Double ToProductStart { get; set; }
        /// <summary>
        /// 生產線實際使用結束
        /// </summary>
        public Double ToProductEnd { get; set; }

        /// <summary>
        /// 工作時間
        /// </summary>
        public Double Duration
        {
            // This span includes time outside production, in the units of ToStart and ToEnd.
            // Subtracting NoSettingDuration leaves the occupied time before and after the
            // production span.
            get { return ToEnd - ToStart; }
        }

        public Double NoSettingDuration
        {
            get { return ToProductEnd - ToProductStart; }
        }

        /// <summary>
        /// 占用資源開始時間
        /// </summary>
        public DateTime ToStartTime { get; set; }

        /// <summary>
        /// 占用資源結束時間
        /// </summary>
        public DateTime ToEndTime { get; set; }

        /// <summary>
        /// 生產線實際使用開始
        /// </summary>
        public DateTime ToProductStartTime { get; set; }
        /// <summary>
        /// 生產線實際使用結束
        /// </summary>
        public DateTime ToProductEndTime { get; set; }

        /// <summary>
        /// 工作資源編號
        /// </summary>
        public Double ToResID { get; set; }
        /// <summary>
        /// 子資源策略ID
        /// </summary>
        public double SubResStrategyId { get; set; }
        /// <summary>
        /// 模具子資源條碼編號(一個任務中,僅會有一個Mold子資源)
        /// </summary>
        public Double MouldBarID { get; set; }
        /// <summary>
        /// 模具子資源條碼編號(一個任務中,僅會有一個Mold子資源)
        /// </summary>
        public String MouldBarCode { get; set; }
        /// <summary>
        /// 子資源條碼編號明細
        /// </summary>
        public List<Double> SubResBarIdList { get; set; }
        /// <summary>
        /// 子資源條碼編號明細
        /// </summary>
        public String SubResourceBarCode { get; set; }
        /// <summary>
        /// 子資源條碼編號明細(以逗號區隔,供DataGird使用)
        /// </summary>
        public String SubResBarIds
        {
            get
            {
                return this.SubResBarIdList.ItemsToString(",");
            }
        }

        /// <summary>
        /// 附加-子資源條碼資料
        /// 若為製程任務,初始化解使用
        /// </summary>
        /// <param name="subResBarIds"></param>
        public void AddRangeSubResBar(List<double> subResBarIds)
        {
            // The IDs are appended, then the list is re-sorted ascending and replaced by a new
            // List. Duplicates are kept, and a reference to the old list no longer sees changes.
            // SetSubResourceBar resolves codes in this sorted order.
            this.SubResBarIdList.AddRange(subResBarIds);
            this.SubResBarIdList = this.SubResBarIdList.OrderBy(p => p).ToList();
        }
        /// <summary>
        /// 清空記錄,子資源條碼
        /// </summary>
        public void ClearSubResBar()
        {
            this.SubResBarIdList.Clear();
        }

        /// <summary>
        /// 設定子資源條碼明細
        /// </summary>
        /// <param name="sim"></param>
        public void SetSubResourceBar(Simulation sim)
        {
            // Each barcode ID is looked up in the simulation's sub-resource pool. An ID with no
            // match adds a null code instead of being skipped, so the codes follow SubResBarIdList
            // order one for one.
            List<String> subResCodes = new List<string>();
            this.SubResBarIdList.ForEach(x =>
            {
                SubResourceBarInfo subResourceBarInfo = sim.SubResPool.GetSubResourceBar(x);
                subResCodes.Add(subResourceBarInfo?.Code);
            });
            SubResourceBarCode = subResCodes.ItemsToString();
            // The mould code is resolved only for a positive MouldBarID; otherwise MouldBarCode
            // keeps its earlier value.
            if (this.MouldBarID > 0)
            {
                SubResourceBarInfo subResourceBarInfo = sim.SubResPool.GetSubResourceBar(this.MouldBarID);
                MouldBarCode = subResourceBarInfo?.Code;
            }
        }

        /// <summary>
        /// 結束時間排程評分
        /// </summary>
        public SchedulingScore FrontSchScore { get; set; }

        /// <summary>
        /// 開始時間排程評分
        /// </summary>
        public SchedulingScore PostSchScore { get; set; }

        /// <summary>
        /// 優先順序(數字越小,優先順序越高)
        /// </summary>
        public Int32 Priority { get; set; }

        protected CompareTask SelfCompareTask { get; set; }

        /// <summary>
        /// 調整時間,依它為主 
        /// </summary>
        /// <param name="sim">模擬資訊</param>
        /// <param name="isEfficiencyFirst">效率優先</param>
        /// <returns></returns>
        public Double GetScore(Simulation sim,bool isEfficiencyFirst)
        {
            // Starts from the hours between the simulation clock and this placement's end, then
            // subtracts Duration weighted by OrbitPriority. Example: end 10 h after DateNow,
            // Duration 2, OrbitPriority 1, not efficiency-first, on time, Similarity 5 of
            // TotalCompare 10 gives 10 − 2 = 8, then 8 − 1 × 5 / 10 = 7.5.
            Double target = (ToEndTime - sim.DateNow).TotalHours;
            target = target - this.Duration * this.FrontSchScore.OrbitPriority;
            double deadLineAdjust = 1;
            // In efficiency-first mode the similarity term is scaled by the resource's deadline
            // value when it exceeds 1, otherwise by 2.
            if (isEfficiencyFirst)
            {
                if (Job.DicDeadline[ToResID] > 1) deadLineAdjust = Job.DicDeadline[ToResID];
                else deadLineAdjust = 2;
            }
            // Ending past the deadline adds Duration back and resets the scale to 1, so a late
            // placement gets no efficiency-first similarity weighting.
            if (ToEnd > Job.DicDeadline[ToResID]) 
            {
                target +=  (Duration);
                deadLineAdjust = 1;
            }
            // The double deadLineAdjust is multiplied first, so the division is floating-point
            // even when Similarity and TotalCompare are integers.
            target = target - deadLineAdjust * this.FrontSchScore.Similarity / this.FrontSchScore.TotalCompare;

            return target;
        }

        /// <summary>
        /// 換模比較對象
        /// </summary>
        /// <returns></returns>
        public virtual CompareTask ToCompareTask()
        {
            // A new comparison object is built on every call from the job's item data and this
            // solution's resolved barcodes, so SetSubResourceBar must run first for the codes to
            // be filled. The result is also kept in SelfCompareTask.
            CompareTask compareTask = new CompareTask();
            compareTask.ItemCode = this.Job.ItemCode;
            compareTask.TechParamCategory = this.Job.TechParamCategory;
            compareTask.ItemExtPropName = this.Job.ItemExtPropName;
            compareTask.SubResourceBarCode = this.SubResourceBarCode;
            compareTask.MouldBarCode = this.MouldBarCode;
            this.SelfCompareTask = compareTask;
            return this.SelfCompareTask;
        }

        /// <summary>
        /// 工令顯示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
          // Prints the ID and resource, then the four times in order: occupy start, production
          // start, production end and occupy end.
          return $"[{this.ID}]"
                + $"({this.ToResID})" 
                + $"{ToStartTime.ToLongFormat2()}|{ToProductStartTime.ToLongFormat2()}|{ToProductEndTime.ToLongFormat2()}|{ToEndTime.ToLongFormat2()}";
        }
    }
}
