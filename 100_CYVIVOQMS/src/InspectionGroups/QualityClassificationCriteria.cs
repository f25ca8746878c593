/*
 * Holds code and name filters for quality classifications. Fetch passes the criteria to
 * InspectionGroupController.GetItemCategorys, which builds the result list.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.QMS.InspectionGroups
{
    [Serializable, QueryEntity]
    [Label("质量分类查询")]
    public class QualityClassificationCriteria : Criteria
    {
        public QualityClassificationCriteria()
        {
            // PagingInfo starts as null, so the controller gets no page limit unless a caller sets
            // one.
            PagingInfo = null;
        }

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<QualityClassificationCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<QualityClassificationCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        protected override EntityList Fetch()
        {
            InspectionGroupController controller = AppRuntime.Service.Resolve<InspectionGroupController>();

            // The criteria object itself is passed, so the controller reads Code and Name from it.
            return controller.GetItemCategorys(this);
        }
       
    }
}
