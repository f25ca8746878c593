/*
 * Starts the schedule server. The hosting configuration is read into AppRuntime.Config, the server
 * app is started, and the workflow engine is registered. A Hangfire BackgroundJobServer then
 * listens on the listed queues until the host stops. The configuration has to be set before the
 * server app and the job server start, so that they read it.
 */
using System;
using Hangfire;
using Hangfire.States;
using Microsoft.Extensions.Hosting;
using CYVIVO.Configuration;
using CYVIVO.Schedule;
using CYVIVO.Schedule.Filters;
using CYVIVO.Server;

namespace CYVIVO.ScheduleServer
{
    /// <summary>
    /// 调度服务器：读取与应用服务器相同的设置，初始化所有模块，登记工作流引擎，运行调度任务的后台作业服务
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// ScheduleApi 放调度任务的队列（queue0–queue4）与默认队列
        /// </summary>
        public static readonly string[] Queues = { "queue0", "queue1", "queue2", "queue3", "queue4", EnqueuedState.DefaultQueue };

        /// <summary>
        /// Order matters: config, then host build, then ServerApp.Start, then the workflow engine,
        /// and only then the job server.
        /// </summary>
        public static void Main(string[] args)
        {
            // ContentRootPath is set to the binary's folder, so settings files are found there
            // whatever the working directory is.
            var builder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory
            });
            AppRuntime.Config = new AppConfig(builder.Configuration);
            var host = builder.Build();
            new ServerApp().Start();
            CYVIVO.Server.Program.AddWorkflowEngine(builder.Configuration);
            // The using block disposes the job server, which stops its workers, when host.Run
            // returns at shutdown.
            using (StartJobServer())
            {
                host.Run();
            }
        }

        /// <summary>
        /// 用 ScheduleApi 配置的存储启动后台作业服务；已停用的任务由 RecurringJobFilter 取消执行
        /// </summary>
        public static BackgroundJobServer StartJobServer()
        {
            // Touching Instance runs ScheduleApi's initialization, which per its documentation
            // sets up the job storage that BackgroundJobServer needs.
            _ = ScheduleApi.Instance;
            // Added to the global filters, so it applies to every job this server runs.
            GlobalJobFilters.Filters.Add(new RecurringJobFilter());
            return new BackgroundJobServer(new BackgroundJobServerOptions { Queues = Queues });
        }
    }
}
