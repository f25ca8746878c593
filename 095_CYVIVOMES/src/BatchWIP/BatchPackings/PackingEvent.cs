/*
 * Serializable event carrying a station id and an array of relation ids, both set once in its
 * constructor.
 */
using System;

namespace CYVIVO.MES.BatchWIP.BatchPackings
{
  [Serializable]
  public class PackingEvent
  {
    public PackingEvent(double stationId, double[] relationIdList)
    {
      this.StationId = stationId;
      this.RelationIdList = relationIdList;
    }

    public double StationId { get; }

    public double[] RelationIdList { get; }
  }
}
