/*
 * Maps FeedRecordDetail onto the MES_ProFeed_Record_List table by mapping every property to a
 * column and then excluding the quality, machine and production scheme values, which stay on the
 * object only. Phantom support is switched on, and no validation rules are declared.
 */
using CYVIVO;
using CYVIVO.MetaModel;
namespace CYVIVO.MES.ProductFeedRecords
{
	 internal class FeedRecordDetailConfig : EntityConfig<FeedRecordDetail>
     {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_ProFeed_Record_List").MapAllProperties();
            Meta.Property(FeedRecordDetail.QualityStateProperty).DontMapColumn();
            Meta.Property(FeedRecordDetail.QualityStateCodeProperty).DontMapColumn();

            Meta.Property(FeedRecordDetail.MachineCodeShowProperty).DontMapColumn();
            Meta.Property(FeedRecordDetail.ProductionSchemeProperty).DontMapColumn();
            Meta.Property(FeedRecordDetail.ProductionSchemeCodeProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }

         protected override void AddValidations(IValidationDeclarer rules)
         {
         }
        
     }
}
