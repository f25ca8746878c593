/*
 * Persistent record of one pause in an ageing run: it references an AgeingRecord by id and holds
 * the stop and restart times, the pause length in seconds and as text, and an IsOver flag. Batch
 * and Qty are read-only view properties taken from the referenced AgeingRecord. No code here
 * derives the durations from the two times; whoever creates the record sets them.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CYVIVO.Elec.MES.Wip.AgeingManages;
namespace CYVIVO.Elec.MES.Wip.AgeingManages
{        
  /// <summary>
  /// 说明：老化暂停记录
  /// </summary>
  [Serializable, RootEntity]
  [Label("老化暂停记录")]
  public class AgeingStopRecord : DataEntity
  {
     public AgeingStopRecord()
     {
     }
      
     /// <summary>
     /// The id property holds the stored foreign key, and AgeingRecordProperty below is registered
     /// against it to expose the referenced entity.
     /// </summary>
     [Label("老化记录")]
     public static readonly IRefIdProperty AgeingRecordIdProperty = P<AgeingStopRecord>.RegisterRefId<double>(e => e.AgeingRecordId, ReferenceType.Normal);
     public double AgeingRecordId
     {
         get { return GetRefId(AgeingRecordIdProperty); }
         set { SetRefId(AgeingRecordIdProperty, value); }
     }
     public static readonly RefEntityProperty<AgeingRecord> AgeingRecordProperty = P<AgeingStopRecord>.RegisterRef<AgeingRecord>(e => e.AgeingRecord, AgeingRecordIdProperty);
     public AgeingRecord AgeingRecord
     {
         get { return GetRefEntity(AgeingRecordProperty); }
         set { SetRefEntity(AgeingRecordProperty, value); }
     }
     
     [Label("暂停时间")]
     public static readonly Property<DateTime> StopAtTimeProperty = P<AgeingStopRecord>.Register(e => e.StopAtTime);
     public DateTime StopAtTime
     {
         get { return GetProperty(StopAtTimeProperty); }
         set { SetProperty(StopAtTimeProperty, value); }
     }
     
     [Label("重启时间")]
     public static readonly Property<DateTime> RestartAtTimeProperty = P<AgeingStopRecord>.Register(e => e.RestartAtTime);
     public DateTime RestartAtTime
     {
         get { return GetProperty(RestartAtTimeProperty); }
         set { SetProperty(RestartAtTimeProperty, value); }
     }
     
     /// <summary>
     /// Pause length in seconds as a double; StringDuration holds a text form, and nothing here
     /// keeps the two consistent.
     /// </summary>
     [Label("暂停时长")]
     public static readonly Property<double> SecondDurationProperty = P<AgeingStopRecord>.Register(e => e.SecondDuration);
     public double SecondDuration
     {
         get { return GetProperty(SecondDurationProperty); }
         set { SetProperty(SecondDurationProperty, value); }
     }
     
     [Label("暂停间隔")]
     public static readonly Property<string> StringDurationProperty = P<AgeingStopRecord>.Register(e => e.StringDuration);
     public string StringDuration
     {
         get { return GetProperty(StringDurationProperty); }
         set { SetProperty(StringDurationProperty, value); }
     }
     
     /// <summary>
     /// Marks a finished pause; RestartAtTime is a non-nullable DateTime, so an unfinished pause
     /// still carries some value there.
     /// </summary>
     [Label("暂停结束")]
     public static readonly Property<bool> IsOverProperty = P<AgeingStopRecord>.Register(e => e.IsOver);
     public bool IsOver
     {
         get { return GetProperty(IsOverProperty); }
         set { SetProperty(IsOverProperty, value); }
     }

	/// <summary>
	/// View properties have getters only: Batch and Qty are read through AgeingRecord and cannot be
	/// set on this entity.
	/// </summary>
	[Label("批次")]
    public static readonly Property<string> BatchProperty = P<AgeingStopRecord>.RegisterView(e => e.Batch, p => p.AgeingRecord.Batch);
    public string Batch
    {
        get { return GetProperty(BatchProperty); }
    }

    [Label("老化数量")]
    public static readonly Property<decimal> QtyProperty = P<AgeingStopRecord>.RegisterView(e => e.Qty, p => p.AgeingRecord.Qty);
    public decimal Qty
    {
        get { return GetProperty(QtyProperty); }
    }

 }
}
