/*
 * Holds the filters for searching push plugins: name, DLL name and push class are substring
 * matches, and sender type is an exact match. Fetch hands the criteria to
 * PushPlugController.GetPushPlugs, which applies only the filters that are set. That method also
 * applies this object's ordering and paging info. The result is loaded with view properties.
 */
using CYVIVO.Domain;
namespace CYVIVO.Common.Sender
{
    using Domain;
    using CYVIVO.Domain.Validation;
    using ManagedProperty;
    using ObjectModel;
    using Services;
    using System;

    [Serializable]
    [QueryEntity]
    [DisplayMember(nameof(Name))]
    public class PushPlugCriteria : Criteria
    {
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<PushPlugCriteria>.Register(e => e.Name);

        [Label("Dll名称")]
        public static readonly Property<string> DllNameProperty = P<PushPlugCriteria>.Register(e => e.DllName);

        [Label("推送类")]
        public static readonly Property<string> PushClassProperty = P<PushPlugCriteria>.Register(e => e.PushClass);

        [Label("推送类型")]
        public static readonly Property<SenderType?> SenderTypeProperty = P<PushPlugCriteria>.Register(e => e.SenderType);

        public string Name
        {
            get => GetProperty(NameProperty);
            set => SetProperty(NameProperty, value);
        }

        public string DllName
        {
            get => GetProperty(DllNameProperty);
            set => SetProperty(DllNameProperty, value);
        }

        public string PushClass
        {
            get => GetProperty(PushClassProperty);
            set => SetProperty(PushClassProperty, value);
        }

        public SenderType? SenderType
        {
            get => GetProperty(SenderTypeProperty);
            set => SetProperty(SenderTypeProperty, value);
        }

        /// <summary>
        /// The controller is resolved from the service container, so any registered override of
        /// GetPushPlugs is used.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PushPlugController>().GetPushPlugs(this);
        }
    }
}
