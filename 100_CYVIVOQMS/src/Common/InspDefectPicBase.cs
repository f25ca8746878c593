/*
 * Defines a child entity that links a defect picture record to one defect. A numeric reference id
 * and the matching Defect entity are registered as a pair, so the Defect property is resolved
 * through the id held in DefectIdProperty.
 */
using System;

using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    [Serializable]
    [ChildEntity]
    [Label("缺陷图片")]
    public class InspDefectPicBase : DataEntity
    {
        protected InspDefectPicBase() { }


        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        public static readonly IRefIdProperty DefectIdProperty = P<InspDefectPicBase>.RegisterRefId(e => e.DefectId, ReferenceType.Normal);

        public double DefectId
        {
            // The getter casts the stored id directly to double, so this reference has no null
            // value.
            get { return (double)GetRefId(DefectIdProperty); }
            set { this.SetRefId(DefectIdProperty, value); }
        }

        public static readonly RefEntityProperty<Defect> DefectProperty = P<InspDefectPicBase>.RegisterRef(e => e.Defect, DefectIdProperty);

        public Defect Defect
        {
            get { return GetRefEntity(DefectProperty); }
            set { this.SetRefEntity(DefectProperty, value); }
        }
    }
}
