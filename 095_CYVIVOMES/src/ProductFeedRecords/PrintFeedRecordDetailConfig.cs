/*
 * Maps the print variant onto the same table as FeedRecordDetail, leaving the label id, the
 * quality values and MachineCodeShow out of columns. ProductionScheme and ProductionSchemeCode are
 * not excluded here, so MapAllProperties maps them.
 */
using CYVIVO;
using CYVIVO.MetaModel;
namespace CYVIVO.MES.ProductFeedRecords
{
	 internal class PrintFeedRecordDetailConfig : EntityConfig<PrintFeedRecordDetail>
     {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_ProFeed_Record_List").MapAllProperties();
            Meta.Property(FeedRecordDetail.QualityStateProperty).DontMapColumn();
            Meta.Property(FeedRecordDetail.QualityStateCodeProperty).DontMapColumn();

            Meta.Property(PrintFeedRecordDetail.ItemLabelDontMapIdProperty).DontMapColumn();
            Meta.Property(FeedRecordDetail.MachineCodeShowProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
        
     }
}
