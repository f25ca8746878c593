/*
 * Connects QMS entities to the relational database through the connection string setting named
 * QMS.
 */
using CYVIVO.Domain.ORM;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS
{
    public class QmsEntityDataProvider : RdbDataProvider
    {
        public new static readonly string ConnectionStringName = nameof(QMS);

        protected override string ConnectionStringSettingName => ConnectionStringName;
    }
}
