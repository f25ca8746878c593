/*
 * Defines the parameter entity for a scheduled Andon message-push job, with one integer setting
 * labelled as the number of records per run. A separate view config places that field on the job
 * parameter's list, detail, edit and add views.
 */
using System;
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Job
{
    [RootEntity]
    [Label("安灯管理消息推送参数")]
    [Serializable]
    public class AndonMessageSendJobParameter : JobParameter
    {
        [Label("每次执行条数")] public static readonly Property<int> AmountPerTimeProperty = P<AndonMessageSendJobParameter>.Register<int>(e => e.AmountPerTime);

        public int AmountPerTime
        {
            get => GetProperty(AmountPerTimeProperty);
            set => SetProperty(AmountPerTimeProperty, value);
        }
    }

    public class AndonMessageSendJobParameterViewConfig : WebViewConfig<AndonMessageSendJobParameter>
    {
        protected override void ConfigView()
        {
            // The label is set here as well as on the property registration. The four ShowInWhere
            // flags are combined with bitwise OR, so the field shows in all four views.
            View.Property(p => p.AmountPerTime).HasLabel("每次执行条数").Show(ShowInWhere.List | ShowInWhere.Detail | ShowInWhere.Edit | ShowInWhere.Add);
        }
    }
}
