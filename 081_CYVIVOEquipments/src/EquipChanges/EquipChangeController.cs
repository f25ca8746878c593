/*
 * Serves the technical-change screens through calls that are each marked Invoke(IsSafe = true).
 * These calls generate the next change number from the numbering rule in NoConfig, load the
 * current user as the applicant, fetch a change or a detail line by id, page through equipment
 * accounts, and build the list of selectable cycle lengths in memory. The methods share no state;
 * each one builds its own query or list.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.Resources;
using CYVIVO.DataAuth;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Alert;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Defects;
using CYVIVO.EventMessages;
using CYVIVO.Equipments;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Tech;
using CYVIVO.Inventory;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Items;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Equipments.EquipChanges
{
    public class EquipChangeController : DomainController
    {
        [Invoke(IsSafe = true)]
        public virtual string GetNo()
        {
            var config= ConfigService.GetConfig(new NoConfig(), typeof(EquipChange));
            // Both the configuration and its BacodeRule must exist. If either is missing, a
            // localized ValidationException is thrown and no number is generated.
            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到设备技改单号配置项,请检查规则配置".L10N());
            // Asks the numbering rule for one value and returns the first one generated, or null
            // if none comes back.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }

        public EquipChangeController() { }

        [Invoke(IsSafe = true)]
        public virtual Employee GetApplicantId()
        {
            // The applicant defaults to the logged-in user: the Employee whose Id equals
            // AppRuntime.IdentityId, or null when no employee has that id.
            var queryer = Query<Employee>().Where(p => p.Id == AppRuntime.IdentityId);
            return queryer.FirstOrDefault();
        }

        [Invoke(IsSafe = true)]
        public virtual EntityList<EquipChange> GetEquipChange(double Id)
        {
            // Returns a list rather than a single entity. The list holds the matching change, or
            // is empty when no change has that id.
            var queryer = Query<EquipChange>().Where(p => p.Id == Id);
            return queryer.ToList();
        }

        [Invoke(IsSafe = true)]
        public virtual EntityList<EquipChangeDetail> GetEquipChangeDetail(double Id)
        {
            var queryer = Query<EquipChangeDetail>().Where(p => p.Id == Id);
            return queryer.ToList();
        }

        [Invoke(IsSafe = true)]
        public virtual EntityList<EquipAccount> GetEquipAccountList(PagingInfo pagingInfo,string key)
        {
            var queryer = Query<EquipAccount>();
            if(key!=null)
            {
                queryer.Where(p => p.Name.Contains("%"+key+"%"));
            }
            // The result is cut into a page according to pagingInfo, and the eager-load options
            // ask for view properties in the same fetch.
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        [Invoke(IsSafe = true)]
        public virtual EntityList<ExpectCycleViewModel> GetExpectCycle(CycleUnitEnum CycleUnit, PagingInfo pagingInfo, string key)
        {
            var Items = new EntityList<ExpectCycleViewModel>();
            // x counts up from 1 in step with i, so the Ids are the strings "1", "2", and so on.
            // They are unique only within one returned list.
            var x = 1d;
            // Day yields 31 options, 1 to 31, with unit "日". Any other CycleUnit value takes the
            // else branch and yields 12 options, 1 to 12, with unit "月".
            if (CycleUnit == CycleUnitEnum.Day)
            {  
                for (int i = 1; i <= 31; i++)
                {
                    Items.Add(new ExpectCycleViewModel { Id = x.ToString(), ExpectCycle = i, CycleU = "日" });
                    x++;
                }
            }
            else
            {
                for (int i = 1; i <= 12; i++)
                {
                    Items.Add(new ExpectCycleViewModel { Id = x.ToString(), ExpectCycle = i, CycleU = "月" });
                    x++;
                }
            }

            return Items;
        }
    }
}
