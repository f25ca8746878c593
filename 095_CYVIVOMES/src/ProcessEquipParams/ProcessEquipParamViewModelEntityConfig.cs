/*
 * Maps ProcessEquipParamViewModel onto a query view. Each ProcessStepDuration row joined to its
 * product model and process step supplies the Id, step id, product model id, process id and step
 * order. Working fields with no source column are excluded from mapping.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using System;
using System.Linq.Expressions;
using CYVIVO.Tech.ProcessSteps;
using CYVIVO.Tech.Processs;
using CYVIVO.Items;


namespace CYVIVO.MES.ProcessEquipParams
{
    class ProcessEquipParamViewModelEntityConfig : EntityConfig<ProcessEquipParamViewModel>
    {
        protected override void ConfigMeta()
        {
            // Both joins are inner, so duration rows lacking a product model or process step drop
            // out; the step join only filters, since no step column is selected.
            Func<IQuery> viewExpression =
                () => DB.Query<ProcessStepDuration>().Join<ProductModel>((g, h) => g.ProductModelId == h.Id).Join<ProcessStep>((a, b) => a.ProcessStepId == b.Id)
                    .Select<ProductModel, ProcessStep>((p, productModel, step) => new
                    {
                        Id = p.Id,
                        Process_Step_Id = p.ProcessStepId,
                        Product_Model_Id = productModel.Id,
                        Process_Id = p.ProcessId,
                        Process_Index = p.Index
                    }).ToQuery();

            this.Meta.MapView(viewExpression).MapAllProperties();

            // Without these exclusions MapAllProperties would also map these five properties to
            // columns the select never produces.
            Meta.Property(ProcessEquipParamViewModel.WorkOrderNoProperty).DontMapColumn();
            Meta.Property(ProcessEquipParamViewModel.ResourceIdProperty).DontMapColumn();
            Meta.Property(ProcessEquipParamViewModel.IsPoorProperty).DontMapColumn();
            Meta.Property(ProcessEquipParamViewModel.IsSelectProperty).DontMapColumn();
            Meta.Property(ProcessEquipParamViewModel.IsEditProperty).DontMapColumn();
        }
    }
}
