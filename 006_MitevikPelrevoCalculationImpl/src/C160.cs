/*
 * Computes water and steam properties for a host calculation framework. The Init overrides
 * register option groups, inputs, constants, intermediates and outputs with the base Calculation
 * class, and InitActivations links options to the groups, inputs and results they enable. Every
 * intermediate and output is a lambda that reruns one of five private evaluators and keeps a
 * single cell of the array it returns, so values are recomputed on each read and nothing is cached
 * between reads. The evaluators pull the current inputs and constants from the base class and take
 * coefficient columns from the static tables through Tab. Region serves both the Region 2 and
 * Region 5 options and picks its tables and term counts from the radio flags, so its results
 * depend on the option state at the moment of reading.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Per-instance state lives only in the items registered with the base class. The coefficient
    /// tables below are public static arrays shared by every instance, so any change to their
    /// contents affects all of them.
    /// </summary>
    public class C160 : Mitevik.Pelrevo.Calculation.Calculation
    {
        /// <summary>
        /// Identity values that the constructor copies into the base class's Title, CRef, FRef,
        /// KRef, Revision and LastModified properties.
        /// </summary>
        public const string CalcTitle = "IAPWS-IF97:2007 - Steam Tables";
        public const string CalcCRef = "C160";
        public const string CalcFRef = "F057";
        public const string CalcKRef = "K154";
        public const int CalcRevision = 1;
        /// <summary>
        /// Stored as a day-first string and parsed with the en-GB culture in the constructor, so
        /// changing either the format or the culture changes or breaks the parsed LastModified
        /// value.
        /// </summary>
        public const string CalcLastModifiedOptn = "26/02/2014";
        public C160()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The false argument to CultureInfo ignores user overrides of the en-GB settings, so
            // parsing does not depend on the machine's regional customisation.
            LastModified = DateTime.Parse(CalcLastModifiedOptn, new System.Globalization.CultureInfo("en-GB", false));
        }
        /// <summary>
        /// Registers six radio groups. Only the calculation group passes true as its last argument;
        /// every other group passes false and is reached through the Activates links set up in
        /// InitActivations.
        /// </summary>
        protected override void InitOptionGroups()
        {
            var calcGp = AddOptionGroup(OptionGroupType.Radio, "CalcOptnGp", "Calculation", true);
            // The third argument is true only for the first option of every group here, so each
            // radio group has exactly one option flagged true when created.
            calcGp.AddNamedOption("FullCalcOptn", "Full calculation", true);
            calcGp.AddNamedOption("BCCOptn", "Boundary condition calculation", false);

            // Regions 1, 2, 3 and 5 are offered here; the saturation line is reached through the
            // boundary condition branch instead.
            var regGp = AddOptionGroup(OptionGroupType.Radio, "RegOptnGp", "Region", false);
            regGp.AddNamedOption("Region1Optn", "Region 1", true);
            regGp.AddNamedOption("Region2Optn", "Region 2", false);
            regGp.AddNamedOption("Region3Optn", "Region 3", false);
            regGp.AddNamedOption("Region5Optn", "Region 5", false);
            // Only the Region 2 option activates this group, but Region reads its two flags on
            // every call. GetInputValues and Region's term counts use them to choose between the
            // 43-term and the 13-term residual tables.
            var selEqGp = AddOptionGroup(OptionGroupType.Radio, "SelEqOptnGp", "Region 2", false);
            selEqGp.AddNamedOption("BasicEqnOptn", "Basic equation", true);
            selEqGp.AddNamedOption("SupplementaryEqnOptn", "Supplementary equation for Metastable-Vapour region", false);

            // Reached from BCCOptn; its two options lead to the boundary pair group and the
            // saturation group below.
            var bccalcGp = AddOptionGroup(OptionGroupType.Radio, "BCCalcnOptnGp", "Boundary condition calculation", false);
            bccalcGp.AddNamedOption("BCReg23Optn", "Region 2/3 boundary condition", true);
            bccalcGp.AddNamedOption("BCReg4Optn", "Region 4 saturation line", false);


            // This group and the next reuse the option keys PressOptn and TempOptn. Lookups must
            // therefore go through the owning group first, as InitActivations does with
            // GetOptionGroup.
            var bGp = AddOptionGroup(OptionGroupType.Radio, "BConOptnGp", "Solve for", false);
            bGp.AddNamedOption("PressOptn", "Pressure", true);
            bGp.AddNamedOption("TempOptn", "Temperature", false);

            // Selects the direction of the saturation calculation. Per the links in
            // InitActivations, PressOptn computes pressure from the temperature input and TempOptn
            // computes temperature from the pressure input.
            var satGp = AddOptionGroup(OptionGroupType.Radio, "SatConOptnGp", "Solve for", false);
            satGp.AddNamedOption("PressOptn", "Pressure", true);
            satGp.AddNamedOption("TempOptn", "Temperature", false);
        }
        protected override void InitInputs()
        {
            // All three inputs default to 0.0. Region1, Region and Region3BasicEquation divide by
            // temperature, and Region3BasicEquation also takes the logarithm of reduced density.
            // Reading a result before the inputs are set therefore produces infinities or NaN
            // rather than an exception.
            AddInput("Inputs", "Inputs", "TInput", "Temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Kelvin);
            // Density enters only Region3BasicEquation's formulas, where it is divided by RhoC;
            // rho = 500 gives a reduced density of about 1.5528.
            AddInput("Inputs", "Inputs", "RhoInput", "Density", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
            // Region, Region4SaturationCurve and Region23 divide the pressure they read by 10^6,
            // and Region1 divides it by 16530000.000000002. The number InputUnit returns feeds
            // those ratios directly: 3000000 gives pi = 3 in Region and about 0.18149 in Region1.
            AddInput("Inputs", "Inputs", "PInput", "Pressure", 0.0, false, new UTPressure(), PressureUnits.MPa);
        }
        protected override void InitConstants()
        {
            // Each constant is a lambda returning a fixed literal, evaluated when read. In
            // Region1, Region and Region3BasicEquation, R multiplies every energy, entropy and
            // heat capacity result and sits under the square root of every sound speed result.
            AddConstant("Constants", "Constants", "R", "Specific gas constant of ordinary water", () => 461.526, true, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            // Region3BasicEquation divides this value by the temperature input to form its teen;
            // with t = 750 that gives about 0.86279.
            AddConstant("Constants", "Constants", "Tc", "Critical temperature of water", () => 647.096, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddConstant("Constants", "Constants", "Pc", "Critical pressure of water", () => 22.064 * Math.Pow(10, 6), true, new UTPressure(), PressureUnits.MPa);
            // Region3BasicEquation divides the density input by this value to get its reduced
            // density de.
            AddConstant("Constants", "Constants", "RhoC", "Critical density of water", () => 322, true, new UTDensity(), DensityUnits.Kgperm3);
            AddConstant("Constants", "Constants", "Tt", "Triple point temperature of water", () => 273.16, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddConstant("Constants", "Constants", "Pt", "Triple point of pressure of water", () => 611.657, true, new UTPressure(), PressureUnits.Pa);
        }
        protected override void InitIntermediates()
        {
            // Each lambda reruns Region1 in full and keeps one cell of row 0, so showing all eight
            // Region 1 intermediates runs the 34-term loop eight times. Cells are bound by
            // position, so reordering Region1's result array requires updating these indices.
            AddIntermediate("Intermediates1", "Intermediates", "pie1", "Reduced pressure (π)", () => Region1()[0, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates1", "Intermediates", "tau1", "Inverse reduced temperature (τ)", () => Region1()[0, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates1", "Intermediates", "gamma1", "Dimensionless Gibbs free energy (γ)", () => Region1()[0, 2], false, new UTScalar(), ScalarUnits.Scalar);
            // Indices 3 to 7 of row 0 hold the sums k, l, m, n and o from Region1. By their
            // formulas these are the first and second pi derivatives, the first and second teen
            // derivatives, and the mixed derivative of the series j stored at index 2.
            AddIntermediate("Region1", "Derivatives of dimensionless Gibbs free energy", "gammapie1", "γπ", () => Region1()[0, 3], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Region1", "Derivatives of dimensionless Gibbs free energy", "gammapiepie1", "γππ", () => Region1()[0, 4], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Region1", "Derivatives of dimensionless Gibbs free energy", "gammatau1", "γτ", () => Region1()[0, 5], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Region1", "Derivatives of dimensionless Gibbs free energy", "gammatautau1", "γττ", () => Region1()[0, 6], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Region1", "Derivatives of dimensionless Gibbs free energy", "gammapietau1", "γπτ", () => Region1()[0, 7], false, new UTScalar(), ScalarUnits.Scalar);
            // Region 2 and Region 5 share these keys. Region decides which coefficient set
            // produced the values by reading the region option flags at read time.
            AddIntermediate("Intermediates", "Intermediates", "pie", "Reduced Pressure (π)", () => Region()[0, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Intermediates", "tau", "Inverse reduced temperature (τ)", () => Region()[0, 1], false, new UTScalar(), ScalarUnits.Scalar);
            // gammao reads f, the logarithm of pi plus the ideal sum E; gammar reads E2, the
            // residual sum; gamma reads their total.
            AddIntermediate("RegionY", "Dimensionless Gibbs free energy (γ)", "gammao", "Ideal part", () => Region()[0, 2], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionY", "Dimensionless Gibbs free energy (γ)", "gammar", "Residual part", () => Region()[0, 3], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionY", "Dimensionless Gibbs free energy (γ)", "gamma", "γ", () => Region()[0, 4], false, new UTScalar(), ScalarUnits.Scalar);
            // Positions 5 to 13 of Region's row 0 are, in order, gammapi, gammapipi, gammatau,
            // gammatautau, gammapitau, gammapipiteen, gammateenteen, gammapipiteeen and
            // gammapiteen. By their formulas, the first four are ideal-part derivatives. The last
            // five are residual derivatives with respect to pi, pi twice, teen, teen twice, and pi
            // then teen.
            AddIntermediate("RegionT", "Derivatives of dimensionless Gibbs free energy", "gammaopie", "γoπ", () => Region()[0, 5], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionT", "Derivatives of dimensionless Gibbs free energy", "gammaopiepie", "γoππ", () => Region()[0, 6], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionT", "Derivatives of dimensionless Gibbs free energy", "gammaotau", "γoτ", () => Region()[0, 7], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionT", "Derivatives of dimensionless Gibbs free energy", "gammaotautau", "γoττ", () => Region()[0, 8], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionT", "Derivatives of dimensionless Gibbs free energy", "gammarpie", "γrπ", () => Region()[0, 9], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionT", "Derivatives of dimensionless Gibbs free energy", "gammarpiepie", "γrππ", () => Region()[0, 10], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionT", "Derivatives of dimensionless Gibbs free energy", "gammartau", "γrτ", () => Region()[0, 11], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionT", "Derivatives of dimensionless Gibbs free energy", "gammartauta", "γrττ", () => Region()[0, 12], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("RegionT", "Derivatives of dimensionless Gibbs free energy", "gammarpietau", "γrπτ", () => Region()[0, 13], false, new UTScalar(), ScalarUnits.Scalar);
            // Row 0 of Region3BasicEquation holds de, teen and phi1 (which includes the logarithm
            // term). It then holds the first and second delta derivatives, the first and second
            // teen derivatives and the mixed derivative.
            AddIntermediate("Intermediates3", "Intermediates", "delta3", "Reduced density (δ)", () => Region3BasicEquation()[0, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates3", "Intermediates", "tau3", "Inverse reduced temperature (τ)", () => Region3BasicEquation()[0, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates3", "Intermediates", "phi", "Dimensionless Helmholtz Free energy (ϕ)", () => Region3BasicEquation()[0, 2], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Region3", "Derivatives of dimensionless Helmholtz free energy", "phiDelta", "ϕδ", () => Region3BasicEquation()[0, 3], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Region3", "Derivatives of dimensionless Helmholtz free energy", "phiDeltaDelta", "ϕδδ", () => Region3BasicEquation()[0, 4], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Region3", "Derivatives of dimensionless Helmholtz free energy", "phiTau", "ϕτ", () => Region3BasicEquation()[0, 5], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Region3", "Derivatives of dimensionless Helmholtz free energy", "phiTauTau", "ϕττ", () => Region3BasicEquation()[0, 6], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Region3", "Derivatives of dimensionless Helmholtz free energy", "phiDeltaTau", "ϕδτ", () => Region3BasicEquation()[0, 7], false, new UTScalar(), ScalarUnits.Scalar);
            // Region4SaturationCurve returns the eleven values {teta, b, c, d, pou, be, f, g, h,
            // to, ts}, and the intermediates bind by position. So a reads b, b reads c, c reads d,
            // e reads f, f reads g, g reads h and d reads to, while teta and beta read their
            // namesakes.
            AddIntermediate("TransformedTemp", "Transformed temperature (ϑ)", "teta", "ϑ", () => Region4SaturationCurve()[0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates4t", "Intermediates", "a", "a", () => Region4SaturationCurve()[1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates4t", "Intermediates", "b", "b", () => Region4SaturationCurve()[2], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates4t", "Intermediates", "c", "c", () => Region4SaturationCurve()[3], false, new UTScalar(), ScalarUnits.Scalar);
            // Index 5 is be, the fourth root of the pressure input divided by 10^6.
            AddIntermediate("TransformedPress", "Transformed pressure (β)", "beta", "β", () => Region4SaturationCurve()[5], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates4", "Intermediates", "e", "e", () => Region4SaturationCurve()[6], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates4", "Intermediates", "f", "f", () => Region4SaturationCurve()[7], false, new UTScalar(), ScalarUnits.Scalar);
            // The key g is also used by an output; InitActivations reaches this one through
            // GetIntermediate and the output through GetOutput.
            AddIntermediate("Intermediates4", "Intermediates", "g", "g", () => Region4SaturationCurve()[8], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates4", "Intermediates", "d", "d", () => Region4SaturationCurve()[9], false, new UTScalar(), ScalarUnits.Scalar);
        }
        protected override void InitOutputs()
        {
            // Region1's row 1 is {rt, rho, s, cp, cv, i2, rho4, g, h}, and these outputs bind to
            // it by position. v1 reads rt, u1 rho, sent1 s, h1 cp, cp1 cv, cv1 i2, w1 rho4, g1 g,
            // and den1 h, which is 1/rt.
            AddOutput("Outputs", "Outputs", "v1", "Specific volume", () => Region1()[1, 0], false, new UTVolumePerMass(), VolumePerMassUnits.m3PerKg);
            AddOutput("Outputs", "Outputs", "u1", "Specific internal energy", () => Region1()[1, 1], false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "Outputs", "sent1", "Specific entropy", () => Region1()[1, 2], false, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            AddOutput("Outputs", "Outputs", "h1", "Specific enthalpy", () => Region1()[1, 3], false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "Outputs", "cp1", "Specific isobaric heat capacity", () => Region1()[1, 4], false, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            AddOutput("Outputs", "Outputs", "cv1", "Specific isochoric heat capacity", () => Region1()[1, 5], false, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            AddOutput("Outputs", "Outputs", "w1", "Speed of sound", () => Region1()[1, 6], false, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddOutput("Outputs", "Outputs", "g1", "Specific gibbs free energy", () => Region1()[1, 7], false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "Outputs", "den1", "Density", () => Region1()[1, 8], false, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            // Region's row 1 is {v, rho3, s, cp, cv, w, w2, g, h} followed by NaN padding. By
            // position, v reads v, u rho3, s s, h cp, cp cv, cv w, w w2, g g, and den h, which is
            // 1/v.
            AddOutput("Outputs", "Outputs", "v", "Specific volume", () => Region()[1, 0], false, new UTVolumePerMass(), VolumePerMassUnits.m3PerKg);
            AddOutput("Outputs", "Outputs", "u", "Specific internal energy", () => Region()[1, 1], false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "Outputs", "s", "Specific entropy", () => Region()[1, 2], false, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            AddOutput("Outputs", "Outputs", "h", "Specific enthalpy", () => Region()[1, 3], false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "Outputs", "cp", "Specific isobaric heat capacity", () => Region()[1, 4], false, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            AddOutput("Outputs", "Outputs", "cv", "Specific isochoric heat capacity", () => Region()[1, 5], false, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            AddOutput("Outputs", "Outputs", "w", "Speed of sound", () => Region()[1, 6], false, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddOutput("Outputs", "Outputs", "g", "Specific gibbs free energy", () => Region()[1, 7], false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "Outputs", "den", "Density", () => Region()[1, 8], false, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            // Region3BasicEquation's row 1 is {p, u, s, h, cv, w, w2, f}. By position, p3 reads p,
            // u3 u, s3 s, h3 h, cv3 cv, cp3 w, w3 w2 and f3 f.
            AddOutput("Outputs", "Outputs", "p3", "Pressure", () => Region3BasicEquation()[1, 0], false, new UTPressure(), PressureUnits.MPa);
            AddOutput("Outputs", "Outputs", "u3", "Specific internal energy", () => Region3BasicEquation()[1, 1], false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "Outputs", "s3", "Specific entropy", () => Region3BasicEquation()[1, 2], false, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            AddOutput("Outputs", "Outputs", "h3", "Specific enthalpy", () => Region3BasicEquation()[1, 3], false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            AddOutput("Outputs", "Outputs", "cv3", "Specific isochoric heat capacity", () => Region3BasicEquation()[1, 4], false, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            AddOutput("Outputs", "Outputs", "cp3", "Specific isobaric heat capacity", () => Region3BasicEquation()[1, 5], false, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.KJperKgK);
            AddOutput("Outputs", "Outputs", "w3", "Speed of sound", () => Region3BasicEquation()[1, 6], false, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddOutput("Outputs", "Outputs", "f3", "Specific Helmholtz free energy", () => Region3BasicEquation()[1, 7], false, new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
            // Region23 returns {i, j}. tbc23 reads i, computed from the pressure input, and pbc23
            // reads j, computed from the temperature input, which is why InitActivations pairs
            // tbc23 with PInput and pbc23 with TInput.
            AddOutput("Outputs", "Outputs", "tbc23", "Boundary temperature", () => Region23()[0], false, new UTTemperature(), TemperatureUnits.Kelvin);
            AddOutput("Outputs", "Outputs", "pbc23", "Boundary pressure", () => Region23()[1], false, new UTPressure(), PressureUnits.MPa);
            // ps reads index 4 (pou, computed from temperature) and ts reads index 10 (computed
            // from pressure). Both come from the same method, so every read evaluates both
            // directions.
            AddOutput("SaturatnPress", "Saturation pressure", "ps", "Ps", () => Region4SaturationCurve()[4], false, new UTPressure(), PressureUnits.MPa);
            AddOutput("SaturatnTemp", "Saturation temperature", "ts", "Ts", () => Region4SaturationCurve()[10], false, new UTTemperature(), TemperatureUnits.Kelvin);
        }
        /// <summary>
        /// Each Activates call links an option to a group, input, intermediate or output, forming a
        /// chain: calculation group, then region or boundary group, then the items below. Items
        /// linked from several options, such as PInput or the shared Region keys, are linked under
        /// each of them.
        /// </summary>
        protected override void InitActivations()
        {
            // Full calculation enables the region group and the temperature input; every region
            // path uses temperature, so TInput is linked here once rather than under each region.
            Option fullGp = GetOptionGroup("CalcOptnGp").GetOption("FullCalcOptn");
            fullGp.Activates(GetOptionGroup("RegOptnGp"));
            fullGp.Activates(GetInput("TInput"));
            Option regOp1 = GetOptionGroup("RegOptnGp").GetOption("Region1Optn");
            // Regions 1, 2 and 5 take pressure alongside temperature; region 3 takes density
            // instead.
            regOp1.Activates(GetInput("PInput"));
            regOp1.Activates(GetIntermediate("pie1"));
            regOp1.Activates(GetIntermediate("tau1"));
            regOp1.Activates(GetIntermediate("gamma1"));
            regOp1.Activates(GetIntermediate("gammapie1"));
            regOp1.Activates(GetIntermediate("gammapiepie1"));
            regOp1.Activates(GetIntermediate("gammatau1"));
            regOp1.Activates(GetIntermediate("gammatautau1"));
            regOp1.Activates(GetIntermediate("gammapietau1"));
            regOp1.Activates(GetOutput("v1"));
            regOp1.Activates(GetOutput("u1"));
            regOp1.Activates(GetOutput("sent1"));
            regOp1.Activates(GetOutput("h1"));
            regOp1.Activates(GetOutput("cp1"));
            regOp1.Activates(GetOutput("cv1"));
            regOp1.Activates(GetOutput("w1"));
            regOp1.Activates(GetOutput("g1"));
            regOp1.Activates(GetOutput("den1"));
            Option regOp2 = GetOptionGroup("RegOptnGp").GetOption("Region2Optn");
            // Only Region 2 enables the equation selector. Region 5 shares the same intermediates
            // and outputs below, but Region's term counts stay at 6 whenever the Region 2 flag is
            // false, so the selector has no effect for it.
            regOp2.Activates(GetOptionGroup("SelEqOptnGp"));
            regOp2.Activates(GetInput("PInput"));
            regOp2.Activates(GetIntermediate("pie"));
            regOp2.Activates(GetIntermediate("tau"));
            regOp2.Activates(GetIntermediate("gammao"));
            regOp2.Activates(GetIntermediate("gammar"));
            regOp2.Activates(GetIntermediate("gamma"));
            regOp2.Activates(GetIntermediate("gammaopie"));
            regOp2.Activates(GetIntermediate("gammaopiepie"));
            regOp2.Activates(GetIntermediate("gammaotau"));
            regOp2.Activates(GetIntermediate("gammaotautau"));
            regOp2.Activates(GetIntermediate("gammarpie"));
            regOp2.Activates(GetIntermediate("gammarpiepie"));
            regOp2.Activates(GetIntermediate("gammartau"));
            regOp2.Activates(GetIntermediate("gammartauta"));
            regOp2.Activates(GetIntermediate("gammarpietau"));
            regOp2.Activates(GetOutput("v"));
            regOp2.Activates(GetOutput("u"));
            regOp2.Activates(GetOutput("s"));
            regOp2.Activates(GetOutput("h"));
            regOp2.Activates(GetOutput("cp"));
            regOp2.Activates(GetOutput("cv"));
            regOp2.Activates(GetOutput("w"));
            regOp2.Activates(GetOutput("g"));
            regOp2.Activates(GetOutput("den"));
            Option regOp3 = GetOptionGroup("RegOptnGp").GetOption("Region3Optn");
            regOp3.Activates(GetInput("RhoInput"));
            regOp3.Activates(GetIntermediate("delta3"));
            regOp3.Activates(GetIntermediate("tau3"));
            regOp3.Activates(GetIntermediate("phi"));
            regOp3.Activates(GetIntermediate("phiDelta"));
            regOp3.Activates(GetIntermediate("phiDeltaDelta"));
            regOp3.Activates(GetIntermediate("phiTau"));
            regOp3.Activates(GetIntermediate("phiTauTau"));
            regOp3.Activates(GetIntermediate("phiDeltaTau"));
            regOp3.Activates(GetOutput("p3"));
            regOp3.Activates(GetOutput("u3"));
            regOp3.Activates(GetOutput("s3"));
            regOp3.Activates(GetOutput("h3"));
            regOp3.Activates(GetOutput("cv3"));
            regOp3.Activates(GetOutput("cp3"));
            regOp3.Activates(GetOutput("w3"));
            regOp3.Activates(GetOutput("f3"));
            // These links repeat the Region 2 keys exactly, so both options enable the same items;
            // only the option flags read inside Region tell the two computations apart.
            Option regOp5 = GetOptionGroup("RegOptnGp").GetOption("Region5Optn");
            regOp5.Activates(GetInput("PInput"));
            regOp5.Activates(GetIntermediate("pie"));
            regOp5.Activates(GetIntermediate("tau"));
            regOp5.Activates(GetIntermediate("gammao"));
            regOp5.Activates(GetIntermediate("gammar"));
            regOp5.Activates(GetIntermediate("gamma"));
            regOp5.Activates(GetIntermediate("gammaopie"));
            regOp5.Activates(GetIntermediate("gammaopiepie"));
            regOp5.Activates(GetIntermediate("gammaotau"));
            regOp5.Activates(GetIntermediate("gammaotautau"));
            regOp5.Activates(GetIntermediate("gammarpie"));
            regOp5.Activates(GetIntermediate("gammarpiepie"));
            regOp5.Activates(GetIntermediate("gammartau"));
            regOp5.Activates(GetIntermediate("gammartauta"));
            regOp5.Activates(GetIntermediate("gammarpietau"));
            regOp5.Activates(GetOutput("v"));
            regOp5.Activates(GetOutput("u"));
            regOp5.Activates(GetOutput("s"));
            regOp5.Activates(GetOutput("h"));
            regOp5.Activates(GetOutput("cp"));
            regOp5.Activates(GetOutput("cv"));
            regOp5.Activates(GetOutput("w"));
            regOp5.Activates(GetOutput("g"));
            regOp5.Activates(GetOutput("den"));
            // The boundary branch enables the choice between the region 2/3 pair and the
            // saturation line. Neither group enables an input directly, so each direction option
            // below adds the single input it needs.
            Option bccOp = GetOptionGroup("CalcOptnGp").GetOption("BCCOptn");
            bccOp.Activates(GetOptionGroup("BCCalcnOptnGp"));
            Option reg23a = GetOptionGroup("BCCalcnOptnGp").GetOption("BCReg23Optn");
            reg23a.Activates(GetOptionGroup("BConOptnGp"));

            Option reg4s = GetOptionGroup("BCCalcnOptnGp").GetOption("BCReg4Optn");
            reg4s.Activates(GetOptionGroup("SatConOptnGp"));
            // Saturation pressure from temperature enables teta and the intermediates a, b and c
            // (which by position hold b, c and d of Region4SaturationCurve), plus ps and the
            // temperature input.
            Option reg4ss = GetOptionGroup("SatConOptnGp").GetOption("PressOptn");
            reg4ss.Activates(GetIntermediate("teta"));
            reg4ss.Activates(GetIntermediate("a"));
            reg4ss.Activates(GetIntermediate("b"));
            reg4ss.Activates(GetIntermediate("c"));
            reg4ss.Activates(GetOutput("ps"));
            reg4ss.Activates(GetInput("TInput"));
            // Saturation temperature from pressure enables beta and the intermediates e, f, g and
            // d (which by position hold f, g, h and to), plus ts and the pressure input.
            Option satt = GetOptionGroup("SatConOptnGp").GetOption("TempOptn");
            satt.Activates(GetIntermediate("beta"));
            satt.Activates(GetIntermediate("e"));
            satt.Activates(GetIntermediate("f"));
            satt.Activates(GetIntermediate("g"));
            satt.Activates(GetIntermediate("d"));
            satt.Activates(GetOutput("ts"));
            satt.Activates(GetInput("PInput"));
            // Solving the boundary for pressure takes temperature and shows pbc23; solving it for
            // temperature takes pressure and shows tbc23.
            Option boundT = GetOptionGroup("BConOptnGp").GetOption("PressOptn");
            boundT.Activates(GetInput("TInput"));
            boundT.Activates(GetOutput("pbc23"));
            Option boundP = GetOptionGroup("BConOptnGp").GetOption("TempOptn");
            boundP.Activates(GetInput("PInput"));
            boundP.Activates(GetOutput("tbc23"));
        }
        /// <summary>
        /// Five coefficients for Region23. Indices 0 to 2 form the quadratic in temperature that
        /// gives pressure, and indices 2 to 4 invert it, so index 2 is shared by both directions.
        /// </summary>
        public static double[] Tab1 = new double[5] { 0.34805185628969 * Math.Pow(10.0, 3.0), -0.11671859879975 * Math.Pow(10.0, 1.0), 0.10192970039326 * Math.Pow(10.0, -2.0), 0.57254459862746 * Math.Pow(10.0, 3.0), 0.1391883977887 * Math.Pow(10.0, 2.0) };
        /// <summary>
        /// Each row is {exponent on (7.1 - pi), exponent on (teen - 1.222), coefficient}; Region1
        /// reads the three columns through Tab and sums all 34 rows. Exponents are whole numbers
        /// stored as doubles, so Math.Pow stays defined when a base is negative.
        /// </summary>
        public static double[,] Tab2 = new double[34, 3]
            {
                { 0.0, -2.0, 0.14632971213167 },
                { 0.0, -1.0, -0.84548187169114 },
                { 0.0, 0.0, -0.3756360367204 * Math.Pow(10.0, 1.0) },
                { 0.0, 1.0, 0.33855169168385 * Math.Pow(10.0, 1.0) },
                { 0.0, 2.0, -0.95791963387872 },
                { 0.0, 3.0, 0.15772038513228 },
                { 0.0, 4.0, -0.16616417199501 * Math.Pow(10.0, -1.0) },
                { 0.0, 5.0, 0.81214629983568 * Math.Pow(10.0, -3.0) },
                { 1.0, -9.0, 0.28319080123804 * Math.Pow(10.0, -3.0) },
                { 1.0, -7.0, -0.60706301565874 * Math.Pow(10.0, -3.0) },
                { 1.0, -1.0, -0.18990068218419 * Math.Pow(10.0, -1.0) },
                { 1.0, 0.0, -0.32529748770505 * Math.Pow(10.0, -1.0) },
                { 1.0, 1.0, -0.21841717175414 * Math.Pow(10.0, -1.0) },
                { 1.0, 3.0, -0.5283835796993 * Math.Pow(10.0, -4.0) },
                { 2.0, -3.0, -0.47184321073267 * Math.Pow(10.0, -3.0) },
                { 2.0, 0.0, -0.30001780793026 * Math.Pow(10.0, -3.0) },
                { 2.0, 1.0, 0.47661393906987 * Math.Pow(10.0, -4.0) },
                { 2.0, 3.0, -0.44141845330846 * Math.Pow(10.0, -5.0) },
                { 2.0, 17.0, -0.72694996297594 * Math.Pow(10.0, -15.0) },
                { 3.0, -4.0, -0.31679644845054 * Math.Pow(10.0, -4.0) },
                { 3.0, 0.0, -0.28270797985312 * Math.Pow(10.0, -5.0) },
                { 3.0, 6.0, -0.85205128120103 * Math.Pow(10.0, -9.0) },
                { 4.0, -5.0, -0.22425281908 * Math.Pow(10.0, -5.0) },
                { 4.0, -2.0, -0.65171222895601 * Math.Pow(10.0, -6.0) },
                { 4.0, 10.0, -0.14341729937924 * Math.Pow(10.0, -12.0) },
                { 5.0, -8.0, -0.40516996860117 * Math.Pow(10.0, -6.0) },
                { 8.0, -11.0, -0.12734301741641 * Math.Pow(10.0, -8.0) },
                { 8.0, -6.0, -0.17424871230634 * Math.Pow(10.0, -9.0) },
                { 21.0, -29.0, -0.68762131295531 * Math.Pow(10.0, -18.0) },
                { 23.0, -31.0, 0.14478307828521 * Math.Pow(10.0, -19.0) },
                { 29.0, -38.0, 0.26335781662795 * Math.Pow(10.0, -22.0) },
                { 30.0, -39.0, -0.11947622640071 * Math.Pow(10.0, -22.0) },
                { 31.0, -40.0, 0.18228094581404 * Math.Pow(10.0, -23.0) },
                { 32.0, -41.0, -0.93537087292458 * Math.Pow(10.0, -25.0) }
            };
        /// <summary>
        /// Rows are {exponent, coefficient}, the reverse of the column order in Tab2, Tab11 and
        /// Tab16. GetInputValues reads column 1 as the coefficients and column 0 as the teen
        /// exponents of the nine-term ideal sum.
        /// </summary>
        public static double[,] Tab10 = new double[9, 2] { { 0.0, -0.96927686500217 * Math.Pow(10.0, 1.0) }, { 1.0, 0.10086655968018 * Math.Pow(10.0, 2.0) }, { -5.0, -0.5608791128302 * Math.Pow(10.0, -2.0) }, { -4.0, 0.71452738081455 * Math.Pow(10.0, -1.0) }, { -3.0, -0.40710498223928 }, { -2.0, 0.14240819171444 * Math.Pow(10.0, 1.0) }, { -1.0, -0.4383951131945 * Math.Pow(10.0, 1.0) }, { 2.0, -0.28408632460772 }, { 3.0, 0.21268463753307 * Math.Pow(10.0, -1.0) } };
        /// <summary>
        /// Coefficients only. The supplementary path pairs them with Tab10's exponent column, so
        /// entry k must stay aligned with Tab10 row k. Entries 2 to 8 equal Tab10's coefficients;
        /// the first two differ.
        /// </summary>
        public static double[] Tab10a = new double[9] { -0.96937268393049 * Math.Pow(10.0, 1.0), 0.10087275970006 * Math.Pow(10.0, 2.0), -0.5608791128302 * Math.Pow(10.0, -2.0), 0.71452738081455 * Math.Pow(10.0, -1.0), -0.40710498223928, 0.14240819171444 * Math.Pow(10.0, 1.0), -0.4383951131945 * Math.Pow(10.0, 1.0), -0.28408632460772, 0.21268463753307 * Math.Pow(10.0, -1.0) };
        /// <summary>
        /// Rows are {exponent on pi, exponent on (teen - 0.5), coefficient} for the residual sum
        /// used with Region 2 and the basic equation. Region's loop bound 43 must equal this row
        /// count.
        /// </summary>
        public static double[,] Tab11 = new double[43, 3]
            {
                { 1.0, 0.0, -0.17731742473213 * Math.Pow(10.0, -2.0) },
                { 1.0, 1.0, -0.17834862292358 * Math.Pow(10.0, -1.0) },
                { 1.0, 2.0, -0.45996013696365 * Math.Pow(10.0, -1.0) },
                { 1.0, 3.0, -0.57581259083432 * Math.Pow(10.0, -1.0) },
                { 1.0, 6.0, -0.5032527872793 * Math.Pow(10.0, -1.0) },
                { 2.0, 1.0, -0.33032641670203 * Math.Pow(10.0, -4.0) },
                { 2.0, 2.0, -0.18948987516315 * Math.Pow(10.0, -3.0) },
                { 2.0, 4.0, -0.39392777243355 * Math.Pow(10.0, -2.0) },
                { 2.0, 7.0, -0.43797295650573 * Math.Pow(10.0, -1.0) },
                { 2.0, 36.0, -0.26674547914087 * Math.Pow(10.0, -4.0) },
                { 3.0, 0.0, 0.20481737692309 * Math.Pow(10.0, -7.0) },
                { 3.0, 1.0, 0.43870667284435 * Math.Pow(10.0, -6.0) },
                { 3.0, 3.0, -0.3227767723857 * Math.Pow(10.0, -4.0) },
                { 3.0, 6.0, -0.15033924542148 * Math.Pow(10.0, -2.0) },
                { 3.0, 35.0, -0.40668253562649 * Math.Pow(10.0, -1.0) },
                { 4.0, 1.0, -0.78847309559367 * Math.Pow(10.0, -9.0) },
                { 4.0, 2.0, 0.12790717852285 * Math.Pow(10.0, -7.0) },
                { 4.0, 3.0, 0.48225372718507 * Math.Pow(10.0, -6.0) },
                { 5.0, 7.0, 0.22922076337661 * Math.Pow(10.0, -5.0) },
                { 6.0, 3.0, -0.16714766451061 * Math.Pow(10.0, -10.0) },
                { 6.0, 16.0, -0.21171472321355 * Math.Pow(10.0, -2.0) },
                { 6.0, 35.0, -0.23895741934104 * Math.Pow(10.0, 2.0) },
                { 7.0, 0.0, -0.5905956432427 * Math.Pow(10.0, -17.0) },
                { 7.0, 11.0, -0.12621808899101 * Math.Pow(10.0, -5.0) },
                { 7.0, 25.0, -0.38946842435739 * Math.Pow(10.0, -1.0) },
                { 8.0, 8.0, 0.11256211360459 * Math.Pow(10.0, -10.0) },
                { 8.0, 36.0, -0.82311340897998 * Math.Pow(10.0, 1.0) },
                { 9.0, 13.0, 0.19809712802088 * Math.Pow(10.0, -7.0) },
                { 10.0, 4.0, 0.10406965210174 * Math.Pow(10.0, -18.0) },
                { 10.0, 10.0, -0.10234747095929 * Math.Pow(10.0, -12.0) },
                { 10.0, 14.0, -0.10018179379511 * Math.Pow(10.0, -8.0) },
                { 16.0, 29.0, -0.80882908646985 * Math.Pow(10.0, -10.0) },
                { 16.0, 50.0, 0.10693031879409 },
                { 18.0, 57.0, -0.33662250574171 },
                { 20.0, 20.0, 0.89185845355421 * Math.Pow(10.0, -24.0) },
                { 20.0, 35.0, 0.30629316876232 * Math.Pow(10.0, -12.0) },
                { 20.0, 48.0, -0.42002467698208 * Math.Pow(10.0, -5.0) },
                { 21.0, 21.0, -0.59056029685639 * Math.Pow(10.0, -25.0) },
                { 22.0, 53.0, 0.37826947613457 * Math.Pow(10.0, -5.0) },
                { 23.0, 39.0, -0.12768608934681 * Math.Pow(10.0, -14.0) },
                { 24.0, 26.0, 0.73087610595061 * Math.Pow(10.0, -28.0) },
                { 24.0, 40.0, 0.55414715350778 * Math.Pow(10.0, -16.0) },
                { 24.0, 58.0, -0.9436970724121 * Math.Pow(10.0, -6.0) }
            };
        /// <summary>
        /// Same layout as Tab11 with 13 rows, used with the supplementary equation; Region's loop
        /// bound 13 must match it.
        /// </summary>
        public static double[,] Tab16 = new double[13, 3]
            {
                { 1.0, 0.0, -0.73362260186506 * Math.Pow(10.0, -2.0) },
                { 1.0, 2.0, -0.88223831943146 * Math.Pow(10.0, -1.0) },
                { 1.0, 5.0, -0.72334555213245 * Math.Pow(10.0, -1.0) },
                { 1.0, 11.0, -0.40813178534455 * Math.Pow(10.0, -2.0) },
                { 2.0, 1.0, 0.20097803380207 * Math.Pow(10.0, -2.0) },
                { 2.0, 7.0, -0.53045921898642 * Math.Pow(10.0, -1.0) },
                { 2.0, 16.0, -0.7619040908697 * Math.Pow(10.0, -2.0) },
                { 3.0, 4.0, -0.63498037657313 * Math.Pow(10.0, -2.0) },
                { 3.0, 16.0, -0.86043093028588 * Math.Pow(10.0, -1.0) },
                { 4.0, 7.0, 0.7532158152277 * Math.Pow(10.0, -2.0) },
                { 4.0, 10.0, -0.79238375446139 * Math.Pow(10.0, -2.0) },
                { 5.0, 9.0, -0.22888160778447 * Math.Pow(10.0, -3.0) },
                { 5.0, 10.0, -0.2645650148281 * Math.Pow(10.0, -2.0) }
            };
        /// <summary>
        /// Rows are {exponent on de, exponent on teen, coefficient}. Row 0's coefficient multiplies
        /// the logarithm of de and its exponents go unread, because Region3BasicEquation's loops
        /// start at row 1 and run to the end of the 40 rows.
        /// </summary>
        public static double[,] Tab30 = new double[40, 3]
            {
                { 0.0, 0.0, 0.10658070028513 * Math.Pow(10.0, 1.0) },
                { 0.0, 0.0, -0.15732845290239 * Math.Pow(10.0, 2.0) },
                { 0.0, 1.0, 0.20944396974307 * Math.Pow(10.0, 2.0) },
                { 0.0, 2.0, -0.76867707878716 * Math.Pow(10.0, 1.0) },
                { 0.0, 7.0, 0.26185947787954 * Math.Pow(10.0, 1.0) },
                { 0.0, 10.0, -0.2808078114862 * Math.Pow(10.0, 1.0) },
                { 0.0, 12.0, 0.12053369696517 * Math.Pow(10.0, 1.0) },
                { 0.0, 23.0, -0.84566812812502 * Math.Pow(10.0, -2.0) },
                { 1.0, 2.0, -0.12654315477714 * Math.Pow(10.0, 1.0) },
                { 1.0, 6.0, -0.11524407806681 * Math.Pow(10.0, 1.0) },
                { 1.0, 15.0, 0.88521043984318 },
                { 1.0, 17.0, -0.64207765181607 },
                { 2.0, 0.0, 0.38493460186671 },
                { 2.0, 2.0, -0.85214708824206 },
                { 2.0, 6.0, 0.48972281541877 * Math.Pow(10.0, 1.0) },
                { 2.0, 7.0, -0.30502617256965 * Math.Pow(10.0, 1.0) },
                { 2.0, 22.0, 0.39420536879154 * Math.Pow(10.0, -1.0) },
                { 2.0, 26.0, 0.12558408424308 },
                { 3.0, 0.0, -0.2799932969871 },
                { 3.0, 2.0, 0.1389979956946 * Math.Pow(10.0, 1.0) },
                { 3.0, 4.0, -0.2018991502357 * Math.Pow(10.0, 1.0) },
                { 3.0, 16.0, -0.82147637173963 * Math.Pow(10.0, -2.0) },
                { 3.0, 26.0, -0.47596035734923 },
                { 4.0, 0.0, 0.439840744735 * Math.Pow(10.0, -1.0) },
                { 4.0, 2.0, -0.44476435428739 },
                { 4.0, 4.0, 0.90572070719733 },
                { 4.0, 26.0, 0.70522450087967 },
                { 5.0, 1.0, 0.10770512626332 },
                { 5.0, 3.0, -0.32913623258954 },
                { 5.0, 26.0, -0.50871062041158 },
                { 6.0, 0.0, -0.22175400873096 * Math.Pow(10.0, -1.0) },
                { 6.0, 2.0, 0.94260751665092 * Math.Pow(10.0, -1.0) },
                { 6.0, 26.0, 0.16436278447961 },
                { 7.0, 2.0, -0.13503372241348 * Math.Pow(10.0, -1.0) },
                { 8.0, 26.0, -0.14834345352472 * Math.Pow(10.0, -1.0) },
                { 9.0, 2.0, 0.57922953628084 * Math.Pow(10.0, -3.0) },
                { 9.0, 26.0, 0.32308904703711 * Math.Pow(10.0, -2.0) },
                { 10.0, 0.0, 0.80964802996215 * Math.Pow(10.0, -4.0) },
                { 10.0, 1.0, -0.16557679795037 * Math.Pow(10.0, -3.0) },
                { 11.0, 26.0, -0.44923899061815 * Math.Pow(10.0, -4.0) }
            };
        /// <summary>
        /// Ten coefficients for Region4SaturationCurve. Indices 8 and 9 shape the transformed
        /// temperature, and indices 0 to 7 build the quadratic coefficients in both the pressure
        /// and the temperature direction.
        /// </summary>
        public static double[] Tab34 = new double[10] { 0.11670521452767 * Math.Pow(10.0, 4.0), -0.7242131670326 * Math.Pow(10.0, 6.0), -0.17073846940092 * Math.Pow(10.0, 2.0), 0.1202082470247 * Math.Pow(10.0, 5.0), -0.32325550322333 * Math.Pow(10.0, 7.0), 0.1491510861353 * Math.Pow(10.0, 2.0), -0.48232657361591 * Math.Pow(10.0, 4.0), 0.40511340542057 * Math.Pow(10.0, 6.0), -0.23855557567849, 0.65017534844798 * Math.Pow(10.0, 3.0) };
        /// <summary>
        /// Rows are {exponent, coefficient} for the six-term ideal sum used when Region 5 is
        /// selected.
        /// </summary>
        public static double[,] Tab37 = new double[6, 2] { { 0.0, -0.13179983674201 * Math.Pow(10.0, 2.0) }, { 1.0, 0.68540841634434 * Math.Pow(10.0, 1.0) }, { -3.0, -0.24805148933466 * Math.Pow(10.0, -1.0) }, { -2.0, 0.36901534980333 }, { -1.0, -0.31161318213925 * Math.Pow(10.0, 1.0) }, { 2.0, -0.32961626538917 } };
        /// <summary>
        /// Rows are {exponent on pi, exponent on teen, coefficient} for the six-term Region 5
        /// residual sum, matching Region's default term count of 6.
        /// </summary>
        public static double[,] Tab38 = new double[6, 3]
            {
                { 1.0, 1.0, 0.15736404855259 * Math.Pow(10.0, -2.0) },
                { 1.0, 2.0, 0.90153761673944 * Math.Pow(10.0, -3.0) },
                { 1.0, 3.0, -0.50270077677648 * Math.Pow(10.0, -2.0) },
                { 2.0, 3.0, 0.22440037409485 * Math.Pow(10.0, -5.0) },
                { 2.0, 9.0, -0.41163275453471 * Math.Pow(10.0, -5.0) },
                { 3.0, 7.0, 0.37919454822955 * Math.Pow(10.0, -7.0) }
            };
        /// <summary>
        /// Copies column i of a two-dimensional table into a new array with one entry per row;
        /// Tab(Tab10, 0), for example, gives the nine exponents starting 0, 1, -5. A column index
        /// outside the table throws IndexOutOfRangeException. Each call allocates a fresh array, so
        /// callers holding the result cannot write into the static table through it.
        /// </summary>
        private double[] Tab(double[,] Table, int i)
        {
            int rowcount = Table.GetLength(0);
            double[] vals = new double[rowcount];
            for (int j = 0; j < rowcount; j++)
            {
                vals[j] = Table[j, i];
            }
            return vals;
        }
        /// <summary>
        /// Evaluates the Region 1 series from the pressure and temperature inputs and returns a 2x9
        /// array. Row 0 holds the reduced values, the series and its derivatives; row 1 holds the
        /// derived values read by the Region 1 outputs.
        /// </summary>
        private double[,] Region1()
        {
            // Splits Tab2 into pi exponents, teen exponents and coefficients; index i in each of
            // the three arrays refers to the same table row.
            double[] lz = Tab(Tab2, 0);
            double[] me = Tab(Tab2, 1);
            double[] ni = Tab(Tab2, 2);
            double p = (double)GetInput("PInput").InputUnit;
            double t = (double)GetInput("TInput").InputUnit;
            double R = (double)GetConstant("R").OutputUnit;
            // With p = 3000000 and t = 300, pi ≈ 0.18149 and teen = 4.62, so the loop bases are
            // 7.1 - pi ≈ 6.91851 and teen - 1.222 = 3.398.
            double pi = p / 16530000.000000002;
            double teen = 1386.0 / t;
            // j accumulates the series itself, k and l its first and second pi derivatives, m and
            // n its first and second teen derivatives, and o the mixed derivative.
            double j = 0.0;
            double k = 0.0;
            double l = 0.0;
            double m = 0.0;
            double n = 0.0;
            double o = 0.0;
            // The bound 34 equals Tab2's row count. When teen - 1.222 is zero (near t = 1134.2),
            // terms with negative teen exponents become infinite.
            for (int i = 0; i < 34; i++)
            {
                j = j + ni[i] * Math.Pow(7.1 - pi, lz[i]) * Math.Pow(teen - 1.222, me[i]);
                // The minus comes from the chain rule, since 7.1 - pi has derivative -1 with
                // respect to pi. l carries that factor twice and so has no sign change, and o
                // carries it once.
                k = k + (0 - ni[i]) * lz[i] * Math.Pow(7.1 - pi, lz[i] - 1) * Math.Pow(teen - 1.222, me[i]);
                l = l + ni[i] * lz[i] * (lz[i] - 1) * Math.Pow(7.1 - pi, lz[i] - 2) * Math.Pow(teen - 1.222, me[i]);
                m = m + ni[i] * me[i] * Math.Pow(7.1 - pi, lz[i]) * Math.Pow(teen - 1.222, me[i] - 1);
                n = n + ni[i] * me[i] * (me[i] - 1) * Math.Pow(7.1 - pi, lz[i]) * Math.Pow(teen - 1.222, me[i] - 2);
                o = o + (0 - ni[i]) * lz[i] * me[i] * Math.Pow(7.1 - pi, lz[i] - 1) * Math.Pow(teen - 1.222, me[i] - 1);
            }
            // Since pi is p over the fixed divisor, pi * (R * t / p) equals R * t /
            // 16530000.000000002, so rt is k times that. With p = 0 the product is 0 times
            // infinity, which is NaN.
            double rt = pi * k * (R * t / p);
            // rho is (teen * m - pi * k) * R * t and feeds u1. The next two lines reuse teen * m,
            // once minus the series j and once alone.
            double rho = (teen * m - pi * k) * R * t;
            double s = (teen * m - j) * R;
            double cp = teen * m * R * t;
            double cv = -Math.Pow(teen, 2.0) * n * R;
            // i2 divides by l, so a zero second pi derivative gives an infinite value; it feeds
            // cv1.
            double i2 = (-Math.Pow(teen, 2.0) * n + Math.Pow(k - teen * o, 2.0) / l) * R;
            // The ratio under the square root can be negative, in which case Math.Sqrt returns
            // NaN; w1 reads rho4.
            double rho4 = Math.Sqrt(Math.Pow(k, 2.0) * R * t / (Math.Pow(k - teen * o, 2.0) / (Math.Pow(teen, 2.0) * n) - l));
            double g = j * R * t;
            // h is the reciprocal of rt and feeds den1; rt = 0 gives infinity.
            double h = 1.0 / rt;
            // A rectangular array needs equal row lengths, so row 0 is padded with NaN at index 8;
            // no intermediate reads that cell.
            double[,] res = new double[2, 9] { { pi, teen, j, k, l, m, n, o, Double.NaN },
            { rt, rho, s, cp, cv, i2, rho4, g, h } };
            return res;
        }
        /// <summary>
        /// Fills Region's arrays from the current radio flags: no and jo for the ideal sum, and n,
        /// l and j for the residual sum. The three checks are independent, so if more than one
        /// held, a later block would replace an earlier block's arrays. When none holds, as with
        /// Region 1 or 3 selected, the arrays keep the nulls the caller passed and Region's first
        /// loop throws NullReferenceException.
        /// </summary>
        private void GetInputValues(ref double[] no, ref double[] jo, ref double[] n, ref double[] l, ref double[] j)
        {
            OptionGroup regGp = GetOptionGroup("RegOptnGp");
            OptionGroup selEqGp = GetOptionGroup("SelEqOptnGp");
            if (regGp.GetOption("Region2Optn").BoolValue && selEqGp.GetOption("BasicEqnOptn").BoolValue)
            {
                no = Tab(Tab10, 1);
                jo = Tab(Tab10, 0);
                n = Tab(Tab11, 2);
                l = Tab(Tab11, 0);
                j = Tab(Tab11, 1);
            }
            if (regGp.GetOption("Region2Optn").BoolValue && selEqGp.GetOption("SupplementaryEqnOptn").BoolValue)
            {
                // Tab10a is assigned as the shared static array itself rather than a copy; Region
                // only reads from it.
                no = Tab10a;
                jo = Tab(Tab10, 0);
                n = Tab(Tab16, 2);
                l = Tab(Tab16, 0);
                j = Tab(Tab16, 1);
            }
            // Region 5 takes its ideal and residual data from Tab37 and Tab38, six rows each.
            if (regGp.GetOption("Region5Optn").BoolValue)
            {
                no = Tab(Tab37, 1);
                jo = Tab(Tab37, 0);
                n = Tab(Tab38, 2);
                l = Tab(Tab38, 0);
                j = Tab(Tab38, 1);
            }
        }
        /// <summary>
        /// Evaluates the form shared by Regions 2 and 5 as an ideal part plus a residual part, and
        /// returns a 2x14 array. Row 0 holds the reduced values, the parts and their derivatives;
        /// row 1 holds the derived values.
        /// </summary>
        private double[,] Region()
        {
            // Flags are read on every call, so the same intermediate key yields Region 2 or Region
            // 5 values depending on the selection at read time.
            bool rg2 = GetOptionGroup("RegOptnGp").GetOption("Region2Optn").BoolValue;
            bool rg5 = GetOptionGroup("RegOptnGp").GetOption("Region5Optn").BoolValue;
            bool eq1 = GetOptionGroup("SelEqOptnGp").GetOption("BasicEqnOptn").BoolValue;
            bool eq3 = GetOptionGroup("SelEqOptnGp").GetOption("SupplementaryEqnOptn").BoolValue;
            // Start as null; GetInputValues replaces them by reference according to the flags.
            double[] no = null;
            double[] jo = null;
            double[] n = null;
            double[] l = null;
            double[] j = null;
            GetInputValues(ref no, ref jo, ref n, ref l, ref j);
            double t = (double)GetInput("TInput").InputUnit;
            double p = (double)GetInput("PInput").InputUnit;
            double R = (double)GetConstant("R").OutputUnit;
            double rho = (double)GetInput("RhoInput").InputUnit;
            double roc = (double)GetConstant("RhoC").OutputUnit;
            double Tc = (double)GetConstant("Tc").OutputUnit;
            // With p = 1000000 and t = 700, pi = 1 and teen = 540 / 700 ≈ 0.77143 for Region 2, or
            // 1000 / 700 ≈ 1.42857 when Region 5 is selected.
            double pi = p / Math.Pow(10.0, 6.0);
            double teen = 540.0 / t;
            if (rg5 == true)
            {
                teen = 1000.0 / t;
            }
            double E = 0.0;
            // nn is 9 for Tab10 or Tab10a and 6 for Tab37, matching the arrays GetInputValues
            // chose.
            int nn = 9;
            if (rg5 == true)
                nn = 6;
            for (int i = 0; i < nn; i++)
            {
                E += no[i] * Math.Pow(teen, jo[i]);
            }
            // Math.Log returns negative infinity at pi = 0 and NaN for negative pi, and that
            // spreads to every value built on f.
            double f = Math.Log(pi) + E;
            double E2 = 0.0;
            // nn2 defaults to 6 for Tab38 and becomes 43 or 13 for the Region 2 tables. These
            // bounds must equal the row counts of the chosen tables, or the loop reads past an
            // array's end or drops terms.
            int nn2 = 6;
            if (rg2 == true && eq1 == true)
                nn2 = 43;
            if (rg2 == true && eq3 == true)
                nn2 = 13;
            for (int k = 0; k < nn2; k++)
            {
                // Region 5 raises teen itself to each exponent, while Region 2 uses teen - 0.5.
                if (rg5 == true)
                    E2 += n[k] * Math.Pow(pi, l[k]) * Math.Pow(teen, j[k]);
                if (rg2 == true)
                    E2 += n[k] * Math.Pow(pi, l[k]) * Math.Pow(teen - 0.5, j[k]);
            }
            double gamma = f + E2;
            // The logarithm term has closed-form derivatives: 1/pi and -1/pi^2 with respect to pi,
            // and none with respect to teen.
            double gammapi = 1.0 / pi;
            double gammapipi = -1.0 / Math.Pow(pi, 2.0);
            double gammatau = 0.0;
            double gammatautau = 0.0;
            double gammapitau = 0.0;
            // By their formulas below, these hold residual derivatives: gammapitau with respect to
            // pi, gammapipiteen pi twice, gammateenteen teen, gammapipiteeen teen twice, and
            // gammapiteen pi then teen.
            double gammapipiteen = 0.0;
            double gammateenteen = 0.0;
            double gammapipiteeen = 0.0;
            double gammapiteen = 0.0;

            int nn3 = 9;
            if (rg5 == true)
                nn3 = 6;

            // The ideal sum depends on teen alone, so only teen derivatives are taken here.
            for (int m = 0; m < nn3; m++)
            {
                gammatau = gammatau + no[m] * jo[m] * Math.Pow(teen, jo[m] - 1);
                gammatautau = gammatautau + no[m] * jo[m] * (jo[m] - 1) * Math.Pow(teen, jo[m] - 2);
            }
            double[] lambda = new double[6];
            // Repeats the term counts of nn2 for the derivative loop; both must change together.
            int nn4 = 6;
            if (rg2 == true && eq1 == true)
                nn4 = 43;
            if (rg2 == true && eq3 == true)
                nn4 = 13;

            for (int m = 0; m < nn4; m++)
            {
                if (rg5 == true)
                {
                    gammapitau = gammapitau + n[m] * l[m] * Math.Pow(pi, l[m] - 1) * Math.Pow(teen, j[m]);
                    gammapipiteen = gammapipiteen + n[m] * l[m] * (l[m] - 1) * Math.Pow(pi, l[m] - 2) * Math.Pow(teen, j[m]);
                    gammateenteen = gammateenteen + n[m] * j[m] * Math.Pow(pi, l[m]) * Math.Pow(teen, j[m] - 1);
                    gammapipiteeen = gammapipiteeen + n[m] * j[m] * (j[m] - 1) * Math.Pow(pi, l[m]) * Math.Pow(teen, j[m] - 2);
                    lambda[m] = n[m] * l[m] * j[m] * Math.Pow(pi, l[m] - 1) * Math.Pow(teen, j[m] - 1);
                    gammapiteen = gammapiteen + n[m] * l[m] * j[m] * Math.Pow(pi, l[m] - 1) * Math.Pow(teen, j[m] - 1);
                }

                if (rg2 == true)
                {

                    gammapitau = gammapitau + n[m] * l[m] * Math.Pow(pi, l[m] - 1) * Math.Pow(teen - 0.5, j[m]);
                    gammapipiteen = gammapipiteen + n[m] * l[m] * (l[m] - 1) * Math.Pow(pi, l[m] - 2) * Math.Pow(teen - 0.5, j[m]);
                    gammateenteen = gammateenteen + n[m] * j[m] * Math.Pow(pi, l[m]) * Math.Pow(teen - 0.5, j[m] - 1);
                    gammapipiteeen = gammapipiteeen + n[m] * j[m] * (j[m] - 1) * Math.Pow(pi, l[m]) * Math.Pow(teen - 0.5, j[m] - 2);
                    gammapiteen = gammapiteen + n[m] * l[m] * j[m] * Math.Pow(pi, l[m] - 1) * Math.Pow(teen - 0.5, j[m] - 1);
                }
            }
            // pi * (gammapi + gammapitau) equals 1 + pi * gammapitau, so v is (1 + pi *
            // gammapitau) * R * t / p; p = 0 makes it NaN.
            double v = pi * (gammapi + gammapitau) * (R * t / p);
            // rho3 combines the summed teen derivatives with the summed pi derivative and feeds u.
            // s and cp below reuse the same teen derivative sum.
            double rho3 = (teen * (gammatau + gammateenteen) - pi * (gammapi + gammapitau)) * R * t;
            double s = (teen * (gammatau + gammateenteen) - gamma) * R;
            double cp = teen * (gammatau + gammateenteen) * R * t;
            double cv = -Math.Pow(teen, 2.0) * (gammatautau + gammapipiteeen) * R;
            // gammapipitau holds the sum of the ideal and residual second teen derivatives and is
            // used by both w and w2.
            double gammapipitau = gammatautau + gammapipiteeen;
            // w feeds the output cv. Its denominator 1 - pi^2 * gammapipiteen uses only the
            // residual second pi derivative, and a zero denominator gives an infinite value.
            double w = (-Math.Pow(teen, 2.0) * gammapipitau - Math.Pow(1.0 + pi * gammapitau - teen * pi * gammapiteen, 2.0) / (1.0 - Math.Pow(pi, 2.0) * gammapipiteen)) * R;
            // pattern expands to (1 + pi * gammapitau)^2.
            double pattern = 1.0 + 2.0 * pi * gammapitau + Math.Pow(pi, 2.0) * Math.Pow(gammapitau, 2.0);
            // A negative argument under the square root returns NaN; the output w reads w2.
            double w2 = Math.Sqrt(pattern * R * t / (Math.Pow(1.0 + pi * gammapitau - teen * pi * gammapiteen, 2.0) / (Math.Pow(teen, 2.0) * gammapipitau) + (1.0 - Math.Pow(pi, 2.0) * gammapipiteen)));
            double g = gamma * R * t;
            double h = 1.0 / v;
            // Row 1 has only nine values, so it is padded with NaN to the fourteen columns row 0
            // needs; outputs read indices 0 to 8.
            double[,] res = new double[2, 14] {
                { pi, teen, f, E2, gamma, gammapi, gammapipi, gammatau, gammatautau
                ,gammapitau,gammapipiteen,gammateenteen,gammapipiteeen,gammapiteen},
                { v, rho3, s, cp, cv, w, w2, g, h, Double.NaN,Double.NaN,Double.NaN,Double.NaN,Double.NaN} };
            return res;
        }
        /// <summary>
        /// Evaluates a Helmholtz form in de and teen from the density and temperature inputs,
        /// returning a 2x8 array of derivatives and derived values.
        /// </summary>
        private double[,] Region3BasicEquation()
        {
            double[] no = Tab(Tab30, 2);
            double[] l = Tab(Tab30, 0);
            double[] j = Tab(Tab30, 1);
            double t = (double)GetInput("TInput").InputUnit;
            double R = (double)GetConstant("R").OutputUnit;
            double rho = (double)GetInput("RhoInput").InputUnit;
            double roc = (double)GetConstant("RhoC").OutputUnit;
            double Tc = (double)GetConstant("Tc").OutputUnit;
            // With rho = 500 and t = 750, de = 500 / 322 ≈ 1.55280 and teen = 647.096 / 750 ≈
            // 0.86279.
            double de = rho / roc;
            double teen = Tc / t;
            double phi = 0.0;
            double phide = 0.0;
            double phideltade = 0.0;
            // Starts at 1 because Tab30's row 0 is the logarithm term, added in closed form after
            // the loop; the bound 40 equals the table's row count.
            for (int m = 1; m < 40; m++)
            {
                phi = phi + no[m] * Math.Pow(de, l[m]) * Math.Pow(teen, j[m]);
                phide = phide + no[m] * l[m] * Math.Pow(de, l[m] - 1) * Math.Pow(teen, j[m]);
                phideltade = phideltade + no[m] * l[m] * (l[m] - 1) * Math.Pow(de, l[m] - 2) * Math.Pow(teen, j[m]);
            }
            // The logarithm term adds ln de, 1/de and -1/de^2 to the function and its two delta
            // derivatives; de = 0, as with the default density, gives infinities here.
            double phi1 = no[0] * Math.Log(de) + phi;
            double phid = no[0] / de + phide;
            double phidd = -no[0] / Math.Pow(de, 2.0) + phideltade;
            double phit = 0.0;
            double phitt = 0.0;
            double phidt = 0.0;
            // Row 0 is skipped again because the logarithm term has no teen dependence and adds
            // nothing to these derivatives.
            for (int m = 1; m < 40; m++)
            {
                phit = phit + no[m] * j[m] * Math.Pow(de, l[m]) * Math.Pow(teen, j[m] - 1);
                phitt = phitt + no[m] * j[m] * (j[m] - 1) * Math.Pow(de, l[m]) * Math.Pow(teen, j[m] - 2);
                phidt = phidt + no[m] * l[m] * j[m] * Math.Pow(de, l[m] - 1) * Math.Pow(teen, j[m] - 1);
            }
            // p multiplies de * phid by rho * R * t and is read by p3.
            double p = de * phid * rho * R * t;
            double u = teen * phit * R * t;
            // s subtracts phi1, which includes the logarithm term, not the loop sum phi.
            double s = (teen * phit - phi1) * R;
            double h = (teen * phit + de * phid) * R * t;
            double cv = -Math.Pow(teen, 2.0) * phitt * R;
            // pattern is (de * phid - de * teen * phidt)^2 and denominator is 2 * de * phid + de^2
            // * phidd; w combines them with numerator and feeds cp3.
            double pattern = Math.Pow(de * phid - de * teen * phidt, 2.0);
            double numerator = Math.Pow(teen, 2.0) * phitt;
            double denominator = 2.0 * de * phid + Math.Pow(de, 2.0) * phidd;
            double w = (-numerator + pattern / denominator) * R;
            // w2 divides pattern by numerator, so phitt = 0 gives infinity, and a negative
            // argument under the square root returns NaN; w3 reads it.
            double w2 = Math.Sqrt((denominator - pattern / numerator) * R * t);
            double f = phi1 * R * t;
            double[,] res = new double[2, 8] { { de, teen, phi1, phid, phidd, phit, phitt, phidt },
        { p, u, s, h, cv , w,w2, f } };
            return res;
        }
        /// <summary>
        /// Evaluates both directions of the saturation line at once: pressure from the temperature
        /// input and temperature from the pressure input. Both are returned in one eleven-value
        /// array that the intermediates and outputs index into.
        /// </summary>
        private double[] Region4SaturationCurve()
        {

            double[] bou = Tab34;
            double t = (double)GetInput("TInput").InputUnit;
            double ps = (double)GetInput("PInput").InputUnit;

            // teta shifts the temperature by bou[8] / (t - bou[9]); a temperature equal to bou[9]
            // divides by zero.
            double teta = t + bou[8] / (t - bou[9]);
            double a = Math.Pow(teta, 2.0);
            // b, c and d are quadratics in teta built from bou[0] to bou[7]; the local a is teta
            // squared and is not itself placed in the result array.
            double b = a + bou[0] * teta + bou[1];
            double c = bou[2] * a + bou[3] * teta + bou[4];
            double d = bou[5] * a + bou[6] * teta + bou[7];
            // Takes a root of b*x^2 + c*x + d = 0, written as 2d / (-c + sqrt(c^2 - 4bd)), raises
            // it to the fourth power and scales by 10^6; a negative discriminant gives NaN.
            double pou = Math.Pow((2.0 * d / (0 - c + Math.Sqrt(Math.Pow(c, 2.0) - 4.0 * b * d))), 4.0) * Math.Pow(10.0, 6.0);
            // be is the fourth root of pressure over 10^6, so a negative pressure gives NaN. For
            // example, ps = 1000000 gives be = 1, e = 1 and f = 1 + bou[2] + bou[5] ≈ -1.15874.
            double be = Math.Pow((ps / Math.Pow(10.0, 6.0)), 0.25);
            double e = Math.Pow(be, 2.0);
            double f = e + bou[2] * be + bou[5];
            double g = bou[0] * e + bou[3] * be + bou[6];
            double h = bou[1] * e + bou[4] * be + bou[7];
            // to is a root of f*x^2 + g*x + h = 0, written as 2h / (-g - sqrt(g^2 - 4fh)).
            double to = 2.0 * h / (0 - g - Math.Sqrt(Math.Pow(g, 2.0) - 4.0 * f * h));
            // Inverts the teta transform: setting teta = to and clearing the fraction gives t^2 -
            // (bou[9] + to) * t + (bou[8] + bou[9] * to) = 0. The minus sign selects the smaller
            // root.
            double ts = (bou[9] + to - Math.Sqrt(Math.Pow((bou[9] + to), 2.0) - 4.0 * (bou[8] + bou[9] * to))) / 2.0;
            double[] res = { teta, b, c, d, pou, be, f, g, h, to, ts };
            return res;
        }
        /// <summary>
        /// Evaluates the region 2/3 boundary pair from the inputs: a temperature from the pressure
        /// input and a pressure from the temperature input.
        /// </summary>
        private double[] Region23()
        {

            double[] bou = Tab1;
            double t = (double)GetInput("TInput").InputUnit;
            double p = (double)GetInput("PInput").InputUnit;
            // Inverts the pressure quadratic for temperature. A p / 10^6 below bou[4] puts a
            // negative value under the square root and gives NaN; p = 16529164 gives about 623.15.
            double i = bou[3] + Math.Sqrt((p / Math.Pow(10.0, 6.0) - bou[4]) / bou[2]);
            // Pressure from temperature, scaled by 10^6. For example, t = 623.15 gives about
            // 16.529 × 10^6, and feeding that pressure into the line above returns about 623.15.
            double j = (bou[0] + bou[1] * t + bou[2] * Math.Pow(t, 2.0)) * Math.Pow(10.0, 6.0);
            double[] res = { i, j };
            return res;
        }
    }
}
