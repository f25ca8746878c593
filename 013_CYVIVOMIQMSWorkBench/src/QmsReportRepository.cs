/*
 * Generic repository whose DataProvider attribute sends entity access through QmsReportProvider.
 * That provider takes its database connection from the setting named "master".
 */
namespace CYVIVO.MI.QMS.WorkBench
{
    using CYVIVO.Domain;
    using CYVIVO.Domain.ORM;


    [DataProvider(typeof(QmsReportProvider))]
    public class QmsReportRepository<T> : EntityRepository<T> where T : Entity
    {
    }

    public class QmsReportProvider : RdbDataProvider
    {
        public static readonly string ConnectionStringName = "master";

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
