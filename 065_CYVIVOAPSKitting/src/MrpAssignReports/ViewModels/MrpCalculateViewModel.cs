/*
 * Holds the inputs for an MRP calculation: the chosen MrpAssignProject, referenced by id, its name
 * read through that reference, a calculation deadline and a flag for synchronising MRP supply
 * data. Values go through registered static property keys on the ViewModel base rather than
 * fields.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.MrpAssignReports.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("MRP计算")]
    public class MrpCalculateViewModel : ViewModel
    {

        /// <summary>
        /// MRP方案
        /// </summary>
        [Label("MRP方案")]
        public static readonly IRefIdProperty
            MrpAssignProjectIdProperty = P<MrpCalculateViewModel>.RegisterRefId(e => e.MrpAssignProjectId, ReferenceType.Normal);

        /// <summary>
        /// The getter casts GetRefId's result to double, and the setter stores the double through
        /// SetRefId on the same key.
        /// </summary>
        public double MrpAssignProjectId
        {
            get { return (double)GetRefId(MrpAssignProjectIdProperty); }
            set { SetRefId(MrpAssignProjectIdProperty, value); }
        }


        /// <summary>
        /// Registered with MrpAssignProjectIdProperty as its id key, so the project returned here
        /// is the one that id identifies.
        /// </summary>
        public static readonly
            RefEntityProperty<MrpAssignProject>
            MrpAssignProjectProperty = P<MrpCalculateViewModel>.RegisterRef(e => e.MrpAssignProject, MrpAssignProjectIdProperty);

        public MrpAssignProject MrpAssignProject
        {
            get { return GetRefEntity(MrpAssignProjectProperty); }
            set { SetRefEntity(MrpAssignProjectProperty, value); }
        }

        /// <summary>
        /// RegisterView derives this value from MrpAssignProject.Name, so the accessor below has
        /// only a getter and the name follows whatever project is referenced.
        /// </summary>
        [Label("MRP方案名称")]
        public static readonly Property<string> MrpAssignProjectNameProperty = P<MrpCalculateViewModel>.RegisterView(e => e.MrpAssignProjectName, p => p.MrpAssignProject.Name);

        public string MrpAssignProjectName
        {
            get { return GetProperty(MrpAssignProjectNameProperty); }
        }

        [Label("MRP计算截止日期")]
        public static readonly Property<DateTime> MrpCalDeadlineProperty = P<MrpCalculateViewModel>.Register(e => e.MrpCalDeadline);
        public DateTime MrpCalDeadline
        {
            get { return GetProperty(MrpCalDeadlineProperty); }
            set { SetProperty(MrpCalDeadlineProperty, value); }
        }

        [Label("同步MRP供应数据")]
        public static readonly Property<bool> SyncMrpSupplyDataProperty = P<MrpCalculateViewModel>.Register(e => e.SyncMrpSupplyData);
        public bool SyncMrpSupplyData
        {
            get
            {
                return GetProperty(SyncMrpSupplyDataProperty);
            }
            set
            {
                SetProperty(SyncMrpSupplyDataProperty, value);
            }
        }
    }
}
