/*
 * Sorts ProductId values into families with bool extension methods, each an equality check against
 * fixed members. Several methods build on others: IsSp91X contains IsSp910, IsSP710X adds SP710P
 * to IsSP710, IsSp700X takes in the pH/ORP models through IspHORPModel, IsLevelSensor contains
 * both LSP series, and IsProbe contains IsST500xx. Families overlap: SP700 satisfies IsSP700 and
 * IsSp700X, and SP355 satisfies IsSp355 and IsEM401. A caller that tests them in sequence
 * therefore takes the first family that matches.
 */
namespace torsaTix.Model
{
    /// <summary>
    /// Product families, as the pages and tabs choose by them.
    /// </summary>
    public static class ProductIdExtension
    {
        public static bool IsSp200(this ProductId id) => id == ProductId.SP200;

        public static bool IsSp210(this ProductId id) => id == ProductId.SP210;

        /// <summary>
        /// The SP350, SP350P and SP350N count as one family.
        /// </summary>
        public static bool IsSp350(this ProductId id) => id == ProductId.SP350 || id == ProductId.SP350P || id == ProductId.SP350N;

        public static bool IsSp355(this ProductId id) => id == ProductId.SP355;

        public static bool IsSp360(this ProductId id) => id == ProductId.SP360;

        public static bool IsSp380(this ProductId id) => id == ProductId.SP380;

        public static bool IsSp380P(this ProductId id) => id == ProductId.SP380P;

        /// <summary>
        /// The SP395T and SP395N belong to the SP395 family.
        /// </summary>
        public static bool IsSp395(this ProductId id) => id == ProductId.SP395 || id == ProductId.SP395T || id == ProductId.SP395N;

        /// <summary>
        /// The SP400NCA counts as an SP400.
        /// </summary>
        public static bool IsSp400(this ProductId id) => id == ProductId.SP400 || id == ProductId.SP400NCA;

        public static bool IsSp505(this ProductId id) => id == ProductId.SP505;

        public static bool IsSp600(this ProductId id) => id == ProductId.SP600;

        /// <summary>SP-700 line without the fluorescein channel (the "B" models have it).</summary>
        public static bool IsSP700(this ProductId id)
        {
            // The SP710 models without B are included, so these models also satisfy IsSP710.
            return id == ProductId.SP700 || id == ProductId.SP700CT || id == ProductId.SP710 ||
                   id == ProductId.SP710US || id == ProductId.SP710CA;
        }

        /// <summary>SP-700 line with the fluorescein channel.</summary>
        public static bool IsSP700B(this ProductId id)
        {
            // Every model here except SP700B also satisfies IsSP710.
            return id == ProductId.SP700B || id == ProductId.SP710B || id == ProductId.SP710BUS || id == ProductId.SP710BCA;
        }

        /// <summary>SP-700 models and the pH/ORP modules, which share the SP-700 page.</summary>
        public static bool IsSp700X(this ProductId id)
        {
            // Unlike IsSP700 and IsSP700B, this leaves out every SP710 model.
            return id == ProductId.SP700 || id == ProductId.SP700B || id == ProductId.SP700CT || id.IspHORPModel();
        }

        public static bool IsSP710(this ProductId id)
        {
            return id == ProductId.SP710 || id == ProductId.SP710B || id == ProductId.SP710US ||
                   id == ProductId.SP710BUS || id == ProductId.SP710CA || id == ProductId.SP710BCA;
        }

        /// <summary>
        /// SP710P belongs here but not to IsSP710, and SP710PP belongs to neither.
        /// </summary>
        public static bool IsSP710X(this ProductId id) => id.IsSP710() || id == ProductId.SP710P;

        public static bool IsSP710PP(this ProductId id) => id == ProductId.SP710PP;

        public static bool IspHORPModel(this ProductId id)
        {
            return id == ProductId.PH_ORP || id == ProductId.PH_ORP_2 || id == ProductId.PH_ORP_3;
        }

        public static bool IsSp910(this ProductId id)
        {
            return id == ProductId.SP910 || id == ProductId.SP910CT || id == ProductId.SP910HAOSHI || id == ProductId.SP910CREST ||
                   id == ProductId.SP910US || id == ProductId.SP910OIL;
        }

        /// <summary>The SP-910 platform: SP-910 models, SP-308, SP-800, SP-1900 and the DR-1300FL.</summary>
        public static bool IsSp91X(this ProductId id)
        {
            // Accepts everything IsSp910 accepts, plus four other models.
            return id.IsSp910() || id == ProductId.SP308 || id == ProductId.SP800 || id == ProductId.SP1900 || id == ProductId.DR1300_FL;
        }

        public static bool IsHM1700(this ProductId id) => id == ProductId.HM1700;

        public static bool IsEM400(this ProductId id) => id == ProductId.EM400;

        /// <summary>EM-401 platform; the SP-355 is built on it.</summary>
        public static bool IsEM401(this ProductId id) => id == ProductId.EM401 || id == ProductId.SP355;

        /// <summary>
        /// Only the three LSP x00 models; their x01 counterparts are in IsLSP101Series.
        /// </summary>
        public static bool IsLSP100Series(this ProductId id)
        {
            return id == ProductId.LSP100 || id == ProductId.LSP200 || id == ProductId.LSP300;
        }

        public static bool IsLSP101Series(this ProductId id)
        {
            return id == ProductId.LSP101 || id == ProductId.LSP201 || id == ProductId.LSP301;
        }

        /// <summary>Level and pressure-level sensors.</summary>
        public static bool IsLevelSensor(this ProductId id)
        {
            // LS202 and LS200 plus the six models of the two LSP series.
            return id == ProductId.LS202 || id == ProductId.LS200 || id.IsLSP100Series() || id.IsLSP101Series();
        }

        public static bool IsBTAX00(this ProductId id) => id == ProductId.BTA100 || id == ProductId.BTAX00;

        public static bool IsBTA400(this ProductId id) => id == ProductId.BTA400 || id == ProductId.BTA400C;

        public static bool IsCorrosion(this ProductId id) => id == ProductId.CR200 || id == ProductId.CR300;

        /// <summary>
        /// ST590 is not included; IsProbe adds it separately.
        /// </summary>
        public static bool IsST500xx(this ProductId id) => id == ProductId.ST500 || id == ProductId.ST510;

        /// <summary>The products of the generic probe page (system tab, then the app's factory tab): the ST probes and the UC50.</summary>
        public static bool IsProbe(this ProductId id) => id.IsST500xx() || id == ProductId.ST590 || id == ProductId.UC50;
    }
}
