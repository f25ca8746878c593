/*
 * Dated quota rows owned by a ProcessTechSam, each pairing an effective date with a Sam value.
 * They are reached from the parent through its lazily loaded detail list and stored in
 * APS_PROTECH_SAM_DTL.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechs
{
    
    [Serializable()]
    [ChildEntity]
    [Label("生效日期")]
    public class ProcessTechSamDetail : DataEntity
    {
		#region 属性

		///<summary>
		///制程工艺定额
		///</summary>
	    public double ProcessTechSamId
	    {
		    // The Parent reference type marks the owning quota, which makes this a child row
		    // rather than an independent reference.
		    get { return (double)GetRefId(ProcessTechSamIdProperty); }
		    set { SetRefId(ProcessTechSamIdProperty, value); }
	    }
	    [Label("制程工艺定额")]
	    public static readonly IRefIdProperty ProcessTechSamIdProperty = P<ProcessTechSamDetail>.RegisterRefId(e => e.ProcessTechSamId, ReferenceType.Parent);

	    public ProcessTechSam ProcessTechSam
	    {
		    get { return GetRefEntity(ProcessTechSamProperty); }
		    set { SetRefEntity(ProcessTechSamProperty, value); }
	    }
	    public static readonly RefEntityProperty<ProcessTechSam> ProcessTechSamProperty = P<ProcessTechSamDetail>.RegisterRef(e => e.ProcessTechSam, ProcessTechSamIdProperty);

	    
		///<summary>
		///生效时间
		///</summary>
	    public DateTime EffectiveDate
	    {
		    get { return GetProperty(EffectiveDateProperty); }
		    set { SetProperty(EffectiveDateProperty, value); }
	    }
	    [Label("生效时间")]
	    public static readonly Property<DateTime> EffectiveDateProperty = P<ProcessTechSamDetail>.Register(e => e.EffectiveDate);


		///<summary>
		///工艺定额（秒）
		///</summary>
	    public decimal Sam
	    {
		    get { return GetProperty(SamProperty); }
		    set { SetProperty(SamProperty, value); }
	    }
	    /// <summary>
	    /// Required and not below 0, the same bounds as ProcessTechSam.Sam; ProcessTechSamRule
	    /// applies to ProcessTechSam entities, not to these rows.
	    /// </summary>
	    [Required]
		[Label("工艺定额（秒）")]
		[MinValue(0)]
	    public static readonly Property<decimal> SamProperty = P<ProcessTechSamDetail>.Register(e => e.Sam);


	    #endregion
	}
	
    internal class ProcessTechSamDetailConfig : EntityConfig<ProcessTechSamDetail>
    {
	    protected override void ConfigMeta()
	    {
		    // Same mapping pattern as ProcessTechSamConfig, applied to the detail table.
		    this.Meta.MapTable("APS_PROTECH_SAM_DTL").MapAllProperties().EnablePhantoms();
	    }
    }
}
