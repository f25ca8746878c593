/*
 * Adds a fixture type value to the inherited fixture info and marks it serializable.
 */
using CYVIVO.Elec.Core.Fixtures;
using CYVIVO.EventMessages.EMS.Fixtures;
using System;

namespace CYVIVO.Elec.MES.Routings.FixtureDemands
{
    [Serializable]

    public class ExtFixtureInfo : FixtureInfo
    {
        public FixtureType FixtureType { get; set; }
    }
}
