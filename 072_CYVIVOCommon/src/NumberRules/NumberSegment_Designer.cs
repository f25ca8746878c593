using CYVIVO.Common.Algorithm;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;


namespace CYVIVO.Common.NumberRules
{
}
