using CYVIVO.Common.Alert;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;


namespace CYVIVO.Common.Messages
{
}
