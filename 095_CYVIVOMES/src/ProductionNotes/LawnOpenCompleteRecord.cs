/*
 * Declares a root entity that adds nothing to OpenCompleteRecord, and configures it to map all of
 * its properties onto the OPEN_COMPLETE_REC table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// 草坪开台记录（即生产通知单的开完工记录）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草坪开台记录")]
    public class LawnOpenCompleteRecord : OpenCompleteRecord
    {
    }

    internal class LawnOpenCompleteRecordConfig : EntityConfig<LawnOpenCompleteRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("OPEN_COMPLETE_REC").MapAllProperties();
        }
    }
}
