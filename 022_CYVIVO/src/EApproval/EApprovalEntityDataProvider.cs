/*
 * Routes e-approval entity repositories to a relational data provider bound to the connection
 * string setting named MES, which the migrations also use.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.EApproval
{    
    [DataProvider(typeof(EApprovalEntityDataProvider))]
    public class EApprovalEntityRepository<T> : EntityRepository<T> where T : Entity
    {
        
    }

    public class EApprovalEntityDataProvider : RdbDataProvider
    {
        public static readonly string ConnectionStringName = "MES";

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }       
    }
}
