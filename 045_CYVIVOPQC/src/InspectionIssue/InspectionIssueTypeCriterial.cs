/*
 * Search criteria for inspection issue types, with optional code, name and description fields.
 * Fetch sends this object to InspectionIssueTypeController, which turns each non-empty field into
 * a substring filter and applies the inherited ordering and paging settings. Leaving every field
 * empty returns all issue types, page by page.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain.Validation;

namespace CYVIVO.PQC.InspectionIssue
{
    [QueryEntity]
    [Serializable]
    [Label("检验问题类型查询条件")]
    public class InspectionIssueTypeCriterial : Criteria
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<InspectionIssueTypeCriterial>.Register(e => e.Code);
        public string Code
        {
            get
            {
                return GetProperty(CodeProperty);
            }
            set
            {
                SetProperty(CodeProperty, value);
            }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<InspectionIssueTypeCriterial>.Register(e => e.Name);
        public string Name
        {
            get
            {
                return GetProperty(NameProperty);
            }
            set
            {
                SetProperty(NameProperty, value);
            }
        }

        [Label("描述")]
        public static readonly Property<string> DescripeProperty = P<InspectionIssueTypeCriterial>.Register(e => e.Descripe);
        public string Descripe
        {
            get
            {
                return GetProperty(DescripeProperty);
            }
            set
            {
                SetProperty(DescripeProperty, value);
            }
        }


        /// <summary>
        /// Resolves the controller from the runtime's service container on each fetch and passes
        /// this criteria object itself, so its fields, order list and paging info reach the query.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<InspectionIssueTypeController>().GetInspectionIssueTypes(this);
        }
    }
}
