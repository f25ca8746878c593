/*
 * Before a Dissipation entity is saved by insert or update, fills VariableName with the label of
 * its Variable. Deletes leave VariableName as it was.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;

namespace CYVIVO.MES.ProductionSchedulings
{
    [DisplayName("放耗变量保存前事件")]
    [Description("放耗变量保存前事件")]
    public class DissipationSubmitting : OnSubmitting<Dissipation>
    {
        protected override void Invoke(Dissipation entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                entity.VariableName = entity.Variable.ToLabel();
            }
        }
    }
}
