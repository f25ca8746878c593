/*
 * Holds optional code and name filters for picking a production line for the back-glue process.
 * Fetch passes the whole criteria object to
 * ProdNoteShareMachController.GetBackGlueWipResourceList. That method also reads the inherited
 * OrderInfoList and PagingInfo to sort and page the result.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.MetaModel;
using System;
using System.Linq.Expressions;
using CYVIVO.Resources.WipResources;
using System.Data.SqlClient;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
namespace CYVIVO.MES.ProductionNotes.ProductNoteShareMachines
{
    [Serializable]
    [QueryEntity]
    [Label("产线选择查询实体")]
    public class BackGlueProcWipRescSelCriteria : ProcessWipResourceSelectCriteria
    {

        /// <summary>
        /// Matched as a substring of the resource code, and an empty value adds no code filter.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<BackGlueProcWipRescSelCriteria>.Register(e => e.Code);

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get { return GetProperty(CodeProperty); } set { SetProperty(CodeProperty, value); } }

        /// <summary>
        /// Matched as a substring of the resource name, and an empty value adds no name filter.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<BackGlueProcWipRescSelCriteria>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get { return GetProperty(NameProperty); } set { SetProperty(NameProperty, value); } }


        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container each time Fetch runs.
            var result = AppRuntime.Service.Resolve<ProdNoteShareMachController>().GetBackGlueWipResourceList(this);
            return result;
        }
    }
}
