/*
 * Estimates how well flowing crude oil keeps water dispersed. It first derives the turbulent
 * energy that the chosen piping element dissipates. It then computes either the energy required
 * for a given water concentration ratio, or the ratio that the available energy supports. The
 * Init* overrides register option groups, inputs, a constant, intermediates and outputs as named
 * entries, and InitActivations ties which of them apply to the selected method, element and
 * calculate mode. The intermediate and output lambdas read the current inputs and options by name
 * and recompute their whole chain on each call, with no cached state: GetE feeds the settling rate
 * and droplet size, and Table8 links g to the concentration ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System.Globalization;
using System.ComponentModel;
using System.Resources;


namespace Mitevik.Pelrevo.Calculation.Impl {
    /// <summary>
    /// Fixed metadata comes from the constants below; the overridden Init* hooks of Calculation
    /// build the inputs, options and results.
    /// </summary>
    public class C099 : Calculation {

        public const string CalcTitle = "ISO 3171:1999 Annex A -  Estimating Water-in-Oil Dispersion";
        public const string CalcCRef = "C099";
        public const string CalcFRef = "F095";
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "29/03/2021";

        public C099() {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // Parsing with en-GB reads CalcLastModified as day/month/year; a month-first culture
            // would reject 29 as a month.
            var uk = new CultureInfo("en-GB", false);
            LastModified = DateTime.Parse(CalcLastModified, uk);
        }

        protected override void InitOptionGroups() {

            // Every group here is a radio group, and the option passed true is its initial
            // selection. This group chooses the direction: required energy for a given ratio, or
            // the ratio reached with the available energy.
            var grpA = AddOptionGroup(OptionGroupType.Radio, "WCROptnGp", "Calculate", true);
            grpA.AddNamedOption("RequiredEnergyOptn", "Required energy", true);
            grpA.AddNamedOption("WCROptn", "Water concentration ratio (C1/C2)");


            var grpB = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Method", true);
            // Changing either method option relabels deltaPInput through
            // InputDeltaP_Option_PropertyChanged.
            grpB.AddNamedOption("MethodAOptn", "Method A", true).PropertyChanged += new PropertyChangedEventHandler(InputDeltaP_Option_PropertyChanged);
            grpB.AddNamedOption("MethodBOptn", "Method B").PropertyChanged += new PropertyChangedEventHandler(InputDeltaP_Option_PropertyChanged);


            var grp1 = AddOptionGroup(OptionGroupType.Radio, "ElementAOptnGp", "Piping element (method A)", false);
            grp1.AddNamedOption("ContratnOptn", "Contraction", true);
            grp1.AddNamedOption("EnlargmtOptn", "Enlargement");
            grp1.AddNamedOption("OrificeOptn", "Orifice");
            grp1.AddNamedOption("CircularMeterOptn", "Circular mitre bends");
            grp1.AddNamedOption("SwingChkValvOptn", "Swing check valve");
            grp1.AddNamedOption("AngleValvOptn", "Angle valve");
            grp1.AddNamedOption("GlobeValvOptn", "Globe valve");
            grp1.AddNamedOption("GateValvOptn", "Gate valve");

            // This group and the next both use the ids UserEnterOptn and CalcOptn, so lookups must
            // always go through the owning group, as GetDeltaP and GetDeltaX do.
            var grp2 = AddOptionGroup(OptionGroupType.Radio, "PressuresDropOptnGp", "Pressure drop", false);
            grp2.AddNamedOption("UserEnterOptn", "User entered", true);
            grp2.AddNamedOption("CalcOptn", "Calculated");

            var grp3 = AddOptionGroup(OptionGroupType.Radio, "Diss_dOptnGp", "Dissipation distance", false);
            grp3.AddNamedOption("UserEnterOptn", "User entered", true);
            grp3.AddNamedOption("CalcOptn", "Calculated");

            // Method B element list; the pump and throttling-valve options also relabel the
            // pressure-drop input when they change.
            var grp4 = AddOptionGroup(OptionGroupType.Radio, "ElementBOptnGp", "Piping element (method B)", false);
            grp4.AddNamedOption("ContratnOptn", "Contraction", true);
            grp4.AddNamedOption("EnlargmtOptn", "Enlargement");
            grp4.AddNamedOption("BendsOptn", "Bends");
            grp4.AddNamedOption("CentrifugalPumpOptn", "Centrifugal pump").PropertyChanged += new PropertyChangedEventHandler(InputDeltaP_Option_PropertyChanged);
            grp4.AddNamedOption("ThrottValvOptn", "Throttling valve").PropertyChanged += new PropertyChangedEventHandler(InputDeltaP_Option_PropertyChanged);
            grp4.AddNamedOption("FlowNozzleOptn", "Flow nozzle");
            grp4.AddNamedOption("StraightPipeOptn", "Straight pipe");

            // GetN maps this selection to 1–5, which Beta uses as the Table7 row.
            var grp5 = AddOptionGroup(OptionGroupType.Radio, "NoOfBendsOptnGp", "No. of bends", false);
            grp5.AddNamedOption("1Optn", "1", true);
            grp5.AddNamedOption("2Optn", "2");
            grp5.AddNamedOption("3Optn", "3");
            grp5.AddNamedOption("4Optn", "4");
            grp5.AddNamedOption("5Optn", "5");


        }

        protected override void InitInputs() {
            var fpName = "FlowProperties";
            var fpTitle = "Flow properties";

            // All inputs start at 0 and are read later as (double)InputUnit; the flow properties
            // serve both methods, the element inputs only where InitActivations enables them.
            AddInput(fpName, fpTitle, "qVInput", "Volumetric flow rate", 0, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddInput(fpName, fpTitle, "nuInput", "Kinematic viscosity", 0, true, new UTKinematicViscosity(), KinematicViscosityUnits.SqMillimetrePerSec);
            AddInput(fpName, fpTitle, "rhoInput", "Crude oil density", 0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput(fpName, fpTitle, "rhoDInput", "Water density", 0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput(fpName, fpTitle, "sigmaInput", "Surface tension", 0, true, new UTForcePerLength(), ForcePerLengthUnits.Nperm);
            // Read only through OutputForProd2, which interpolates g from it in required-energy
            // mode.
            AddInput(fpName, fpTitle, "cRatioInput", "Water concentration ratio (C1/C2)", 0, false, new UTFactor(), FactorUnits.Decimal);

            var peName = "PipingFlowElement";
            var peTitle = "Piping and flow element";

            // GetD and GetDo choose among these diameters by method and element, e.g. a
            // contraction takes d from dInput2 and Do from dOInput1.
            AddInput(peName, peTitle, "dInput1", "Pipe diameter", 0, false, new UTLength(), LengthUnits.m);
            AddInput(peName, peTitle, "dInput2", "Pipe diameter (small)", 0, false, new UTLength(), LengthUnits.m);
            AddInput(peName, peTitle, "dOInput1", "Pipe diameter (large)", 0, false, new UTLength(), LengthUnits.m);
            AddInput(peName, peTitle, "dOInput2", "Pipe diameter (small)", 0, false, new UTLength(), LengthUnits.m);
            AddInput(peName, peTitle, "dInput3", "Pipe diameter (large)", 0, false, new UTLength(), LengthUnits.m);
            AddInput(peName, peTitle, "dOInput3", "Orifice bore", 0, false, new UTLength(), LengthUnits.m);
            // Its label is rewritten by InputDeltaP_Option_PropertyChanged depending on method and
            // element.
            AddInput(peName, peTitle, "deltaPInput", "Pressure drop across piping element", 0, false, new UTPressure(), PressureUnits.Pa);
            AddInput(peName, peTitle, "deltaXInput", "Dissipation distance", 0, false, new UTLength(), LengthUnits.m);
            AddInput(peName, peTitle, "thetaInput", "Turn angle", 0, false, new UTAngle(), AngleUnits.Deg);
            AddInput(peName, peTitle, "rInput", "Radius of bend", 0, false, new UTLength(), LengthUnits.m);
            AddInput(peName, peTitle, "phiInput", "Nozzle diameter", 0, false, new UTLength(), LengthUnits.m);


        }
        /// <summary>
        /// Runs on property changes of the two method options and the pump and valve options, and
        /// inspects the whole current selection rather than the sender. Under method B with neither
        /// pump nor valve selected, the label keeps whatever text it last had.
        /// </summary>
        private void InputDeltaP_Option_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Input inputDeltaP = GetInput("deltaPInput");

            if (GetOptionGroup("MethOptnGp").GetOption("MethodBOptn").BoolValue) {
                if (GetOptionGroup("ElementBOptnGp").GetOption("CentrifugalPumpOptn").BoolValue) {
                    inputDeltaP.Name = "Pressure drop across centrifugal pump";
                }
                if (GetOptionGroup("ElementBOptnGp").GetOption("ThrottValvOptn").BoolValue) {
                    inputDeltaP.Name = "Pressure drop across throttling valve";
                }
            } else {
                inputDeltaP.Name = "Pressure drop across piping element";
            }
        }

        protected override void InitConstants() {

            // Reference surface tension; SettlingRate divides sigma by it before squaring.
            AddConstant("Constant", "Constant", "sigmaO", "sigmaO", () => 0.025, false, new UTForcePerLength(), ForcePerLengthUnits.Nperm);

        }

        protected override void InitIntermediates() {

            var interName = "Intermediates";
            var interTitle = "Intermediates";

            // deltaX and deltaP are activated by method A only, though GetDeltaP is also called by
            // Table5 under method B.
            AddIntermediate(interName, interTitle, "deltaX", "Dissipation distance", () => GetDeltaX(), false, new UTLength(), LengthUnits.m);
            AddIntermediate(interName, interTitle, "deltaP", "Pressure drop", () => GetDeltaP(), false, new UTPressure(), PressureUnits.kPa);

            // g, epsilonD and SR switch source with the WCROptnGp mode: ratio mode uses
            // CalcEpsilonD and SettlingRate, required-energy mode the CalcProd2 matrix.
            AddIntermediate(interName, interTitle, "g", "G", () => CalculateG(), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(interName, interTitle, "epsilonD", "Turbulence characteristic", () => TurbulanceCharacteristic(), true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddIntermediate(interName, interTitle, "SR", "Settling rate", () => SettlingRate(), true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddIntermediate(interName, interTitle, "d", "Droplet diameter", () => DropletDiameter(), true, new UTLength(), LengthUnits.mm);
            AddIntermediate(interName, interTitle, "v", "Flow velocity", () => FlowVelocity(), true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddIntermediate(interName, interTitle, "vJ", "Flow velocity at nozzle exit", () => FlowVelocityAtNozzleExit(), false, new UTVelocity(), VelocityUnits.MetresPerSec);
        }

        protected override void InitOutputs() {
            var outputName = "Outputs";
            var outputTitle = "Outputs";

            // e is the energy available from the selected element; eR is activated only in
            // required-energy mode and cRatio only in ratio mode.
            AddOutput(outputName, outputTitle, "e", "Available energy",
                () => GetE(), true, new UTPowerPerMass(), PowerPerMassUnits.WperKg);
            AddOutput(outputName, outputTitle, "eR", "Required energy",
                () => EnergyRequired(), true, new UTPowerPerMass(), PowerPerMassUnits.WperKg);
            AddOutput(outputName, outputTitle, "cRatio", "Water concentration ratio (C1/C2)",
                () => WaterConcentrationRatio(), false, new UTFactor(), FactorUnits.Decimal);


        }
        protected override void InitActivations() {
            /*---------------Method A -------------------*/
            Option methodAOptn = GetOptionGroup("MethOptnGp").GetOption("MethodAOptn");
            // Method A enables its element, pressure-drop and dissipation-distance groups.
            methodAOptn.Activates(GetOptionGroup("ElementAOptnGp"));
            methodAOptn.Activates(GetOptionGroup("PressuresDropOptnGp"));
            methodAOptn.Activates(GetOptionGroup("Diss_dOptnGp"));




            // Each two-argument call ties dInput1 to method A together with one element option.
            // Contraction and enlargement are absent because they take their diameters from
            // dInput2/dOInput1 and dOInput2/dInput3.
            methodAOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementAOptnGp").GetOption("OrificeOptn"));
            methodAOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementAOptnGp").GetOption("CircularMeterOptn"));
            methodAOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementAOptnGp").GetOption("SwingChkValvOptn"));
            methodAOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementAOptnGp").GetOption("AngleValvOptn"));
            methodAOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementAOptnGp").GetOption("GlobeValvOptn"));
            methodAOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementAOptnGp").GetOption("GateValvOptn"));

            // The user-entry inputs are tied to the UserEnterOptn options; the Calculated options
            // are handled inside GetDeltaP and GetDeltaX.
            methodAOptn.Activates(GetInput("deltaPInput"), GetOptionGroup("PressuresDropOptnGp").GetOption("UserEnterOptn"));
            methodAOptn.Activates(GetInput("deltaXInput"), GetOptionGroup("Diss_dOptnGp").GetOption("UserEnterOptn"));


            methodAOptn.Activates(GetIntermediate("deltaX"));
            methodAOptn.Activates(GetIntermediate("deltaP"));


            /*---------------Method B -------------------*/
            Option methodBOptn = GetOptionGroup("MethOptnGp").GetOption("MethodBOptn");
            methodBOptn.Activates(GetOptionGroup("ElementBOptnGp"));


            // The bend-count group is tied to Bends, the only element for which Beta interpolates
            // Table7.
            methodBOptn.Activates(GetOptionGroup("NoOfBendsOptnGp"), GetOptionGroup("ElementBOptnGp").GetOption("BendsOptn"));


            methodBOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementBOptnGp").GetOption("BendsOptn"));
            methodBOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementBOptnGp").GetOption("CentrifugalPumpOptn"));
            methodBOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementBOptnGp").GetOption("ThrottValvOptn"));
            methodBOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementBOptnGp").GetOption("FlowNozzleOptn"));
            methodBOptn.Activates(GetInput("dInput1"), GetOptionGroup("ElementBOptnGp").GetOption("StraightPipeOptn"));

            // rInput feeds r/d in Beta, deltaPInput the pump and valve energies in Table5, and
            // phiInput the nozzle exit velocity vJ.
            methodBOptn.Activates(GetInput("rInput"), GetOptionGroup("ElementBOptnGp").GetOption("BendsOptn"));
            methodBOptn.Activates(GetInput("deltaPInput"), GetOptionGroup("ElementBOptnGp").GetOption("CentrifugalPumpOptn"));
            methodBOptn.Activates(GetInput("deltaPInput"), GetOptionGroup("ElementBOptnGp").GetOption("ThrottValvOptn"));
            methodBOptn.Activates(GetInput("phiInput"), GetOptionGroup("ElementBOptnGp").GetOption("FlowNozzleOptn"));

            methodBOptn.Activates(GetIntermediate("vJ"), GetOptionGroup("ElementBOptnGp").GetOption("FlowNozzleOptn"));

            // These method A element options enable the extra dimensions their Table6 loss factors
            // or GetDo need.
            Option contratnOptn = GetOptionGroup("ElementAOptnGp").GetOption("ContratnOptn");
            contratnOptn.Activates(GetInput("dInput2"));
            contratnOptn.Activates(GetInput("dOInput1"));

            Option enlargmtOptn = GetOptionGroup("ElementAOptnGp").GetOption("EnlargmtOptn");
            enlargmtOptn.Activates(GetInput("dOInput2"));
            enlargmtOptn.Activates(GetInput("dInput3"));

            Option orificeOptn = GetOptionGroup("ElementAOptnGp").GetOption("OrificeOptn");
            orificeOptn.Activates(GetInput("dOInput3"));

            Option circularMeterOptn = GetOptionGroup("ElementAOptnGp").GetOption("CircularMeterOptn");
            circularMeterOptn.Activates(GetInput("thetaInput"));

            /*---------------Method B -------------------*/
            Option contratnBOptn = GetOptionGroup("ElementBOptnGp").GetOption("ContratnOptn");
            contratnBOptn.Activates(GetInput("dInput2"));
            contratnBOptn.Activates(GetInput("dOInput1"));

            Option enlargmtBOptn = GetOptionGroup("ElementBOptnGp").GetOption("EnlargmtOptn");
            enlargmtBOptn.Activates(GetInput("dOInput2"));
            enlargmtBOptn.Activates(GetInput("dInput3"));

            /*---------------Required Energy -------------------*/
            var RequiredEnergyOptn = GetOptionGroup("WCROptnGp").GetOption("RequiredEnergyOptn");
            // In required-energy mode the user supplies the ratio and receives eR; in ratio mode
            // cRatio is computed instead.
            RequiredEnergyOptn.Activates(GetInput("cRatioInput"));
            RequiredEnergyOptn.Activates(GetOutput("eR"));

            var WCROptn = GetOptionGroup("WCROptnGp").GetOption("WCROptn");
            WCROptn.Activates(GetOutput("cRatio"));
        }

        /// <summary>
        /// epsilonD = 6.313e-3·(nu·10^6)^0.125·v^0.875·d^-0.125. Example: nu = 1e-5, v = 2, d = 0.2
        /// gives x = 10 and epsilonD ≈ 6.313e-3 × 1.334 × 1.834 × 1.223 ≈ 0.0189.
        /// </summary>
        public static double CalcEpsilonD(double nu, double v, double d) {
            double x = nu * Math.Pow(10, 6);
            double phi = 6.313 * Math.Pow(10, -3);
            double y = Math.Pow(x, 0.125) * Math.Pow(v, 0.875) * Math.Pow(d, -0.125);
            var epsilonD = phi * y;
            return epsilonD;
        }

        /// <summary>
        /// Row 0 holds the r/d breakpoints 1 to 10; rows 1 to 5 hold factors for 1 to 5 bends. Beta
        /// takes row GetN() and interpolates r/d along row 0, so each row needs seven entries
        /// aligned with row 0.
        /// </summary>
        public static double[,] Table7 = new double[6, 7] {

                {1,1.5,2,3,4,5,10 }, {1.27,1.25,1.23,1.22,1.18,1.15,1.07},
                {1.55,1.5,1.48,1.45,1.38,1.3,1.13},{1.9,1.8,1.75,1.7,1.56,1.44,1.18},
                {2.2,2.1,2,1.93,1.72,1.56,1.23},{2.6,2.4,2.3,2.2,1.9,1.7,1.28}

        };

        /// <summary>
        /// Each row is one breakpoint; OutputForProd2 and WaterConcentrationRatio read only columns
        /// 0 and 1.
        /// </summary>
        public static double[,] Table8 = new double[8, 3] {

                {1,0.37,2.7}, {1.5,0.51,1.96}, {2,0.61,1.64}, {3,0.71,1.41}, { 4, 0.78, 1.28 }, {6,0.85,1.18},
                {8,0.88,1.14},{10,0.9,1.11}
        };

        /// <summary>
        /// Required-energy chain for a known ratio: interpolate g from cRatio, take epsilonD from
        /// CalcEpsilonD, and use epsilonD/g as the settling rate. The required energy then follows
        /// from the same ceR formula EnergyRequired applies in ratio mode. Callers index the result
        /// as [0,0] energy, [0,1] epsilonD, [1,0] epsilonD/g and [1,1] g, so the layout must stay
        /// fixed.
        /// </summary>
        public static double[,] CalcProd2(double v, double d, double rho, double rhoD, double nu, List<double> table8Row1, List<double> table8Row0, double cRatio, double ceR) {
            double epsilonDRatio;
            double epsilonD;
            double settlingRateRatio;
            double g;

            double settlingRate;

            // From OutputForProd2, table8Row1 receives Table8 column 1 and table8Row0 column 0;
            // WaterConcentrationRatio passes the same two columns in the swapped order.
            g = TransducerInterpolation.LinearInterpolation(table8Row1, table8Row0, cRatio);

            epsilonD = CalcEpsilonD(nu, v, d);

            epsilonDRatio = (epsilonD / g);

            // (rhoD − rho)/(nu·10^6·SR), the same ratio EnergyRequired builds from SettlingRate().
            settlingRateRatio = (rhoD - rho) / (nu * Math.Pow(10, 6) * epsilonDRatio);


            // Despite the variable name, this is the required energy ceR·ratio^1.25·rho^-2.75,
            // returned at [0,0].
            settlingRate = ceR * Math.Pow(settlingRateRatio, 1.25) * Math.Pow(rho, -2.75);


            return new double[,]
            {
                {settlingRate, epsilonD },
                { epsilonDRatio, g}
            };




        }

        /// <summary>
        /// Despite the name, copies one row, all its columns, into a new list.
        /// </summary>
        public static List<double> TransposeArray(double[,] table, int row) {
            List<double> val = new List<double>();
            int cols = table.GetLength(1);
            for (int c = 0; c < cols; c++) {
                val.Add(table[row, c]);
            }
            return val;
        }
        /// <summary>
        /// Copies one column, all rows, into a new list; an out-of-range index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static List<double> GetArrayColume(double[,] table, int colume) {
            List<double> val = new List<double>();
            var rows = table.GetLength(0);
            for (int r = 0; r < rows; r++) {
                val.Add(table[r, colume]);
            }
            return val;
        }

        /// <summary>
        /// Reference diameter under either method: dInput2 for a contraction, dInput3 for an
        /// enlargement, dInput1 for every other element. One branch always overwrites the initial
        /// read.
        /// </summary>
        private double GetD() {

            double d = (double)GetInput("dInput1").InputUnit;
            if (GetOptionGroup("MethOptnGp").GetOption("MethodAOptn").BoolValue) {
                if (GetOptionGroup("ElementAOptnGp").GetOption("ContratnOptn").BoolValue) {
                    d = (double)GetInput("dInput2").InputUnit;

                } else if (GetOptionGroup("ElementAOptnGp").GetOption("EnlargmtOptn").BoolValue) {
                    d = (double)GetInput("dInput3").InputUnit;
                } else {
                    d = (double)GetInput("dInput1").InputUnit;
                }
            } else {
                if (GetOptionGroup("ElementBOptnGp").GetOption("ContratnOptn").BoolValue) {
                    d = (double)GetInput("dInput2").InputUnit;

                } else if (GetOptionGroup("ElementBOptnGp").GetOption("EnlargmtOptn").BoolValue) {
                    d = (double)GetInput("dInput3").InputUnit;
                } else {
                    d = (double)GetInput("dInput1").InputUnit;
                }
            }
            return d;
        }

        /// <summary>
        /// Second diameter paired with GetD: dOInput1 for a contraction, dOInput2 for an
        /// enlargement, dOInput3 for a method A orifice, and 0 otherwise, which makes Gamma 0.
        /// </summary>
        private double GetDo() {
            double D_orifice = 0;

            if (GetOptionGroup("MethOptnGp").GetOption("MethodAOptn").BoolValue) {
                if (GetOptionGroup("ElementAOptnGp").GetOption("ContratnOptn").BoolValue) {
                    D_orifice = (double)GetInput("dOInput1").InputUnit;

                } else if (GetOptionGroup("ElementAOptnGp").GetOption("EnlargmtOptn").BoolValue) {
                    D_orifice = (double)GetInput("dOInput2").InputUnit;
                } else if (GetOptionGroup("ElementAOptnGp").GetOption("OrificeOptn").BoolValue) {
                    D_orifice = (double)GetInput("dOInput3").InputUnit;
                }

            } else {
                if (GetOptionGroup("ElementBOptnGp").GetOption("ContratnOptn").BoolValue) {
                    D_orifice = (double)GetInput("dOInput1").InputUnit;

                } else if (GetOptionGroup("ElementBOptnGp").GetOption("EnlargmtOptn").BoolValue) {
                    D_orifice = (double)GetInput("dOInput2").InputUnit;
                }

            }
            return D_orifice;
        }

        /// <summary>
        /// Mean velocity qV/(π·d²/4) through the GetD diameter. Example: qV = 0.05, d = 0.2 gives
        /// an area of 0.0314 and v ≈ 1.59. A zero diameter yields infinity or NaN, not an
        /// exception.
        /// </summary>
        private double FlowVelocity() {
            double qV = (double)GetInput("qVInput").InputUnit;
            double d = GetD();

            var pi = Math.PI;

            var areaPipe = Math.Pow(d / 2, 2) * pi;
            var flowVelocity = qV / areaPipe;

            return flowVelocity;
        }

        /// <summary>
        /// Ratio GetDo()/GetD(), read by Table6 and Beta.
        /// </summary>
        private double Gamma() {
            double D_orifice = GetDo();
            double d = GetD();

            var gamma = D_orifice / d;

            return gamma;

        }

        /// <summary>
        /// Method A loss coefficients by position; GetK picks the entry for the selected element.
        /// Entries 1–4 depend on gamma or theta, and the rest are the fixed values 2, 2, 6 and
        /// 0.15. Example: gamma = 0.5 gives calcContratn 0.75, calcEnlargmt −1.5, calcOrifice
        /// 0.5625 and calcCircularMeter 31.5. Every formula is evaluated each call, so an unused
        /// one may be infinite without affecting the chosen entry.
        /// </summary>
        private double[] Table6() {
            double theta = (double)GetInput("thetaInput").InputUnit;
            double gamma = Gamma();

            double calcContratn = 1 - Math.Pow(gamma, 2);
            double calcEnlargmt = 0.5 * (1 - Math.Pow(1 / gamma, 2));
            double calcOrifice = Math.Pow(calcContratn, 2);
            double calcCircularMeter = 2.8 * calcContratn * (Math.Pow(1 / gamma, 4) - 1);
            double calcSwingChkValv = 1.2 * (1 - Math.Cos(theta));



            return new double[] { 0, calcEnlargmt, calcOrifice, calcCircularMeter, calcSwingChkValv, 2, 2, 6, 0.15 };

        }



        /// <summary>
        /// With method A and Calculated selected, the distance is ten diameters (d = 0.2 gives 2);
        /// in every other case, method B included, deltaXInput is returned.
        /// </summary>
        private double GetDeltaX() {
            double d = GetD();
            double deltaX;
            if (GetOptionGroup("MethOptnGp").GetOption("MethodAOptn").BoolValue && GetOptionGroup("Diss_dOptnGp").GetOption("CalcOptn").BoolValue) {
                deltaX = 10 * d;
            } else {
                deltaX = (double)GetInput("deltaXInput").InputUnit;
            }
            return deltaX;
        }

        /// <summary>
        /// Maps the first selected method A element to Table6 by position, contraction to index 1
        /// through gate valve to index 8. An unmatched id gives 0, and index 0 is never chosen.
        /// </summary>
        private double GetK() {
            double k = 0;
            double[] table = Table6();

            switch (GetOptionGroup("ElementAOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault().Id) {
                case "ContratnOptn":
                    k = table[1];
                    break;
                case "EnlargmtOptn":
                    k = table[2];
                    break;
                case "OrificeOptn":
                    k = table[3];
                    break;
                case "CircularMeterOptn":
                    k = table[4];
                    break;
                case "SwingChkValvOptn":
                    k = table[5];
                    break;
                case "AngleValvOptn":
                    k = table[6];
                    break;
                case "GlobeValvOptn":
                    k = table[7];
                    break;
                case "GateValvOptn":
                    k = table[8];
                    break;
                default:
                    k = 0;
                    break;
            }
            return k;

        }

        /// <summary>
        /// Starts from deltaPInput. Only method A with Calculated replaces it with k·rho·v²/2, e.g.
        /// k = 0.5625, rho = 850, v = 2 gives 956.25. The method B branches re-read the same input,
        /// so every method B element returns deltaPInput.
        /// </summary>
        private double GetDeltaP() {
            double deltaP = (double)GetInput("deltaPInput").InputUnit;

            var k = GetK();
            double rho = (double)GetInput("rhoInput").InputUnit;
            var flowVelocity = FlowVelocity();


            if (GetOptionGroup("MethOptnGp").GetOption("MethodAOptn").BoolValue) {
                if (GetOptionGroup("PressuresDropOptnGp").GetOption("CalcOptn").BoolValue) {
                    deltaP = k * rho * Math.Pow(flowVelocity, 2) / 2;
                }
            } else {
                if (GetOptionGroup("ElementBOptnGp").GetOption("CentrifugalPumpOptn").BoolValue) {
                    deltaP = (double)GetInput("deltaPInput").InputUnit;
                }
                if (GetOptionGroup("ElementBOptnGp").GetOption("ThrottValvOptn").BoolValue) {
                    deltaP = (double)GetInput("deltaPInput").InputUnit;
                }
            }

            return deltaP;
        }

        /// <summary>
        /// Straight-pipe energy 0.005·(nu·10^6)^0.25·d^-1.25·v^2.75, computed only under method B;
        /// method A gets 0. Beta scales it for contraction, enlargement and bends.
        /// </summary>
        private double CalculateEo() {
            double flowVelocity = FlowVelocity();
            double nu = (double)GetInput("nuInput").InputUnit;
            double d = GetD();
            double ts = nu * Math.Pow(10, 6);
            double eO = 0;

            if (GetOptionGroup("MethOptnGp").GetOption("MethodBOptn").BoolValue) {
                double rd = Math.Pow(d, -1.25);
                eO = 0.005 * Math.Pow(ts, 0.25) * rd * Math.Pow(flowVelocity, 2.75);
            }

            return eO;
        }

        /// <summary>
        /// Jet velocity qV/(π·phi²/4); with phi still 0 the result is infinite, and it is enabled
        /// only for the flow nozzle.
        /// </summary>
        private double FlowVelocityAtNozzleExit() {
            double qV = (double)GetInput("qVInput").InputUnit;
            double phi = (double)GetInput("phiInput").InputUnit;

            var pi = Math.PI;

            var vj = qV / (Math.Pow(phi / 2, 2) * pi);
            return vj;
        }

        /// <summary>
        /// Method B energies read by GetE: index 1 Beta·Eo for contraction, enlargement and bends;
        /// index 2 0.0125·deltaP·qV/(rho·d³) for a pump; index 3 deltaP·v/(20·rho·d) for a
        /// throttling valve; index 4 0.022·vj³/phi for a nozzle; index 5 Eo for straight pipe. All
        /// entries are evaluated on every call. Example: deltaP = 1000, v = 2, rho = 850, d = 0.2
        /// gives ev ≈ 0.588.
        /// </summary>
        private double[] Table5() {
            double qV = (double)GetInput("qVInput").InputUnit;
            double rho = (double)GetInput("rhoInput").InputUnit;
            double d = GetD();
            double deltaP = GetDeltaP();
            var v = FlowVelocity();
            double phi = (double)GetInput("phiInput").InputUnit;
            var vj = FlowVelocityAtNozzleExit();

            double ec = Beta() * CalculateEo();
            double ef = 0.0125 * ((deltaP * qV) / (rho * Math.Pow(d, 3)));
            double ev = (deltaP * v) / (20 * rho * d);
            double en = 0.022 * (Math.Pow(vj, 3) / phi);
            var eO = CalculateEo();

            return new double[] { 0, ec, ef, ev, en, eO };


        }


        /// <summary>
        /// Method A: e = deltaP·v/(deltaX·rho), e.g. 956.25 × 2/(2 × 850) ≈ 1.125 W/kg. Method B:
        /// the Table5 entry for the selected element, or 0 for an unmatched id.
        /// </summary>
        private double GetE() {
            double e = 0;
            double ev = 0;

            if (GetOptionGroup("MethOptnGp").GetOption("MethodAOptn").BoolValue) {
                double deltaP = GetDeltaP();
                double deltaX = GetDeltaX();
                double flowVelocity = FlowVelocity();
                double rho = (double)GetInput("rhoInput").InputUnit;
                e = deltaP * flowVelocity / (deltaX * rho);

            } else {
                double[] table = Table5();
                switch (GetOptionGroup("ElementBOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault().Id) {
                    case "ContratnOptn":
                        ev = table[1];
                        break;
                    case "EnlargmtOptn":
                        ev = table[1];
                        break;
                    case "BendsOptn":
                        ev = table[1];
                        break;
                    case "CentrifugalPumpOptn":
                        ev = table[2];
                        break;
                    case "ThrottValvOptn":
                        ev = table[3];
                        break;
                    case "FlowNozzleOptn":
                        ev = table[4];
                        break;
                    case "StraightPipeOptn":
                        ev = table[5];
                        break;
                    default:
                        ev = 0;
                        break;
                }
                e = ev;

            }




            return e;
        }

        /// <summary>
        /// Converts the selected bend option to 1–5; an unmatched id gives 0, which makes Beta read
        /// the breakpoint row as values.
        /// </summary>
        private int GetN() {
            int noOfBendsO = 0;
            switch (GetOptionGroup("NoOfBendsOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault().Id) {
                case "1Optn":
                    noOfBendsO = 1;
                    break;
                case "2Optn":
                    noOfBendsO = 2;
                    break;
                case "3Optn":
                    noOfBendsO = 3;
                    break;
                case "4Optn":
                    noOfBendsO = 4;
                    break;
                case "5Optn":
                    noOfBendsO = 5;
                    break;
                default:
                    noOfBendsO = 0;
                    break;
            }

            return noOfBendsO;
        }

        /// <summary>
        /// Multiplier on CalculateEo for method B. A contraction gives 2.5·(1 − 1/gamma²), and an
        /// enlargement 5·(1 − gamma²)², e.g. gamma = 0.5 gives 2.8125. Bends interpolate Table7 at
        /// r/d. Other elements and method A give 0, yet rInput, r/d and gamma are read first in
        /// every case.
        /// </summary>
        private double Beta() {
            var bendOptionGroup = GetOptionGroup("ElementBOptnGp");

            var columnA = TransposeArray(Table7, 0);
            var columnB = TransposeArray(Table7, GetN());
            var r = (double)GetInput("rInput").InputUnit / GetD();
            double beta = 0;
            var gamma = Gamma();

            if (GetOptionGroup("MethOptnGp").GetOption("MethodBOptn").BoolValue) {
                if (bendOptionGroup.GetOption("ContratnOptn").BoolValue) {
                    beta = 2.5 * (1 - Math.Pow(1 / gamma, 2));
                }

                if (bendOptionGroup.GetOption("EnlargmtOptn").BoolValue) {
                    beta = 5 * Math.Pow(1 - Math.Pow(gamma, 2), 2);
                }

                if (bendOptionGroup.GetOption("BendsOptn").BoolValue) {
                    beta = TransducerInterpolation.LinearInterpolation(columnA, columnB, r);
                }
            }

            return beta;
        }



        /// <summary>
        /// Ratio mode: SR = CW·(rhoD − rho)/(nu·10^6·rho^2.2)·(sigma/sigmaO)²·e^-0.8, using the
        /// available energy. Required-energy mode: element [1,0] of CalcProd2, epsilonD/g. GetE is
        /// evaluated in both modes.
        /// </summary>
        private double SettlingRate() {
            double rhoD = (double)GetInput("rhoDInput").InputUnit;
            double rho = (double)GetInput("rhoInput").InputUnit;
            double sigma = (double)GetInput("sigmaInput").InputUnit;
            double nu = (double)GetInput("nuInput").InputUnit;
            double sigmaO = (double)GetConstant("sigmaO").OutputUnit;
            double eta = GetE();
            double settlingRate = 0;


            if (GetOptionGroup("WCROptnGp").GetOption("WCROptn").BoolValue) {
                settlingRate = CW * ((rhoD - rho) / (nu * Math.Pow(10, 6) * Math.Pow(rho, 2.2))) * Math.Pow(sigma / sigmaO, 2) * Math.Pow(eta, -0.8);
            } else {
                settlingRate = OutputForProd2()[1, 0];
            }



            return settlingRate;
        }

        /// <summary>
        /// Droplet size 0.3625·(sigma/rho)^0.6·e^-0.4, independent of the calculate mode; zero
        /// available energy gives infinity.
        /// </summary>
        private double DropletDiameter() {

            double rho = (double)GetInput("rhoInput").InputUnit;
            double sigma = (double)GetInput("sigmaInput").InputUnit;
            double eta = GetE();
            double d;

            d = 0.3625 * Math.Pow(sigma / rho, 0.6) * Math.Pow(eta, -0.4);
            return d;
        }

        /// <summary>
        /// Both branches yield CalcEpsilonD(nu, v, d) with the same v and d, since CalcProd2 stores
        /// that value at [0,1]; the second branch also runs the interpolation.
        /// </summary>
        private double TurbulanceCharacteristic() {

            double nu = (double)GetInput("nuInput").InputUnit;
            double v = FlowVelocity();
            var d = GetD();
            double epsilon_d = 0;


            if (GetOptionGroup("WCROptnGp").GetOption("WCROptn").BoolValue) {
                epsilon_d = CalcEpsilonD(nu, v, d);
            } else {
                epsilon_d = OutputForProd2()[0, 1];
            }


            return epsilon_d;
        }

        /// <summary>
        /// Ratio mode: g = epsilonD/SR, which WaterConcentrationRatio then looks up in Table8.
        /// Required-energy mode: the g that CalcProd2 interpolated from cRatioInput.
        /// </summary>
        private double CalculateG() {
            var g = 0.0;

            if (GetOptionGroup("WCROptnGp").GetOption("WCROptn").BoolValue) {
                g = TurbulanceCharacteristic() / (SettlingRate());
            } else {
                g = OutputForProd2()[1, 1];
            }



            return g;
        }


        /// <summary>
        /// Gathers the inputs and Table8 columns 0 and 1 and runs CalcProd2 with CEr. Each caller
        /// invokes it separately, so the full chain is repeated for every matrix element read.
        /// </summary>
        private double[,] OutputForProd2() {
            double v = FlowVelocity();
            var d = GetD();
            double rho = (double)GetInput("rhoInput").InputUnit;
            double rhoD = (double)GetInput("rhoDInput").InputUnit;
            double nu = (double)GetInput("nuInput").InputUnit;
            double cRatio = (double)GetInput("cRatioInput").InputUnit;

            double[,] t = Table8;

            List<double> list1 = GetArrayColume(t, 0);
            List<double> list0 = GetArrayColume(t, 1);



            return CalcProd2(v, d, rho, rhoD, nu, list0, list1, cRatio, CEr);

        }

        /// <summary>
        /// Looks the computed g up in Table8 columns 0 and 1 to give the concentration ratio; it is
        /// the active output only in ratio mode.
        /// </summary>
        private double WaterConcentrationRatio() {
            double[,] t = Table8;
            List<double> list1 = GetArrayColume(t, 0);
            List<double> list0 = GetArrayColume(t, 1);
            double g = CalculateG();
            var cRatio = TransducerInterpolation.LinearInterpolation(list1, list0, g);
            return cRatio;
        }

        /// <summary>
        /// Ratio mode: eR = CEr·((rhoD − rho)/(nu·10^6·SR))^1.25·rho^-2.75, with SR from the
        /// available energy. Required-energy mode: element [0,0] of CalcProd2, the same formula
        /// with SR = epsilonD/g. The ratio below is computed in both modes but used only in the
        /// first.
        /// </summary>
        private double EnergyRequired() {
            double rho = (double)GetInput("rhoInput").InputUnit;
            double rhoD = (double)GetInput("rhoDInput").InputUnit;
            double nu = (double)GetInput("nuInput").InputUnit;

            var settlingRate = SettlingRate();

            var settlingRateRatio = (rhoD - rho) / (nu * Math.Pow(10, 6) * settlingRate);
            double eR;

            if (GetOptionGroup("WCROptnGp").GetOption("WCROptn").BoolValue) {
                eR = CEr * Math.Pow(settlingRateRatio, 1.25) * Math.Pow(rho, -2.75);

            } else {
                eR = OutputForProd2()[0, 0];
            }
            return eR;
        }

        /// <summary>
        /// Coefficients of the settling-rate and required-energy formulas in SettlingRate,
        /// EnergyRequired and CalcProd2.
        /// </summary>
        public const double CW = 855;
        public const double CEr = 4630;
    }
}
