/*
 * Counts calls and runs an action on every interval-th call. TimerEvent has no members.
 */
using System;

namespace CYVIVO.Wpf.Common.Diagram.Components
{

   public class TimerInterval
   {
      public int Interval { get; set; }

      public void Run(Action action, int interval)
      {
         Interval++;
         // With interval 3, the action runs on the 3rd and 6th calls; an interval of 1 or less
         // runs it on every call.
         if (Interval >= interval)
         {
            action();
            Interval = 0;
         }
      }
   }

   public class TimerEvent
   {
   }
}
