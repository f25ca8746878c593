/*
 * Stores defect images as child records of a Problem. Each DefectPicture holds raw picture bytes
 * plus an aggregation reference to its owning Problem by numeric id. DefectPictureConfig maps it
 * onto the PDCA_PICTURE table with all properties and turns on phantoms.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.DataAuth;
using CYVIVO.MetaModel;
using CYVIVO.Utils;
using CYVIVO.Resources;

namespace CYVIVO.PDCA.Report
{
    [Serializable]
    [ChildEntity]
    [Label("不良图片")]
    public class DefectPicture : DataEntity
    {
        /// <summary>
        /// Picture
        /// </summary>
        [Label("不良图片")]
        public static readonly Property<byte[]> PictureProperty = P<DefectPicture>.Register(e => e.Picture);
        /// <summary>
        /// 问题点
        /// </summary>
        [Label("问题")]
        public static readonly IRefIdProperty ProblemIdProperty = P<DefectPicture>.RegisterRefId<double>(e => e.ProblemId, ReferenceType.Aggregation);
        /// <summary>
        /// ProblemProperty resolves the Problem entity from the id held by ProblemIdProperty, so
        /// ProblemId and Problem are two views of one link.
        /// </summary>
        public static readonly RefEntityProperty<Problem> ProblemProperty = P<DefectPicture>.RegisterRef<Problem>(e => e.Problem, ProblemIdProperty);

        public byte[] Picture
        {
            get { return GetProperty(PictureProperty); }
            set { SetProperty(PictureProperty, value); }
        }

        public double ProblemId
        {
            // ProblemId is a non-nullable double, so the cast expects every picture to be attached
            // to a Problem.
            get { return (double)GetRefId(ProblemIdProperty); }
            set { SetRefId(ProblemIdProperty, value); }
        }

        public Problem Problem
        {
            get { return GetRefEntity(ProblemProperty); }
            set { SetRefEntity(ProblemProperty, value); }
        }

        public DefectPicture()
            : base()
        {
        }
    }

    internal class DefectPictureConfig : EntityConfig<DefectPicture>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PDCA_PICTURE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
