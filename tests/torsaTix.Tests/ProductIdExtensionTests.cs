/*
 * Checks the ProductId family predicates, called both as extensions and through
 * ProductIdExtension, including cases that must be false. SP710BUS counts as SP700B and SP710 but
 * not SP700, SP710P as SP710X but not SP710, and CR300 as corrosion but not probe; UNKNOWN is not
 * EM400. Each line joins its checks with &&, so any one failing check fails that line.
 */
using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    public class ProductIdExtensionTests
    {
        [Fact]
        public void FamiliesHoldTheirVariants()
        {
            Assert.True(ProductId.SP710BUS.IsSP700B() && !ProductId.SP710BUS.IsSP700() && ProductId.SP710BUS.IsSP710());
            Assert.True(ProductIdExtension.IsSP700(ProductId.SP700CT) && ProductId.SP710P.IsSP710X() && !ProductId.SP710P.IsSP710());
            Assert.True(ProductIdExtension.IspHORPModel(ProductId.PH_ORP_2) && ProductId.PH_ORP_2.IsSp700X() && !ProductId.SP710.IsSp700X());
            Assert.True(ProductId.SP800.IsSp91X() && !ProductId.SP800.IsSp910() && ProductId.SP910OIL.IsSp910());
            Assert.True(ProductId.SP395T.IsSp395() && ProductId.SP350N.IsSp350() && ProductId.SP400NCA.IsSp400() && !ProductId.SP380P.IsSp380());
            Assert.True(ProductId.LSP201.IsLSP101Series() && ProductId.LSP300.IsLSP100Series() && ProductId.LSP300.IsLevelSensor());
            Assert.True(ProductId.ST510.IsST500xx() && ProductId.ST590.IsProbe() && ProductId.CR300.IsCorrosion() && !ProductId.CR300.IsProbe());
            Assert.True(ProductId.BTA400C.IsBTA400() && ProductId.BTA100.IsBTAX00() && ProductId.SP355.IsEM401() && !ProductId.UNKNOWN.IsEM400());
        }
    }
}
