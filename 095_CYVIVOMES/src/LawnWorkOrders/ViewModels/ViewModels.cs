using System.Linq.Expressions;
using CYVIVO.Domain;

using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;


namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
}
