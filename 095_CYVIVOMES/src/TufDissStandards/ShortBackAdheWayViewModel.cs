/*
 * Serializable, criteria-queryable view model for choosing a back-adhesive option, pairing a
 * ShortBackAdheWay value with its name. DisplayMember makes ShortBackAdheWay, not the name, the
 * text shown for a row.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Services;
using System;

namespace CYVIVO.MES.TufDissStandards
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("背胶选择")]
    [DisplayMember(nameof(ShortBackAdheWay))]
    public class ShortBackAdheWayViewModel : ViewModel
    {
        [Label("背胶")]
        public readonly static Property<string> ShortBackAdheWayProperty = P<ShortBackAdheWayViewModel>.Register(e => e.ShortBackAdheWay);
        public string ShortBackAdheWay { get => GetProperty(ShortBackAdheWayProperty); set => SetProperty(ShortBackAdheWayProperty, value); }

        /// <summary>
        /// ShortBackAdheWayName is a separate string and is not the display member.
        /// </summary>
        [Label("背胶名称")]
        public readonly static Property<string> ShortBackAdheWayNameProperty = P<ShortBackAdheWayViewModel>.Register(e => e.ShortBackAdheWayName);
        public string ShortBackAdheWayName { get => GetProperty(ShortBackAdheWayNameProperty); set => SetProperty(ShortBackAdheWayNameProperty, value); }


    }
}
