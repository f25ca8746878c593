/*
 * Exercises how an employee's work cell is picked. It covers process skill checks, processes
 * filtered by type and by barcode type, resources assigned to the employee, and stations with
 * their processes and bound devices. Each test writes link rows keyed off the random base id and
 * small offsets from it, then reads them back through the resolved controllers, so rows from
 * earlier runs do not match.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Skills;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 的工作单元（资源、工序、工位）由员工选择并检查：012 WipResourceController.GetWipResources(员工)、
    /// 016 ProcessController.GetProcesssByUserId 与 IsEmpHasProcessSkill、016 StationController.GetStation
    /// </summary>
    [Collection("DataTests")]
    public class WorkcellSelectionTests
    {
        // 每次运行用新的 Id 与编码，库里以前的数据不相干
        private readonly double _id = 8001 + new System.Random().Next(1, 1000000) * 10;

        public WorkcellSelectionTests()
        {
            PartTables.Migrate(typeof(ProcessSkill), typeof(EmployeeSkill), typeof(EmployeeResource), typeof(ProcessEmployee),
                typeof(ProcessCollectStep), typeof(Station), typeof(StationProcess), typeof(StationBindDevice));
        }

        [Fact]
        public void An_employee_needs_every_skill_the_process_requires()
        {
            // Process _id requires skills _id+1 and _id+2. Employee _id+3 holds only the first
            // skill, while employee _id+4 holds both.
            RF.Save(new ProcessSkill { ProcessId = _id, SkillId = _id + 1 });
            RF.Save(new ProcessSkill { ProcessId = _id, SkillId = _id + 2 });
            RF.Save(new EmployeeSkill { EmployeeId = _id + 3, SkillId = _id + 1 });
            RF.Save(new EmployeeSkill { EmployeeId = _id + 4, SkillId = _id + 1 });
            RF.Save(new EmployeeSkill { EmployeeId = _id + 4, SkillId = _id + 2 });

            var processes = AppRuntime.Service.Resolve<ProcessController>();
            // Lacking one of the two required skills is enough to fail the check.
            Assert.False(processes.IsEmpHasProcessSkill(_id, _id + 3));
            Assert.True(processes.IsEmpHasProcessSkill(_id, _id + 4));
            // Process _id+5 has no skill rows at all, so the empty requirement is met even by an
            // employee who lacks process _id's skills.
            Assert.True(processes.IsEmpHasProcessSkill(_id + 5, _id + 3));
        }

        [Fact]
        public void An_employee_chooses_among_his_processes_of_the_types_and_barcode_types_asked()
        {
            var task = new Process { Code = "T" + _id, Name = "维修" + _id, Type = ProcessType.Repair };
            var other = new Process { Code = "O" + _id, Name = "其他" + _id, Type = ProcessType.Repair };
            var notAssigned = new Process { Code = "N" + _id, Name = "未指派" + _id, Type = ProcessType.Repair };
            RF.Save(task);
            RF.Save(other);
            RF.Save(notAssigned);
            // Only task gets a collect step, and it uses the Wo barcode type. The process other
            // has no collect step, and notAssigned has no ProcessEmployee row.
            RF.Save(new ProcessCollectStep { ProcessId = task.Id, Step = 1, BarcodeType = BarcodeType.Wo });
            RF.Save(new ProcessEmployee { EmployeeId = _id, ProcessId = task.Id });
            RF.Save(new ProcessEmployee { EmployeeId = _id, ProcessId = other.Id });

            var processes = AppRuntime.Service.Resolve<ProcessController>();
            // With an empty barcode-type list, both assigned Repair processes come back and the
            // unassigned one does not. Both sides are sorted because the order of the result is
            // not what is being checked.
            var all = processes.GetProcesssByUserId(_id, null, new List<ProcessType> { ProcessType.Repair }, new List<BarcodeType>());
            Assert.Equal(new[] { other.Id, task.Id }.OrderBy(p => p), all.Select(p => p.Id).OrderBy(p => p));
            // Asking for Wo keeps only the processes with a collect step of that type, which here
            // is just task.
            var wo = processes.GetProcesssByUserId(_id, null, new List<ProcessType> { ProcessType.Repair }, new List<BarcodeType> { BarcodeType.Wo });
            Assert.Equal(task.Id, wo.Single().Id);
        }

        [Fact]
        public void An_employee_chooses_among_his_resources()
        {
            var line = new WipResource { Code = "L" + _id, Name = "产线" + _id, WorkShopId = 13 };
            RF.Save(line);
            // A second resource in the same workshop, with no EmployeeResource row, must not
            // appear in the result.
            RF.Save(new WipResource { Code = "M" + _id, Name = "产线" + _id + 1, WorkShopId = 13 });
            RF.Save(new EmployeeResource { EmployeeId = _id, ResourceId = line.Id });

            var resources = AppRuntime.Service.Resolve<WipResourceController>().GetWipResources(_id);
            Assert.Equal(line.Id, resources.Single().Id);
        }

        [Fact]
        public void Stations_come_with_their_processes_and_bound_devices()
        {
            // ResourceId _id+1 and process _id+2 are plain numbers, not saved rows. GetStations
            // matches on these ids alone.
            var station = new Station { Code = "S" + _id, Name = "工位" + _id, ResourceId = _id + 1 };
            RF.Save(station);
            RF.Save(new StationProcess { StationId = station.Id, ProcessId = _id + 2 });
            RF.Save(new StationBindDevice { StationId = station.Id, MacAddress = "AA-BB-CC-DD-EE-FF" });

            var found = AppRuntime.Service.Resolve<StationController>().GetStation(station.Id);
            Assert.Equal(_id + 2, found.StationProcessList.Single().ProcessId);
            Assert.Equal("AA-BB-CC-DD-EE-FF", found.StationBindDeviceList.Single().MacAddress);
            // An id with no station returns null instead of throwing.
            Assert.Null(AppRuntime.Service.Resolve<StationController>().GetStation(_id + 3));
            // GetStations(resource, process) returns the resource's stations that carry that
            // process. A process that is not linked (_id+3) gives an empty result.
            Assert.Equal(station.Id, AppRuntime.Service.Resolve<StationController>().GetStations(_id + 1, _id + 2).Single().Id);
            Assert.Empty(AppRuntime.Service.Resolve<StationController>().GetStations(_id + 1, _id + 3));
        }
    }
}
