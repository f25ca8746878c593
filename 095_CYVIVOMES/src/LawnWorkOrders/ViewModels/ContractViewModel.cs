/*
 * Wraps a single contract number in a serializable root view model, so it moves through the same
 * managed property machinery as the other view models.
 */
using System;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.LawnWorkOrders.ViewModels
{
    [Serializable]
    [RootEntity]
    public class ContractViewModel : ViewModel
    {
        #region Property Regist

        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<ContractViewModel>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get => GetProperty(ContractNoProperty);
            set => SetProperty(ContractNoProperty, value);
        }

        #endregion
    }
}
