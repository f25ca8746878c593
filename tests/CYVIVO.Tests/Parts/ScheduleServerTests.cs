/*
 * Tests job scheduling end to end. Jobs saved through JobController become Hangfire recurring jobs
 * in a PostgreSQL job storage. They are run by the background job server that one static lazy
 * value starts once per process. Triggered runs are awaited by polling the monitoring API. The
 * tests check the job logs, the refusal of a job without a cron, the list of available job
 * classes, and two jobs run directly through Run. Run bypasses Hangfire but uses the same
 * JobContext shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Hangfire;
using Hangfire.Storage;
using Microsoft.Extensions.Configuration;
using CYVIVO.Common.Schdules;
using CYVIVO.Configuration;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.LES.Commons;
using CYVIVO.LES.PrepareItems;
using CYVIVO.LES.StockOrders;
using CYVIVO.MES.GrassSilkSummarys;
using CYVIVO.MES.Job;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.TaskManagement.WorkOrders.Jobs;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Schedule;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 104 的调度：经 JobController 保存的任务放进 PostgreSQL 上的作业存储，由调度服务器的后台作业服务执行
    /// </summary>
    [Collection("DataTests")]
    public class ScheduleServerTests
    {
        /// <summary>
        /// 调度服务器的后台作业服务（进程内只起一个）；"hangfire" 连接指向测试用的 PostgreSQL 库
        /// </summary>
        private static readonly Lazy<BackgroundJobServer> JobServer = new Lazy<BackgroundJobServer>(() =>
        {
            // The CYVIVO_TEST_HANGFIRE variable overrides the connection; when it is unset or
            // blank, a local default is used.
            var hangfire = Environment.GetEnvironmentVariable("CYVIVO_TEST_HANGFIRE");
            if (string.IsNullOrWhiteSpace(hangfire)) hangfire = "Host=127.0.0.1;Port=5432;Database=hangfire_test;Username=cyvivo;Password=cyvivo";
            // The config is swapped only while the server starts, so StartJobServer reads the
            // "hangfire" connection with the Npgsql provider; the finally block restores it even
            // if starting throws.
            var previous = AppRuntime.Config;
            AppRuntime.Config = new AppConfig(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:hangfire"] = hangfire,
                ["ConnectionProviders:hangfire"] = "Npgsql",
            }).Build());
            try { return CYVIVO.ScheduleServer.Program.StartJobServer(); }
            finally { AppRuntime.Config = previous; }
        });

        [Fact]
        public void A_saved_enabled_job_is_scheduled_runs_when_triggered_is_skipped_once_invalid_and_disabling_removes_it()
        {
            // Migrated per test because only this test and the part-pull and grass-silk tests need
            // the job tables.
            PartTables.Migrate(typeof(JobConfig), typeof(JobLog), typeof(JobLocker));
            // Starts the job server before the save so the recurring job can be picked up and
            // triggered.
            _ = JobServer.Value;
            // A success log 100 days old, beyond the 30-day period, so the cleanup job should
            // delete it.
            var old = new JobLog { Key = "ClearJobLogTest", State = JobState.Success, StartTime = DateTime.Now.AddDays(-100), UpdateDate = DateTime.Now };
            RF.Save(old);
            var job = new JobConfig
            {
                Name = "清理调度任务的日志",
                JobClass = typeof(ClearJobLog).GetQualifiedName(),
                Parameter = new ClearJobLogParameter { Period = 30 }.ToString(),
                CronExpression = "0 0 2 * * ?",
                State = State.Available,
                InvOrg = 1,
                EmployeeId = 1,
            };
            var controller = AppRuntime.Service.Resolve<JobController>();
            controller.Save(new EntityList<JobConfig> { job });
            // Saving an enabled job registers a recurring job whose id is the job's Key and whose
            // cron is the one given.
            Assert.Contains(RecurringJobs(), r => r.Id == job.Key && r.Cron == "0 0 2 * * ?");

            controller.Trigger(job);
            // Blocks until Hangfire reports the enqueued run as Succeeded, so the log rows below
            // are final.
            WaitForState(job.Key, "Succeeded");
            var log = Assert.Single(RF.Query<JobLog>().Where(p => p.Key == job.Key).ToList());
            Assert.Equal(JobState.Success, log.State);
            // Exactly one log for the run, carrying the 30-day period from the parameter in its
            // message.
            Assert.Equal("开始清空30天以前的日志", log.Message);
            // The 100-day-old log is gone, which shows the job ran with its parameter.
            Assert.Null(RF.Query<JobLog>().Where(p => p.Id == old.Id).FirstOrDefault());

            // 任务已不是可用状态时，调度中残留的执行被 RecurringJobFilter 取消：不再写日志
            DB.Update<JobConfig>().Set(p => p.State, State.Invalid).Where(p => p.Key == job.Key).Execute();
            controller.Trigger(job);
            WaitForState(job.Key, "Deleted");
            // Still a single log: the cancelled run wrote nothing.
            Assert.Single(RF.Query<JobLog>().Where(p => p.Key == job.Key).ToList());

            controller.Disable(new List<JobConfig> { job });
            // Disabling removes the recurring job from the storage.
            Assert.DoesNotContain(RecurringJobs(), r => r.Id == job.Key);
        }

        [Fact]
        public void A_job_without_a_cron_is_refused()
        {
            var job = new JobConfig { Name = "测试的任务", JobClass = typeof(TestJob).GetQualifiedName(), State = State.Available };
            var error = Assert.Throws<ValidationException>(() => AppRuntime.Service.Resolve<JobController>().Save(new EntityList<JobConfig> { job }));
            // The message names the job, so it reads "请设置" followed by the job name and the cron
            // prompt.
            Assert.Equal("请设置测试的任务调度Cron表达式", error.Message);
        }

        [Fact]
        public void Every_job_class_of_the_build_is_available()
        {
            // A test application with only the MES module, so FindAvailableJob searches the
            // assemblies of that module.
            var app = new RepositoryMapping.TestApp();
            app.Modules.Add(new CYVIVO.MES.Module());
            var previous = AppRuntime.App;
            AppRuntime.App = app;
            List<string> found;
            try { found = AppRuntime.Service.Resolve<JobController>().FindAvailableJob("", "").Select(p => p.JobClass).ToList(); }
            finally { AppRuntime.App = previous; }

            // Expected set by reflection: every non-abstract JobBase subclass with a JobAttribute
            // in JobBase's assembly.
            var jobs = typeof(JobBase).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(JobBase)) && !t.IsAbstract && t.GetCustomAttribute<JobAttribute>() != null)
                .Select(t => t.GetQualifiedName()).ToList();
            // Both lists are sorted, so only the set matters and not the order of discovery.
            Assert.Equal(jobs.OrderBy(n => n), found.OrderBy(n => n));
            Assert.Contains(typeof(PartPullJob).GetQualifiedName(), found);
            Assert.Contains(typeof(GrassSilkTreatProductExtraJob).GetQualifiedName(), found);
        }

        [Fact]
        public void The_part_pull_job_raises_pull_orders_for_parts_below_their_lowest_stock_and_logs_why_it_failed()
        {
            PartTables.Migrate(typeof(PrepareItemPull), typeof(StockOrderDetail), typeof(LotLpnOnhand), typeof(Transaction), typeof(JobLog), typeof(JobLocker), typeof(JobConfig));
            // Deleting every pull and the "两步调拨" transaction leaves one known pull and no document
            // subtype, so the job must fail on it.
            DB.Delete<PrepareItemPull>().Where(p => p.Id > 0).Execute();
            DB.Delete<Transaction>().Where(p => p.Code == "两步调拨").Execute();
            // Lowest stage 10 with a fixed demand of 5 for an item and warehouse used only here.
            RF.Save(new PrepareItemPull { ItemId = 880001, WarehouseId = 880001, LowestStage = 10, DemandType = DemandMode.FixedQuantity, FixedQuantity = 5 });

            var key = Run<PartPullJob>();
            // The failure is not thrown; it is written as the one log of the run, with the missing
            // subtype named.
            Assert.Equal("配件拉动调度失败：未配置单据小类【两步调拨】，无法创建备料单。", Assert.Single(RF.Query<JobLog>().Where(p => p.Key == key).ToList()).Message);
        }

        [Fact]
        public void The_extra_grass_silk_summary_keeps_the_unaudited_records_that_the_daily_summary_renews()
        {
            PartTables.Migrate(typeof(GrassSilkTreatProduct), typeof(GrassSilkSummary), typeof(VirtualWhAsnDetail), typeof(VirtualWhAsn), typeof(VirtualWhOutSoDetail), typeof(VirtualWhOutSo),
                typeof(LotLpnOnhand), typeof(WorkFeedSODetail), typeof(WorkFeedSO), typeof(RetAsnDetail), typeof(RetAsn), typeof(ProductFeedRecord), typeof(Transaction), typeof(JobLog), typeof(JobLocker), typeof(JobConfig));
            // The "虚仓返检" transaction is created only when no enabled one exists, so reruns do not
            // add duplicates.
            if (RF.Query<Transaction>().Where(p => p.Name == "虚仓返检" && p.State == State.Enable).Count() == 0)
                RF.Save(new Transaction { Code = "VWR", Name = "虚仓返检", State = State.Enable });
            // ProductIdentify No marks the record as not yet audited.
            var unaudited = new GrassSilkTreatProduct { No = "GST-EXTRA", BillDate = DateTime.Today, ProductIdentify = YesNo.No };
            RF.Save(unaudited);

            var key = Run<GrassSilkTreatProductExtraJob>();
            // The extra job logs no failure and leaves the unaudited record in place.
            Assert.DoesNotContain("失败", Assert.Single(RF.Query<JobLog>().Where(p => p.Key == key).ToList()).Message);
            Assert.NotNull(RF.Query<GrassSilkTreatProduct>().Where(p => p.Id == unaudited.Id).FirstOrDefault());
            Run<GrassSilkTreatProductJob>();
            // The daily job, run afterwards, removes that same record.
            Assert.Null(RF.Query<GrassSilkTreatProduct>().Where(p => p.Id == unaudited.Id).FirstOrDefault());
        }

        /// <summary>
        /// 如调度服务器那样执行一次任务，返回其日志的 Key
        /// </summary>
        private static string Run<TJob>() where TJob : JobBase, new()
        {
            // A fresh GUID key, so the job logs of this run can be found apart from all others.
            var key = Guid.NewGuid().ToString("N");
            // Calls Execute directly, without Hangfire, so the job runs on the test thread and its
            // log exists when Run returns.
            new TJob().Execute(new JobContext { Key = key, JobClass = typeof(TJob).GetQualifiedName() });
            return key;
        }

        private static List<RecurringJobDto> RecurringJobs()
        {
            // The using declaration disposes the storage connection once the list is returned.
            using var connection = JobStorage.Current.GetConnection();
            return connection.GetRecurringJobs();
        }

        /// <summary>
        /// 等到调度任务最近一次放入队列的执行到达给定状态（执行完为 Succeeded，被取消为 Deleted）
        /// </summary>
        private static void WaitForState(string key, string state)
        {
            // Single throws if the recurring job is missing; LastJobId is the run that the trigger
            // just enqueued.
            var jobId = RecurringJobs().Single(r => r.Id == key).LastJobId;
            var monitoring = JobStorage.Current.GetMonitoringApi();
            // Polls up to 120 times at 500 ms, about 60 seconds; the null checks cover a job whose
            // details or history are not yet readable.
            for (var i = 0; i < 120 && monitoring.JobDetails(jobId)?.History.FirstOrDefault()?.StateName != state; i++) Thread.Sleep(500);
            // Asserted again after the loop, so a timeout fails with the state actually reached.
            Assert.Equal(state, monitoring.JobDetails(jobId).History.First().StateName);
        }
    }
}
