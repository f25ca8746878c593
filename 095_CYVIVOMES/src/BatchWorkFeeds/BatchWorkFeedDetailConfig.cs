/*
 * Maps BatchWorkFeedDetail and all its properties to table WorkFeed_Batch_DTL, and enables
 * phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.BatchWorkFeeds
{
    class BatchWorkFeedDetailConfig : EntityConfig<BatchWorkFeedDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WorkFeed_Batch_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
