/*
 * Gives the base relational data provider the name of its connection string setting, which the
 * override reads from the shared static field.
 */
using System.Data.Common;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.FMEA
{
    public class FmeaEntityDataProvider : RdbDataProvider
    {
        public static readonly string ConnectionStringName = "QMS";
        
        protected override string ConnectionStringSettingName {
            get {
                return ConnectionStringName;
            }
        }
    }
}
