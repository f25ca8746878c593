/*
 * Projects every EquipAccount, left-joined to its EquipModel, into SelectAccountViewModel rows
 * whose Id and Code both take the account code.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MetaModel;
using System;
using System.Linq.Expressions;
using CYVIVO.EMS.Equipments.Models;


namespace CYVIVO.MES.ProcessEquipParams
{
    class SelectAccountViewModelEntityConfig : EntityConfig<SelectAccountViewModel>
    {
        protected override void ConfigMeta()
        {
            // The account code doubles as the entity key, so accounts sharing a code would share
            // one Id; the left join keeps accounts that have no model.
            Func<IQuery> viewExpression =
                () => DB.Query<EquipAccount>()
                .LeftJoin<EquipModel>((a, model) => a.EquipModelId == model.Id)
                .Select<EquipModel>((i, model) => new
                {
                    Id = i.Code,
                    Code = i.Code,
                    Equip_Model_Code = model.Code,
                }).ToQuery();

            this.Meta.MapView(viewExpression)
                .MapAllProperties();
        }
    }
}
