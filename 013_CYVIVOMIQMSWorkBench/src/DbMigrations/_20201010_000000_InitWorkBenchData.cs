/*
 * Seeds the QMS workbench tables with demo data: two page layouts and a set of dashboard
 * components whose contents come from text and script files embedded in this assembly. Up runs its
 * work through RunCode inside a transaction scope on the QMS report connection. Layouts and
 * components are each inserted only when their table is empty, so running it again on a seeded
 * database adds nothing. CreateComponent and the layout code both load content through
 * GetWorkBenchInfo. Any exception is logged and the scope is still completed. Down does nothing.
 */
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.MI.QMS.WorkBench;
using CYVIVO.WorkBenchCommon.Workbench.Base;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;

namespace CYVIVO.MI.QMS.WorkBench.DbMigrations
{
    //后台代码实现数据连接字符串连接配置
    public class _20201010_000000_InitWorkBenchData : ManualDbMigration
    {
        /// <summary>
        /// Uses the same connection name as the transaction scope in Up, so the migration and its
        /// inserts target one database.
        /// </summary>
        public override string DbSetting { get {  return QmsReportProvider.ConnectionStringName; } }

        public override ManualMigrationType Type => ManualMigrationType.Init;

        public override string Description => "添加QMS工作台demo初始化数据";

        /// <summary>
        /// Left empty: rolling this migration back leaves the seeded layouts and components in
        /// place.
        /// </summary>
        protected override void Down()
        {

        }

        protected override void Up()
        {
            RunCode(db =>
            {
                // Both inserts share this scope, so they are committed together when Complete is
                // called below.
                using (var scope = DbAccesserFactory.TransactionScope(QmsReportProvider.ConnectionStringName))
                {
                    ///插入：Base_LayoutInfo
                    try
                    {
                        int layinfocount = LayoutInfo.Repository.CountAll();
                        // The check is all-or-nothing: if even one layout already exists, neither
                        // demo layout is inserted.
                        if (layinfocount == 0)
                        {
                            LayoutInfo layoutInfo1 = new LayoutInfo();
                            layoutInfo1.Code = "品质经理工作台布局";
                            layoutInfo1.Description = "品质经理工作台布局";
                            // The layout body is the UTF-8 text of the embedded file, not a path
                            // to it.
                            layoutInfo1.Content = GetWorkBenchInfo("PZLayout.txt");
                            RepositoryFactory.Save(layoutInfo1);
                            LayoutInfo layoutInfo2 = new LayoutInfo();
                            layoutInfo2.Code = "检验员工作台布局";
                            layoutInfo2.Description = "检验员工作台布局";
                            layoutInfo2.Content = GetWorkBenchInfo("JYLayout.txt");
                            RepositoryFactory.Save(layoutInfo2);
                        }
                        //插入：Base_ComponentInfo
                        int conInfoCount = ComponentInfo.Repository.CountAll();
                        // This check is independent of the layout check, so components can be
                        // seeded into a database that already has layouts.
                        if (conInfoCount == 0)
                        {
                            // All components are gathered first and saved in a single Save call on
                            // the list.
                            var coms = new EntityList<ComponentInfo>();
                            coms.Add(CreateComponent("TaskAndKpiAnalysis", "任务管理和绩效分析", "TaskAndKpiAnalysis.js"));
                            coms.Add(CreateComponent("CustomerComplaintRate", "年度客户投诉次数", "CustomerComplaintRate.js"));
                            coms.Add(CreateComponent("MonthsClosedRate", "改善关闭率", "MonthsClosedRate.js"));
                            coms.Add(CreateComponent("FpyRate", "过程直通率", "FpyRate.js"));
                            coms.Add(CreateComponent("MaintRate", "市场累积维修率", "MaintRate.js"));
                            coms.Add(CreateComponent("FirstInspBillReportChart", "每日首检直通率", "FirstInspBillReportChart.js"));
                            coms.Add(CreateComponent("ReturnedRateChart", "客诉批退率", "ReturnedRateChart.js"));
                            coms.Add(CreateComponent("InspBillReportChart", "成品检验批次合格率", "InspBillReportChart.js"));
                            coms.Add(CreateComponent("QmsCostChart", "质量成本", "QmsCostChart.js"));
                            coms.Add(CreateComponent("IqcFailModeRateChart", "本月来料不合格处理情况", "IqcFailModeRateChart.js"));
                            coms.Add(CreateComponent("IqcBillSupplierMReportChart", "本月来料质量最差供应商排名", "IqcBillSupplierMReportChart.js"));
                            coms.Add(CreateComponent("AbnormalItemHisInfoList", "异常物料下线历史信息", "AbnormalItemHisInfoList.js"));
                            coms.Add(CreateComponent("Announcement", "通知公告", "Announcement.js"));
                            coms.Add(CreateComponent("ComStatisticsInfo", "检验员工作台信息", "ComStatisticsInfo.js"));
                            coms.Add(CreateComponent("IncomingHisInfoBoard", "来料不合格历史信息", "IncomingHisInfoBoard.js"));
                            coms.Add(CreateComponent("InspectionItem", "检验项目", "InspectionItem.js"));
                            coms.Add(CreateComponent("IqcWritingReport", "填写报告", "IqcWritingReport.js"));
                            coms.Add(CreateComponent("MyTaskAndAlertInfo", "我的任务和预警信息", "MyTaskAndAlertInfo.js"));
                            coms.Add(CreateComponent("QualityDocument", "品质文档", "QualityDocument.js"));
                            RepositoryFactory.Save(coms);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is written to the log, without the stack
                        // trace.
                        AppRuntime.Logger.Error(ex.Message);
                    }
                    // This runs after the catch as well, so rows saved before a failure are still
                    // committed.
                    scope.Complete();
                }
            });
        }

        /// <summary>
        /// Builds an unsaved component: code and description are taken as given, and the content is
        /// read from the named embedded file.
        /// </summary>
        private ComponentInfo CreateComponent(string code, string description, string fileName)
        {
            var component = new ComponentInfo();
            component.Code = code;
            component.Description = description;
            component.Content = GetWorkBenchInfo(fileName);
            return component;
        }

        /// <summary>
        /// Resolves the resource name by appending the file name to a fixed namespace prefix, e.g.
        /// "JYLayout.txt" becomes
        /// "CYVIVO.MI.QMS.WorkBench.DbMigrations.WorkBenchDemos.JYLayout.txt"; if no resource has
        /// that name, GetManifestResourceStream returns null and the Length access throws.
        /// </summary>
        private string GetWorkBenchInfo(string fileName)
        {
            Assembly assembly = typeof(_20201010_000000_InitWorkBenchData).Assembly;//当前程序集         
            Stream st = assembly.GetManifestResourceStream($"CYVIVO.MI.QMS.WorkBench.DbMigrations.WorkBenchDemos.{fileName}");
            // Convert.ToInt32 throws OverflowException for a resource longer than int.MaxValue
            // bytes.
            int iFileLen = Convert.ToInt32(st.Length);
            byte[] byData = new byte[iFileLen];
            BinaryReader br = new BinaryReader(st);
            for (int i = 0; i < iFileLen; i++)
            {
                br.Read(byData, 0, iFileLen);
            }
            // The bytes are decoded as UTF-8.
            var str = Encoding.UTF8.GetString(byData);
            br.Close();
            st.Close();
            return str;
        }
    }
}
