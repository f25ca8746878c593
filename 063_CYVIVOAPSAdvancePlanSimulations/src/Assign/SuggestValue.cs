/*
 * Holds an inclusive day window of length Duration. The window is anchored at the earliest start
 * for forward planning or at the latest end for reverse planning, and it shifts one day at a time.
 */
using System;
using CYVIVO.APS.Common.Expressions;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
  public class SuggestValue
  {
    /// <summary>
    /// 经过的天数
    /// </summary>
    public double Duration { get; set; }
    public DateTime SuggestStart { get; set; }
    public DateTime SuggestEnd { get; set; }

    public SuggestValue() {

    }
    public SuggestValue(DateTime est, DateTime let, double duration, AssignDirection direction)
    {
      // Reverse anchors the end: let on day 10 with duration 3 gives a start on day 8, covering
      // days 8 to 10. Any other direction leaves both dates at their defaults.
      if (direction == AssignDirection.Reverse) {
        this.SuggestStart = let.AddDays(-duration);
        this.SuggestStart = this.SuggestStart.AddDays(1);
        this.SuggestEnd = let;
      }
      if (direction == AssignDirection.Forward)
      {
        this.SuggestStart = est;
        this.SuggestEnd = est.AddDays(duration); 
        this.SuggestEnd = this.SuggestEnd.AddDays(-1); 
      }
      this.Duration = duration;
    }
    /// <summary>
    /// Moves the start one day later and rebuilds the end from Duration, so the window keeps its
    /// length.
    /// </summary>
    public void PushForwardDay()
    {
      this.SuggestStart = this.SuggestStart.AddDays(1);
      this.SuggestEnd = this.SuggestStart.AddDays(this.Duration);
      this.SuggestEnd = this.SuggestEnd.AddDays(-1);
    }
    public void PushReverseDay()
    {
      this.SuggestEnd = this.SuggestEnd.AddDays(-1);
      this.SuggestStart = this.SuggestEnd.AddDays(-this.Duration);
      this.SuggestStart = this.SuggestStart.AddDays(1);
    }
  }
}
