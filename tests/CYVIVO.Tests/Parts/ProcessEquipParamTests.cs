/*
 * Builds an equipment chain: a model with two parameters, an account of that model, a production
 * line linked to the account, and a process step linked to the account. It then asks
 * ProcessEquipParamController for the parameter detail rows of that step on that line. The test
 * expects one row per model parameter, each with its own Id.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.EquipModels;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 工序设备参数：工步设备台账按型号参数列出的参数明细
    /// </summary>
    [Collection("DataTests")]
    public class ProcessEquipParamTests
    {
        public ProcessEquipParamTests()
        {
            PartTables.Migrate(typeof(StepAccount), typeof(EquipModel), typeof(EquipModelParam), typeof(EquipAccountEnterprise), typeof(Enterprise), typeof(WipResource));
        }

        [Fact]
        public void Each_parameter_of_the_equipment_model_of_a_step_is_its_own_detail_row()
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var model = new EquipModel { Code = "M" + tag, Name = "挤出机" + tag };
            // Two parameters, so a result that collapsed them into one row would fail both
            // assertions.
            model.ParamList.Add(new EquipModelParam { Name = "温度" });
            model.ParamList.Add(new EquipModelParam { Name = "转速" });
            RF.Save(model);
            var account = new EquipAccount { Code = "EQ" + tag, Name = "挤出机" + tag, EquipModelId = model.Id };
            RF.Save(account);
            var line = new Enterprise { Code = "L" + tag, Name = "产线" + tag };
            RF.Save(line);
            // Links the account to the line; the controller call below is filtered by this line's
            // Id.
            RF.Save(new EquipAccountEnterprise { EquipAccountId = account.Id, ResourceId = line.Id });
            var step = new ProcessStepDuration { Index = 1 };
            RF.Save(step);
            RF.Save(new StepAccount { ProcessStepDurationId = step.Id, EquipAccountId = account.Id });

            var rows = AppRuntime.Service.Resolve<ProcessEquipParamController>().GetProcessEquipParamDtlViewModel(step.Id, line.Id);

            // Names are sorted before comparing, so the order of the returned rows does not
            // matter.
            Assert.Equal(new[] { "温度", "转速" }, rows.Select(p => p.EquipModelParamName).OrderBy(p => p).ToArray());
            // Distinct Ids show the rows are not copies sharing one key.
            Assert.Equal(2, rows.Select(p => p.Id).Distinct().Count());
        }
    }
}
