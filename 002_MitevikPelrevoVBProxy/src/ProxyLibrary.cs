/*
 * Publishes a fixed catalogue of forty-seven calculations to the calculation framework as one
 * exported library, but only when the host process runs as 32-bit. Each field pairs an identifier,
 * two optional codes and a description with a factory delegate that passes the same identifier to
 * CalculationFactory.CreateInstance, so no calculation object is built until that delegate is
 * invoked. The constructor first registers every field in AllCalculations and then sorts them into
 * named groups. The group named All holds the four entries C161, C162, C164 and C165, the group
 * named Legacy holds the other forty-three, and seven more groups are registered empty. In a
 * 64-bit process the constructor body adds nothing, so the library contributes no calculations or
 * groups of its own.
 */
namespace Mitevik.Pelrevo.VBProxy
{
    /// <summary>
    /// The MEF export lets a composition container discover this class as an ICalculationLibrary
    /// and create it through its public parameterless constructor; all registration happens inside
    /// that constructor, with no later initialisation step.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(Mitevik.Pelrevo.Calculation.ICalculationLibrary))]
    public class ProxyLibrary : Mitevik.Pelrevo.Calculation.SingleLibrary
    {
        /// <summary>
        /// The arguments are, in order, the identifier, a code starting with F or empty, a code
        /// starting with K or empty, and the display description; this entry sets only the K code.
        /// Every field's lambda passes the same string as its first argument, a pairing to keep
        /// when adding an entry. These initialisers run before the constructor body, so all
        /// forty-seven details are built even in a 64-bit process where none is registered.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.CalculationDetail c161 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C161", string.Empty, "K171", "Flowrate - Turbine Meter WF", () => CalculationFactory.CreateInstance("C161"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c162 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C162", string.Empty, "K172", "Totalisation - Turbine Meter WF", () => CalculationFactory.CreateInstance("C162"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c164 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C164", string.Empty, "K173", "Flowrate - Water Fraction and Shrinkage Factor", () => CalculationFactory.CreateInstance("C164"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c165 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C165", string.Empty, "K174", "Flow Totalisation - Water Fraction and Shrinkage Factor", () => CalculationFactory.CreateInstance("C165"));
        /// <summary>
        /// From here several entries set only the F code and leave the K code empty, e.g. C004
        /// carries F004. Others, such as C010 with F010 and K168, set both codes.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.CalculationDetail c004 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C004", "F004", string.Empty, "ISO 5167-1:1991 - Orifice Flow Calculation", () => CalculationFactory.CreateInstance("C004"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c005 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C005", "F005", string.Empty, "ISO 5167-1:1991 - Venturi Flow Calculation", () => CalculationFactory.CreateInstance("C005"));
        /// <summary>
        /// C006 and C144 share the same description text but differ in identifier and in which code
        /// is set (F006 against K145), so the description alone does not identify an entry.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.CalculationDetail c006 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C006", "F006", string.Empty, "PTZ - Gas Density Calculation", () => CalculationFactory.CreateInstance("C006"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c007 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C007", "F007", string.Empty, "Solartron - Gas Densitometer Calculation (VoS)", () => CalculationFactory.CreateInstance("C007"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c008 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C008", "F008", string.Empty, "Solartron - Gas Densitometer Calculation", () => CalculationFactory.CreateInstance("C008"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c009 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C009", "F009", string.Empty, "Solartron - Liquid Densitometer Calculation", () => CalculationFactory.CreateInstance("C009"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c010 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C010", "F010", "K168", "ISO 5167:1991 - Gas System Uncertainty", () => CalculationFactory.CreateInstance("C010"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c017 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C017", string.Empty, "K152", "Solartron RD Analyser Appendix A Correction", () => CalculationFactory.CreateInstance("C017"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c020 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C020", "F020", string.Empty, "API - Viscosity/Isentropic Exponent", () => CalculationFactory.CreateInstance("C020"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c021 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C021", "F021", "K148", "ASTM D3588:1991 - Calorific Value and Relative Density", () => CalculationFactory.CreateInstance("C021"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c027 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C027", "F027", string.Empty, "ISO 5167-1:1998 Amd 1. - Orifice Flow Calculation", () => CalculationFactory.CreateInstance("C027"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c030 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C030", "F030", string.Empty, "ISO 5167/McCrometer - V Cone Flow Calculation", () => CalculationFactory.CreateInstance("C030"));
        /// <summary>
        /// The F code does not always follow the identifier's digits: C031 carries F044 and K197,
        /// and C032 carries F045.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.CalculationDetail c031 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C031", "F044", "K197", "ISO 5167:2003 - Orifice Flow Calculation", () => CalculationFactory.CreateInstance("C031"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c032 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C032", "F045", string.Empty, "ISO 5167:2003 - Venturi Flow Calculation", () => CalculationFactory.CreateInstance("C032"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c105 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C105", string.Empty, "K131", "BS EN60751:1996/BS 1904 - PRT Calculation", () => CalculationFactory.CreateInstance("C105"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c106 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C106", "F031", string.Empty, "ISO 3171:1999 - Water In Oil Dispersion", () => CalculationFactory.CreateInstance("C106"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c126 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C126", string.Empty, "K114", "Pulse Output Meter Calibration Check", () => CalculationFactory.CreateInstance("C126"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c130 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C130", string.Empty, "K120", "Pressure Calculation - Absolute and Gauge", () => CalculationFactory.CreateInstance("C130"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c139 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C139", string.Empty, "K102", "Linear Transducer Calibration", () => CalculationFactory.CreateInstance("C139"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c140 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C140", "F016", "K150", "Solartron - RD Calculation", () => CalculationFactory.CreateInstance("C140"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c144 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C144", string.Empty, "K145", "PTZ - Gas Density Calculation", () => CalculationFactory.CreateInstance("C144"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c145 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C145", string.Empty, "K107", "AGA 3:1992 Orifice Metering", () => CalculationFactory.CreateInstance("C145"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c146 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C146", string.Empty, "K108", "AGA 3:1992 - Orifice Flow Totalisation", () => CalculationFactory.CreateInstance("C146"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c147 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C147", "F024", "K142", "AGA 8:1991 - Gross Method (SGERG)", () => CalculationFactory.CreateInstance("C147"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c151 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C151", string.Empty, "K130", "Gas FlowUpstream Temperature Computation", () => CalculationFactory.CreateInstance("C151"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c154 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C154", string.Empty, "K103", "Flowrate - Pulse Output Meter", () => CalculationFactory.CreateInstance("C154"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c155 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C155", string.Empty, "K104", "Totalisation - Pulse Output Meter", () => CalculationFactory.CreateInstance("C155"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c157 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C157", string.Empty, "K117", "Flowrate - V-Cone", () => CalculationFactory.CreateInstance("C157"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c158 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C158", string.Empty, "K118", "Flow Totalisation V-Cone", () => CalculationFactory.CreateInstance("C158"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c163 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C163", "F035", "K153", "AGA 8:GRI-91/0184:1991 - Velocity of Sound Calculation", () => CalculationFactory.CreateInstance("C163"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c172 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C172", "F011", "K178", "Meter K-Factor Computation", () => CalculationFactory.CreateInstance("C172"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c175 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C175", "F046", "K184", "AGA 10:2003 - Velocity of Sound Calculation", () => CalculationFactory.CreateInstance("C175"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c176 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C176", string.Empty, "K181", "Flowrate - ISO 5167", () => CalculationFactory.CreateInstance("C176"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c177 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C177", string.Empty, "K182", "Totalisation - ISO 5167", () => CalculationFactory.CreateInstance("C177"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c179 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C179", "F050", "K189", "AGA 8:1994 - Gross Characterisation (Method 2)", () => CalculationFactory.CreateInstance("C179"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c181 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C181", "F053", "K185", "AP09-600 - Flowrate Calculation (Compensation Method)", () => CalculationFactory.CreateInstance("C181"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c184 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C184", "F055", string.Empty, "GPA TP-25:1998 - Temperature Correction and Density Referral", () => CalculationFactory.CreateInstance("C184"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c185 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C185", string.Empty, "K190", "LNG Density Referral (TP-25, API 11.2.2, TP-15)", () => CalculationFactory.CreateInstance("C185"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c187 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C187", string.Empty, "K192", "Flowrate - USA", () => CalculationFactory.CreateInstance("C187"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c188 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C188", string.Empty, "K193", "Totalisation - USA", () => CalculationFactory.CreateInstance("C188"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c202 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C202", string.Empty, "K116", "Flow rate conversion and referral", () => CalculationFactory.CreateInstance("C202"));
        private Mitevik.Pelrevo.Calculation.CalculationDetail c207 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C207", "F019", string.Empty, "AGA 3:1992 - Orifice Flow Calculation", () => CalculationFactory.CreateInstance("C207"));

