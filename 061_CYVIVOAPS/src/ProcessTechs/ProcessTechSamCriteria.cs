/*
 * Carries the search fields for the process-tech quota list, each a registered string property.
 * Fetch hands the criteria object itself to ProcessTechSamController.GetProcessTechSamList. That
 * method reads every field, skips empty ones and applies the rest as substring matches, together
 * with the PagingInfo and OrderInfoList supplied by the Criteria base.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechs
{
    
    [QueryEntity]
    [Serializable()]
    [Label("工艺定额查询")]
    public class ProcessTechSamCriteria : Criteria
    {
	    /// <summary>
        /// 获取工序定额列表
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each fetch rather than held in
            // a field, so Fetch needs that service container to be available.
            return AppRuntime.Service.Resolve<ProcessTechSamController>().GetProcessTechSamList(this);
        }
        
        #region 属性
        
        ///<summary>
        ///物料编码
        ///</summary>
	    public string ItemCode
	    {
		    // Matched against Item.Code with Contains, and quotas that have no item pass as well.
		    get { return GetProperty(ItemCodeProperty); }
		    set { SetProperty(ItemCodeProperty, value); }
	    }
	    [Label("物料编码")]
	    public static readonly Property<string> ItemCodeProperty = P<ProcessTechSamCriteria>.Register(e => e.ItemCode);


		///<summary>
		///物料名称
		///</summary>		
	    public string ItemName
	    {
		    get { return GetProperty(ItemNameProperty); }
		    set { SetProperty(ItemNameProperty, value); }
	    }
		[Label("物料名称")]
	    public static readonly Property<string> ItemNameProperty = P<ProcessTechSamCriteria>.Register(e => e.ItemName);

		///<summary>
		///制程编码
		///</summary>		
	    public string ProcessTechCode
	    {
		    // Matched against ProcessTech.Code; unlike the item and resource fields, there is no
		    // null branch here.
		    get { return GetProperty(ProcessTechCodeProperty); }
		    set { SetProperty(ProcessTechCodeProperty, value); }
	    }
		[Label("制程编码")]
	    public static readonly Property<string> ProcessTechCodeProperty = P<ProcessTechSamCriteria>.Register(e => e.ProcessTechCode);

		///<summary>
		///制程名称
		///</summary>		
	    public string ProcessTechName
	    {
		    get { return GetProperty(ProcessTechNameProperty); }
		    set { SetProperty(ProcessTechNameProperty, value); }
	    }
		[Label("制程名称")]
	    public static readonly Property<string> ProcessTechNameProperty = P<ProcessTechSamCriteria>.Register(e => e.ProcessTechName);

		///<summary>
		///资源编码
		///</summary>		
	    public string WipResourceCode
	    {
		    // Resource code and name behave like the item fields, so a quota with no WIP resource
		    // passes either filter.
		    get { return GetProperty(WipResourceCodeProperty); }
		    set { SetProperty(WipResourceCodeProperty, value); }
	    }
		[Label("资源编码")]
	    public static readonly Property<string> WipResourceCodeProperty = P<ProcessTechSamCriteria>.Register(e => e.WipResourceCode);

		///<summary>
		///资源名称
		///</summary>		
	    public string WipResourceName
	    {
		    get { return GetProperty(WipResourceNameProperty); }
		    set { SetProperty(WipResourceNameProperty, value); }
	    }
		[Label("资源名称")]
	    public static readonly Property<string> WipResourceNameProperty = P<ProcessTechSamCriteria>.Register(e => e.WipResourceName);

	    #endregion
	}
}
