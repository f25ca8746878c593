/*
 * Holds a timer's hours, minutes, seconds and milliseconds as property-grid entries in the 参数
 * category.
 */
using System;
using System.ComponentModel;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
   public class TimerProperty : ComponentProperty<TimerItem>
   {
      /// <summary>
      /// These fields keep whatever is assigned, negative values included, and nothing here caps
      /// their size.
      /// </summary>
      private int hours;
      private int minutes;
      private int seconds;
      private int milliseconds;

      [Category("参数")]
      [Description("小时")]
      [DisplayName("小时")]
      public virtual int Hours
      {
         // Each getter clamps to at least 0 with Math.Max, so setting Minutes to -5 reads back 0,
         // while 90 seconds stays 90 and is not carried into minutes.
         get { return Math.Max(0, hours); }
         set { hours = value; }
      }
      [Category("参数")]
      [Description("分钟")]
      [DisplayName("分钟")]
      public virtual int Minutes
      {
         get { return Math.Max(0, minutes); }
         set { minutes = value; }
      }
      [Category("参数")]
      [Description("秒")]
      [DisplayName("秒")]
      public virtual int Seconds
      {
         get { return Math.Max(0, seconds); }
         set { seconds = value; }
      }

      [Category("参数")]
      [Description("毫秒")]
      [DisplayName("毫秒")]
      public virtual int Milliseconds
      {
         get { return Math.Max(0, milliseconds); }
         set { milliseconds = value; }
      }


   }
}
