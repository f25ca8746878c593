/*
 * Persisted record of one alert plan run, stored in table AL_ALERT_LOG through the property
 * registrations below and AlertLogConfig. AlertBase sets StartTime and State when a run begins,
 * sets EndTime on success and Error on failure, and appends to Message through AddLog, saving the
 * same entity after each change.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Common.Alert
{
  /// <summary>预警日志</summary>
  [Serializable, RootEntity]
  [Label("预警日志")]
  [CriteriaQuery]
  [IgnoreEntityRule, IgnoreSubmitting, IgnoreSubmitted]
  public class AlertLog : DataEntity
  {
    /// <summary>状态</summary>
    [Label("状态")]
    public static readonly Property<AlertState> StateProperty = P<AlertLog>.Register(e => e.State);

    /// <summary>
    /// AlertBase.ExecuteRun moves this from Start to Success or Error.
    /// </summary>
    public AlertState State
    {
      get { return GetProperty(StateProperty); }
      set { SetProperty(StateProperty, value); }
    }

    /// <summary>开始时间</summary>
    [Label("开始时间")]
    public static readonly Property<DateTime> StartTimeProperty = P<AlertLog>.Register(e => e.StartTime);

    /// <summary>
    /// Overwritten with DateTime.Now each time ExecuteRun starts.
    /// </summary>
    public DateTime StartTime
    {
      get { return GetProperty(StartTimeProperty); }
      set { SetProperty(StartTimeProperty, value); }
    }

    /// <summary>结束时间</summary>
    [Label("结束时间")]
    public static readonly Property<DateTime?> EndTimeProperty = P<AlertLog>.Register(e => e.EndTime);

    /// <summary>
    /// Nullable because only a completed Run writes it; a failed run does not set it.
    /// </summary>
    public DateTime? EndTime
    {
      get { return GetProperty(EndTimeProperty); }
      set { SetProperty(EndTimeProperty, value); }
    }

    /// <summary>预警值</summary>
    [Label("预警值")]
    public static readonly Property<decimal?> ValueProperty = P<AlertLog>.Register(e => e.Value);
    /// <summary>
    /// May be left null; ExecuteRun itself never writes it.
    /// </summary>
    public decimal? Value
    {
      get { return GetProperty(ValueProperty); }
      set { SetProperty(ValueProperty, value); }
    }

    /// <summary>日志</summary>
    [Label("日志")]
    public static readonly Property<string> MessageProperty = P<AlertLog>.Register(e => e.Message);

    /// <summary>
    /// Grows by concatenation in AddLog, so it is mapped to an unbounded column below.
    /// </summary>
    public string Message
    {
      get { return GetProperty(MessageProperty); }
      set { SetProperty(MessageProperty, value); }
    }

    /// <summary>错误</summary>
    [Label("错误")]
    public static readonly Property<string> ErrorProperty = P<AlertLog>.Register(e => e.Error);

    /// <summary>
    /// Holds the exception detail text produced in ExecuteRun's catch block.
    /// </summary>
    public string Error
    {
      get { return GetProperty(ErrorProperty); }
      set { SetProperty(ErrorProperty, value); }
    }

    /// <summary>预警等级</summary>
    [Label("预警等级")]
    public static readonly Property<AlertLevel> LevelProperty = P<AlertLog>.Register(e => e.Level);

    public AlertLevel Level
    {
      get { return GetProperty(LevelProperty); }
      set { SetProperty(LevelProperty, value); }
    }

    /// <summary>预警ID</summary>
    [Label("预警ID")]
    public static readonly Property<double> AlerterIdProperty = P<AlertLog>.Register(e => e.AlerterId);

    public double AlerterId
    {
      get { return GetProperty(AlerterIdProperty); }
      set { SetProperty(AlerterIdProperty, value); }
    }

    /// <summary>预警编码</summary>
    [Label("预警编码")]
    public static readonly Property<string> AlerterCodeProperty = P<AlertLog>.Register(e => e.AlerterCode);

    public string AlerterCode
    {
      get { return GetProperty(AlerterCodeProperty); }
      set { SetProperty(AlerterCodeProperty, value); }
    }
  }

  /// <summary>
  /// Every registered property gets a column, and then Message and Error are widened to MAX length
  /// because both can hold long text.
  /// </summary>
  internal class AlertLogConfig : EntityConfig<AlertLog>
  {
    protected override void ConfigMeta()
    {
      Meta.MapTable("AL_ALERT_LOG").MapAllProperties();
      Meta.Property(AlertLog.MessageProperty).MapColumn().HasLength("MAX");
      Meta.Property(AlertLog.ErrorProperty).MapColumn().HasLength("MAX");
      Meta.EnablePhantoms();
    }
  }
}