        private Mitevik.Pelrevo.Calculation.CalculationDetail c221 = new Mitevik.Pelrevo.Calculation.CalculationDetail("C221", string.Empty, "K221", "Flowrate Convertor", () => CalculationFactory.CreateInstance("C221"));


        /// <summary>
        /// Each detail is added once to AllCalculations and to exactly one group. The nine groups
        /// are registered in the order All, AGA, API, ASTM, BSi, GPA, IP, ISO, Legacy, and each
        /// group is added to CalculationGroups before its details are filled in.
        /// </summary>
        public ProxyLibrary()
        {

            // The test is on the process, not the operating system: a 32-bit process on a 64-bit
            // operating system still takes this branch and registers everything, while a 64-bit
            // process skips the whole block and leaves both collections as the base class left
            // them.
            if (!System.Environment.Is64BitProcess)
            {

                // These calls are not sorted by identifier: C006 is held back until the end, and
                // C140, C172 and C202 come after C221. Every one of the forty-seven fields is
                // added somewhere in this run.
                this.AllCalculations.Add(c004);
                this.AllCalculations.Add(c005);

                this.AllCalculations.Add(c007);
                this.AllCalculations.Add(c008);
                this.AllCalculations.Add(c009);
                this.AllCalculations.Add(c010);
                this.AllCalculations.Add(c017);
                this.AllCalculations.Add(c020);
                this.AllCalculations.Add(c021);
                this.AllCalculations.Add(c027);
                this.AllCalculations.Add(c030);
                this.AllCalculations.Add(c031);
                this.AllCalculations.Add(c032);
                this.AllCalculations.Add(c105);
                this.AllCalculations.Add(c106);
                this.AllCalculations.Add(c126);
                this.AllCalculations.Add(c130);
                this.AllCalculations.Add(c139);
                this.AllCalculations.Add(c144);
                this.AllCalculations.Add(c145);
                this.AllCalculations.Add(c146);
                this.AllCalculations.Add(c147);
                this.AllCalculations.Add(c151);
                this.AllCalculations.Add(c154);
                this.AllCalculations.Add(c155);
                this.AllCalculations.Add(c157);
                this.AllCalculations.Add(c158);
                this.AllCalculations.Add(c161);
                this.AllCalculations.Add(c162);
                this.AllCalculations.Add(c163);
                this.AllCalculations.Add(c164);
                this.AllCalculations.Add(c165);

                this.AllCalculations.Add(c175);
                this.AllCalculations.Add(c176);
                this.AllCalculations.Add(c177);
                this.AllCalculations.Add(c179);
                this.AllCalculations.Add(c181);
                this.AllCalculations.Add(c184);
                this.AllCalculations.Add(c185);
                this.AllCalculations.Add(c207);
                this.AllCalculations.Add(c221);

                // C140 and C172 are the only entries here that carry both an F and a K code while
                // sitting outside the main sequence above.
                this.AllCalculations.Add(c140);
                this.AllCalculations.Add(c172);


                // C202 is added on its own, ahead of the three entries that close the list.
                this.AllCalculations.Add(c202);

                //legacy calculations
                this.AllCalculations.Add(c006);
                // C187 and C188, together with C006 just above, are the last three entries added
                // to AllCalculations. All three are also placed in the Legacy group.
                this.AllCalculations.Add(c187);
                this.AllCalculations.Add(c188);


                // Despite its name, this group is not a complete view. It receives only C161,
                // C162, C164 and C165, and none of these goes into Legacy, so All and Legacy
                // between them cover each of the forty-seven details exactly once.
                var allGroup = new Mitevik.Pelrevo.Calculation.CalculationGroup();
                allGroup.Name = "All";
                this.CalculationGroups.Add(allGroup);

                allGroup.CalculationDetails.Add(c161);
                allGroup.CalculationDetails.Add(c162);
                allGroup.CalculationDetails.Add(c164);
                allGroup.CalculationDetails.Add(c165);

                // AGA, API, ASTM, BSi, GPA, IP and ISO are registered with no details in this
                // constructor, even where a description names that body. For example, C145
                // mentions AGA 3 but is placed only in Legacy.
                var aga = new Mitevik.Pelrevo.Calculation.CalculationGroup();
                aga.Name = "AGA";
                this.CalculationGroups.Add(aga);

                var api = new Mitevik.Pelrevo.Calculation.CalculationGroup();
                api.Name = "API";
                this.CalculationGroups.Add(api);

                var astm = new Mitevik.Pelrevo.Calculation.CalculationGroup();
                astm.Name = "ASTM";
                this.CalculationGroups.Add(astm);

                var bsi = new Mitevik.Pelrevo.Calculation.CalculationGroup();
                bsi.Name = "BSi";
                this.CalculationGroups.Add(bsi);

                var gpa = new Mitevik.Pelrevo.Calculation.CalculationGroup();
                gpa.Name = "GPA";
                this.CalculationGroups.Add(gpa);

                var ip = new Mitevik.Pelrevo.Calculation.CalculationGroup();
                ip.Name = "IP";
                this.CalculationGroups.Add(ip);

                var iso = new Mitevik.Pelrevo.Calculation.CalculationGroup();
                iso.Name = "ISO";
                this.CalculationGroups.Add(iso);

                // Legacy is registered last and receives forty-three details, every registered
                // entry except the four in All. They are added in ascending identifier order,
                // unlike the AllCalculations calls above.
                var legacy = new Mitevik.Pelrevo.Calculation.CalculationGroup();
                legacy.Name = "Legacy";
                this.CalculationGroups.Add(legacy);

                legacy.CalculationDetails.Add(c004);
                legacy.CalculationDetails.Add(c005);
                legacy.CalculationDetails.Add(c006);
                legacy.CalculationDetails.Add(c007);
                legacy.CalculationDetails.Add(c008);
                legacy.CalculationDetails.Add(c009);
                legacy.CalculationDetails.Add(c010);
                legacy.CalculationDetails.Add(c017);
                legacy.CalculationDetails.Add(c020);
                legacy.CalculationDetails.Add(c021);
                legacy.CalculationDetails.Add(c027);
                legacy.CalculationDetails.Add(c030);
                legacy.CalculationDetails.Add(c031);
                legacy.CalculationDetails.Add(c032);
                legacy.CalculationDetails.Add(c105);
                legacy.CalculationDetails.Add(c106);
                legacy.CalculationDetails.Add(c126);
                legacy.CalculationDetails.Add(c130);
                legacy.CalculationDetails.Add(c139);
                legacy.CalculationDetails.Add(c140);
                legacy.CalculationDetails.Add(c144);
                legacy.CalculationDetails.Add(c145);
                legacy.CalculationDetails.Add(c146);
                legacy.CalculationDetails.Add(c147);
                legacy.CalculationDetails.Add(c151);
                legacy.CalculationDetails.Add(c154);
                legacy.CalculationDetails.Add(c155);
                legacy.CalculationDetails.Add(c157);
                legacy.CalculationDetails.Add(c158);
                legacy.CalculationDetails.Add(c163);
                legacy.CalculationDetails.Add(c172);
                legacy.CalculationDetails.Add(c175);
                legacy.CalculationDetails.Add(c176);
                legacy.CalculationDetails.Add(c177);
                legacy.CalculationDetails.Add(c179);
                legacy.CalculationDetails.Add(c181);
                legacy.CalculationDetails.Add(c184);
                legacy.CalculationDetails.Add(c185);
                legacy.CalculationDetails.Add(c187);
                legacy.CalculationDetails.Add(c188);
                legacy.CalculationDetails.Add(c202);
                legacy.CalculationDetails.Add(c207);
                // C221 is the last detail added, and the constructor does no further setup after
                // filling Legacy.
                legacy.CalculationDetails.Add(c221);

            }
        }
    }
}
