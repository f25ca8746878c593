/*
 * Maps AgeingStopRecord and all its properties to table WIP_AGE_STOP_REC and enables phantoms for
 * it.
 */
using CYVIVO.MetaModel;
using System.Security.Claims;
using CYVIVO.Resources.Processes;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
  /// <summary>
  /// 说明：老化暂停记录（AgeingStopRecord）
  /// </summary>
  class AgeingStopRecordConfig : EntityConfig<AgeingStopRecord>
  {
    protected override void ConfigMeta()
    {      
        Meta.MapTable("WIP_AGE_STOP_REC").MapAllProperties();
        Meta.EnablePhantoms();
    }
  }
}
