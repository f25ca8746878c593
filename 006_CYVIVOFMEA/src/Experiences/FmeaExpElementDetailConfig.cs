namespace CYVIVO.FMEA.Experiences
{
	using CYVIVO.MetaModel;
    using CYVIVO.Services;

	/// <summary>
	/// FmeaExpElementDetail: EntityClass based on Entity<FmeaExpElementDetail>
	/// </summary>
	internal class FmeaExpElementDetailConfig : EntityConfig<FmeaExpElementDetail>
	{
		/// <summary>
		/// Config the meta of EntityClass FmeaExpElementDetail
		/// </summary>
		protected override void ConfigMeta()
		{
			//Map table and properties
			this.Meta //Map table
                .MapTable("FMEA_EXP_ELE_DTL")
                .MapAllProperties(); //Map all properties
            // This runs after MapAllProperties so the 3000 length replaces the length that came
            // from the property's MaxLength attribute.
            this.Meta.Property(FmeaExpElementDetail.RemarkProperty).ColumnMeta.HasLength(3000);
            
            //Config phantom
            this.Meta.EnablePhantoms();
		}
	}
}
