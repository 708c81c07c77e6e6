/*
 * Computes a flow rate and its uncertainty budget for four quantities: observed volume flow, mass
 * flow, standard volume flow and energy flow. A single shared c125 calculation produces volume and
 * mass flow from the meter inputs. Each meter input is nudged up and down to get numerical
 * sensitivity coefficients, which are then combined with percentage-based meter parameters. Mass,
 * standard-volume and energy results are built from the volume uncertainty and a second factor
 * (density, VCF or ECF). Every registered output is a lambda that reruns BlockCalculations, and
 * the two table builders turn that method's jagged result into DataTables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Library;
using _c125 = Mitevik.Pelrevo.Calculation.Impl.C125;


namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Budget rows come from BlockCalculations, which always returns 16 arrays. Rows 0–3 hold {r0,
    /// r1, r2, value} for volume, mass, standard volume and energy. Rows 4–6, 7–9, 10–12 and 13–15
    /// hold the uncertainty, divisor and sensitivity arrays for those same blocks.
    /// </summary>
    public class B201 : UncertaintyCalculation
    {
        public const string CalcTitle = "USM Gas Flow Rate";
        public const int CalcRevision = 1;
        /// <summary>
        /// Read in the constructor with a fixed en-GB culture, so the day/month order does not
        /// depend on the machine's culture.
        /// </summary>
        public const string CalcLastModified = "09/02/2015";
        /// <summary>
        /// Assigned in InitInputs and read on every calculation as the coverage factor k. It is
        /// used for the combined-uncertainty call and as the divisor for the volume uncertainty in
        /// the later blocks.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// The one c125 instance shared by every evaluation; GetC125Outputs overwrites all of its
        /// inputs each time. C# runs field initializers before the base constructor, so it exists
        /// before base() does any work.
        /// </summary>
        private _c125 c125 = new _c125();
        #region Constructor and constants




        /// <summary>
        /// Divisor for the density uncertainty in the mass block. k007Factor and k010Factor play
        /// the same role for VCF and ECF; all three are 2.
        /// </summary>
        private double k005Factor = 2;
        private double k007Factor = 2;
        private double k010Factor = 2;

        public B201()
            : base()
        {
            // The reference is the runtime type name, so a subclass would report its own name.
            this.UncertaintyRef = this.GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            this.LastModified = System.DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            // Hands both table builders to the base class as delegates (the property name spelling
            // is the base class's).
            this.UpdateInputTablesMethod = this.UpdateInputTable;
            this.UpdateOutputTableMetod = this.UpdateOutputTable;
            // Both tables are built here, before the c125 options below are set. That first build
            // runs BlockCalculations against c125's starting option state.
            UpdateInputTable();
            UpdateOutputTable();
            // Options fixed for this calculation: no spool correction, user-supplied flow velocity
            // (input v), no C-factor, density method, and only observed volume and mass
            // calculated. Energy, standard and normal volume are switched off in c125; those are
            // derived here instead.
            this.c125.GetOptionGroup("SpoolCalCorr").GetOption("None").Value = true;
            this.c125.GetOptionGroup("FlowVelocity").GetOption("User").Value = true;
            this.c125.GetOptionGroup("Correction").GetOption("CFact").Value = false;
            this.c125.GetOptionGroup("CalculateFor").GetOption("ObVol").Value = true;
            this.c125.GetOptionGroup("CalculateFor").GetOption("Mass").Value = true;
            this.c125.GetOptionGroup("CalculateFor").GetOption("StdVol").Value = false;
            this.c125.GetOptionGroup("CalculateFor").GetOption("NormVol").Value = false;
            this.c125.GetOptionGroup("CalculateFor").GetOption("Energy").Value = false;
            this.c125.GetOptionGroup("Method").GetOption("Density").Value = true;
            // Runs after the option setup, as the last step of construction.
            this.c125.AllInputsToSiUnit();
        }

        #endregion Constructor and constants

        #region Initializations


        /// <summary>
        /// Empty: this calculation registers no option groups of its own; its options live on c125.
        /// </summary>
        protected override void InitOptionGroups()
        {

        }

        /// <summary>
        /// Inputs are grouped as meter inputs, percentage meter parameters and prerequisites. Names
        /// used here must match the GetInput strings in BlockCalculations and GetC125Outputs
        /// exactly.
        /// </summary>
        protected override void InitInputs()
        {
            // The returned Input is kept in kfactor so the hot paths avoid a name lookup for k.
            kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "Din", "Internal meter diameter", 247.57, true, new UTLength(), LengthUnits.mm);
            this.AddInput("Inputs", "U_Din", "Uncertainty in internal meter diameter", 0.1, true, new UTLength(), LengthUnits.mm);
            this.AddInput("Inputs", "Dex", "External meter diameter", 301.2, true, new UTLength(), LengthUnits.mm);
            this.AddInput("Inputs", "U_Dex", "Uncertainty in external meter diameter", 6.2, true, new UTLength(), LengthUnits.mm);
            this.AddInput("Inputs", "MF", "Meter factor", 1, true, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "v", "Velocity", 30, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            this.AddInput("Inputs", "Pcal", "Calibration pressure", 40, true, new UTPressureU(), PressureUUnits.psia);
            this.AddInput("Inputs", "U_Pcal", "Uncertainty in calibration pressure", 0.4, true, new UTPressureU(), PressureUUnits.psia);
            this.AddInput("Inputs", "Tcal", "Calibration temperature", 32, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            this.AddInput("Inputs", "U_Tcal", "Uncertainty in calibration temperature", 1, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Fahrenheit);
            this.AddInput("Inputs", "TC", "Temperature coefficient", 0.00001093, true, new UTPerTemperature(), PerTemperatureUnits.Fahrenheit);
            this.AddInput("Inputs", "U_TC", "Uncertainty in temperature coefficient", 0.000001093, true, new UTPerTemperature(), PerTemperatureUnits.Fahrenheit);
            this.AddInput("Inputs", "E", "Young's modulus", 210, true, new UTPressureU(), PressureUUnits.GPa);
            this.AddInput("Inputs", "U_E", "Uncertainty in young's modulus", 6.3, true, new UTPressureU(), PressureUUnits.GPa);
            this.AddInput("Inputs", "vega", "Poisson's ratio", 0.3, true, new UTScalar(), ScalarUnits.Scalar);
            // These percentage parameters are relative. BlockCalculations multiplies each by qv to
            // make an absolute flow uncertainty, so it can enter the budget with a sensitivity of
            // 1.
            this.AddInput("Uncertainty parameters", "U_cal", "Calibration", 0.3, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "U_lin", "Linearity", 0.2, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "U_acc", "Accuracy", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "U_d", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "U_comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "U_rep", "Repeatability", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "U_inst", "Installation effects", 0.3, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Prerequisites", "P", "Meter pressure", 20, true, new UTPressureU(), PressureUUnits.psia);
            this.AddInput("Prerequisites", "U_P", "Uncertainty in meter pressure", 0.246271308206, true, new UTPressureU(), PressureUUnits.psia);
            this.AddInput("Prerequisites", "T", "Meter temperature", 25, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            this.AddInput("Prerequisites", "U_T", "Uncertainty in meter temperature", 0.400655712551, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Fahrenheit);
            this.AddInput("Prerequisites", "pl", "Density", 916, true, new UTDensity(), DensityUnits.Kgperm3);
            this.AddInput("Prerequisites", "U_pl", "Uncertainty in line density", 0.492368696541, true, new UTDensity(), DensityUnits.Kgperm3);
            // VCF and ECF use the overload without a description, and both default to 0. With VCF
            // = 0, qmCV = qv·0 = 0, so the standard volume flow and its qv sensitivity are both 0
            // until a value is entered.
            this.AddInput("Prerequisites", "VCF", 00, true, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Prerequisites", "U_VCF", "Uncertainty in VCF ", 00, true, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Prerequisites", "ECF", 00, true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MMBtuperft3);
            this.AddInput("Prerequisites", "U_ECF", "Uncertainty in ECF ", 00, true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MMBtuperft3);

        }

        /// <summary>
        /// Constant values are supplied as lambdas, so each is produced when read.
        /// </summary>
        protected override void InitConstants()
        {
            this.AddConstant("C1", () => 443, true, new UTTemperature(), TemperatureUnits.Rankine);
            this.AddConstant("D1", () => 543, true, new UTTemperature(), TemperatureUnits.Rankine);
        }

        /// <summary>
        /// Empty: no intermediates are registered.
        /// </summary>
        protected override void InitIntermediates()
        {

        }

        /// <summary>
        /// Each output lambda calls BlockCalculations afresh, so reading one output reruns the
        /// whole calculation, including 17 c125 evaluations. Row index picks the quantity (0
        /// volume, 1 mass, 2 standard volume, 3 energy). Column 3 is the flow value, and columns 0,
        /// 1 and 2 are the three Fun_Comb_Unc results in the order their names give.
        /// </summary>
        protected override void InitOutputs()
        {
            this.AddOutput("Outputs", "VolumeFlow", "Volume flow rate", () => BlockCalculations()[0][3], false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "ObVolStdAbs", "Volume absolute uncertainty", () => BlockCalculations()[0][2], false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "ObVolExpAbs", "Mass", () => BlockCalculations()[0][0], false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "ObVolExpRel", "Mass", () => BlockCalculations()[0][1], false, new UTFactor(), FactorUnits.PerCent);
            this.AddOutput("Outputs", "MassFlow", "Mass", () => BlockCalculations()[1][3], false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassStdAbs", "Standard absolute uncertainty", () => BlockCalculations()[1][2], false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassExpAbs", "Mass", () => BlockCalculations()[1][0], false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassExpRel", "Mass", () => BlockCalculations()[1][1], false, new UTFactor(), FactorUnits.PerCent);
            this.AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[2][3], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdStdAbs", "Standard absolute uncertainty", () => BlockCalculations()[2][2], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdExpAbs", "Standard volume", () => BlockCalculations()[2][0], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdExpRel", "Standard volume", () => BlockCalculations()[2][1], false, new UTFactor(), FactorUnits.PerCent);
            this.AddOutput("Outputs", "EnergyFlowRate", "Energy", () => BlockCalculations()[3][3], false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);
            this.AddOutput("Outputs", "EnergyStdAbs", "Energy absolute uncertainty", () => BlockCalculations()[3][2], false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);
            this.AddOutput("Outputs", "EnergyExpAbs", "Energy volume", () => BlockCalculations()[3][0], false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);
            this.AddOutput("Outputs", "EnergyExpRel", "Energy volume", () => BlockCalculations()[3][1], false, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Empty: no activations are registered.
        /// </summary>
        protected override void InitActivations()
        {
        }
        #endregion Initializations

        #region Block calculations
        /// <summary>
        /// Runs four uncertainty blocks in order, and only the first one calls c125. The volume
        /// result's first value, m_cU, is reused as the qv uncertainty in the mass, standard and
        /// energy blocks. Every array passed to Fun_Comb_Unc is also returned, so UpdateInputTable
        /// can rebuild each row.
        /// </summary>
        private double[][] BlockCalculations()
        {
            #region Observed volume flow rate
            // Called with no arguments, so c125 gets every stored input. This also resets any
            // perturbed values left by an earlier CalculateSensitivity run.
            double[] calculations = GetC125Outputs(); //[observedVolume][observedMass]
            var qv = calculations[0];
            var m = calculations[1];
            // Scales a relative parameter to flow units. If U_cal reads as 0.003 and qv is 100,
            // ku_cal is 0.3.
            var ku_cal = (double)this.GetInput("U_cal").InputUnit * qv;
            var ku_lin = (double)this.GetInput("U_lin").InputUnit * qv;
            var ku_acc = (double)this.GetInput("U_acc").InputUnit * qv;
            var ku_d = (double)this.GetInput("U_d").InputUnit * qv;
            var ku_comp = (double)this.GetInput("U_comp").InputUnit * qv;
            var ku_rep = (double)this.GetInput("U_rep").InputUnit * qv;
            var ku_inst = (double)this.GetInput("U_inst").InputUnit * qv;
            // Position matters: Din, Dex, E, TC, Pcal, Tcal, P, T. MainC125Function decodes by
            // these indices, and M_Unc, PD_Div and the table rows follow the same order.
            double[] Inp_Vara = { (double)this.GetInput("Din").InputUnit, (double)this.GetInput("Dex").InputUnit, (double)this.GetInput("E").InputUnit, (double)this.GetInput("TC").InputUnit,
                                           (double)this.GetInput("Pcal").InputUnit, (double)this.GetInput("Tcal").InputUnit, (double)this.GetInput("P").InputUnit, (double)this.GetInput("T").InputUnit };
            // Inputs that are passed to c125 but not perturbed: velocity, Poisson's ratio, meter
            // factor, in the order MainC125Function expects.
            double[] add_in = { (double)this.GetInput("v").InputUnit, (double)this.GetInput("vega").InputUnit, (double)this.GetInput("MF").InputUnit };
            double[] M_Unc = { (double)this.GetInput("U_Din").InputUnit, (double)this.GetInput("U_Dex").InputUnit, (double)this.GetInput("U_E").InputUnit, (double)this.GetInput("U_TC").InputUnit,
                                       (double)this.GetInput("U_Pcal").InputUnit, (double)this.GetInput("U_Tcal").InputUnit, (double)this.GetInput("U_P").InputUnit, (double)this.GetInput("U_T").InputUnit};
            // 15 entries: the 8 measured uncertainties, then the 7 flow-scaled parameter
            // uncertainties. UpdateInputTable relies on exactly this layout.
            double[] M_Excl_Unc = {M_Unc[0], M_Unc[1], M_Unc[2], M_Unc[3] , M_Unc[4], M_Unc[5], M_Unc[6],M_Unc[7],
                                          ku_cal, ku_lin, ku_acc, ku_d, ku_comp, ku_rep, ku_inst};
            // Divisors for the 8 measured inputs: √3 for the two diameters, 2 for the rest. They
            // set both the perturbation step and the standard uncertainty.
            double[] PD_Div = { Math.Sqrt(3), Math.Sqrt(3), 2, 2, 2, 2, 2, 2 };
            // Divisors for the 7 parameters in ku order; drift and installation effects use √3,
            // the others 2.
            double[] DG = { 2, 2, 2, Math.Sqrt(3), 2, 2, Math.Sqrt(3) };
            // This call perturbs Inp_Vara in place and restores each entry afterward. Arrays are
            // passed by reference, so Inp_Vara is the array being changed.
            double[] Sen_Fac = CalculateSensitivity(Inp_Vara, M_Unc, PD_Div, add_in);
            // Sensitivity 1 because the ku values are already in flow units.
            double[] Sen_Fac_Unc = { 1, 1, 1, 1, 1, 1, 1 };
            double[] Val_Excl = { Sen_Fac[0], Sen_Fac[1], Sen_Fac[2], Sen_Fac[3], Sen_Fac[4], Sen_Fac[5], Sen_Fac[6], Sen_Fac[7],
                                          Sen_Fac_Unc[0], Sen_Fac_Unc[1], Sen_Fac_Unc[2], Sen_Fac_Unc[3], Sen_Fac_Unc[4], Sen_Fac_Unc[5], Sen_Fac_Unc[6] };
            // The first 8 entries repeat PD_Div's values literally, not by reference. A change to
            // PD_Div must be mirrored here, or the budget and the sensitivity step will use
            // different divisors.
            double[] DivV = { Math.Sqrt(3), Math.Sqrt(3), 2, 2, 2, 2, 2, 2, //PD_Div
                                       DG[0], DG[1], DG[2], DG[3], DG[4], DG[5], DG[6] };//DG
            double[] results = CommonFunctions.Fun_Comb_Unc(M_Excl_Unc, DivV, Val_Excl, qv, (double)kfactor.InputUnit);
            // Used below as the qv uncertainty, always paired with divisor k.
            double m_cU = results[0];
            #endregion Observed volume flow rate

            #region Mass flow rate
            // Mass block: qm = qv·pl. Its inputs are the volume uncertainty (divisor k) and the
            // density uncertainty (divisor k005Factor).
            double[] mm_unc = { m_cU, (double)this.GetInput("U_pl").InputUnit };
            double[] DV = { (double)kfactor.InputUnit, k005Factor };
            // Partial derivatives of qv·pl: ∂/∂qv = pl and ∂/∂pl = qv. The value passed as the
            // result is c125's own mass, m, not qv·pl.
            double[] MV = Sens_qm(qv, (double)this.GetInput("pl").InputUnit);
            double[] res_Std = CommonFunctions.Fun_Comb_Unc(mm_unc, DV, MV, m, (double)kfactor.InputUnit);
            #endregion

            #region Standard volume flow rate
            // Standard volume is qv·VCF; its sensitivities below are ∂/∂qv = VCF and ∂/∂VCF = qv.
            double qmCV = qv * (double)this.GetInput("VCF").InputUnit;
            double[] db_CV = { m_cU, (double)this.GetInput("U_VCF").InputUnit };
            double[] dD_CV = { (double)kfactor.InputUnit, k007Factor };
            double[] dM_CV = { (double)this.GetInput("VCF").InputUnit, qv };
            double[] a_CV = CommonFunctions.Fun_Comb_Unc(db_CV, dD_CV, dM_CV, qmCV, (double)kfactor.InputUnit);
            #endregion

            #region Energy flow rate
            // Energy flow is qv·ECF, with the same structure as the standard-volume block; Sens_qe
            // supplies {ECF, qv}.
            double qmCE = qv * (double)this.GetInput("ECF").InputUnit;
            double[] bb_CE = { m_cU, (double)this.GetInput("U_ECF").InputUnit };
            double[] DD_CE = { (double)kfactor.InputUnit, k010Factor };
            double[] MM_CE = Sens_qe(qv, (double)this.GetInput("ECF").InputUnit);
            double[] res_CE = CommonFunctions.Fun_Comb_Unc(bb_CE, DD_CE, MM_CE, qmCE, (double)kfactor.InputUnit);
            #endregion

            // Each of the first four rows is {r0, r1, r2, flow}, matching the InitOutputs indices.
            // The remaining 12 rows are returned so the budget tables can show every term.
            return new double[][]
            {
                 new double[] {results[0], results[1], results[2], qv},
                 new double[] {res_Std[0], res_Std[1], res_Std[2], m},
                 new double[] {a_CV[0], a_CV[1], a_CV[2], qmCV},
                 new double[] {res_CE[0],res_CE[1], res_CE[2], qmCE},

                 M_Excl_Unc,
                 DivV,

                 Val_Excl,
                 mm_unc,
                 DV, MV,
                 db_CV, dD_CV, dM_CV,

                 bb_CE, DD_CE, MM_CE
            };
            #endregion Block calculations
        }

        /// <summary>
        /// Adapter used by the sensitivity loop. It unpacks the 8-entry perturbed array and the
        /// three fixed extras, and returns only the volume flow.
        /// </summary>
        private double MainC125Function(double[] x, double[] add_in)
        {
            double v1 = x[0]; //InitD
            double v2 = x[1]; //Extd
            double v3 = x[2]; //Young
            double v4 = x[3]; //TC
            double v5 = x[4]; //Pc
            double v6 = x[5]; //Tc
            double v7 = x[6]; //Pm
            double v8 = x[7]; //Tm
            double v9 = add_in[0];//vel
            double v10 = add_in[1];// pois
            double v11 = add_in[2];// metFac
            // Arguments go by position into GetC125Outputs' parameter order (Din, Dex, MF, Pcal,
            // Tcal, TC, E, vega, v, P, T), which differs from x's order. pl is omitted, so the
            // stored density is used.
            return GetC125Outputs(v1, v2, v11, v5, v6, v4, v3, v10, v9, v7, v8)[0];
        }

        /// <summary>
        /// Parameters are object so that null can mean "use this calculation's stored input". Any
        /// non-null value must be a boxed double, or the cast throws. All 12 c125 inputs are
        /// written on every call, so no value from an earlier call survives.
        /// </summary>
        private double[] GetC125Outputs(object Din = null, object Dex = null, object MF = null, object Pcal = null, object Tcal = null, object TC = null, object E = null, object vega = null, object v = null, object P = null, object T = null, object pl = null)
        {
            c125.GetInput("InitDiam").Value = Din != null ? (double)Din : (double)this.GetInput("Din").InputUnit;
            c125.GetInput("ExtDiam").Value = Dex != null ? (double)Dex : (double)this.GetInput("Dex").InputUnit;
            c125.GetInput("MeterFactor").Value = MF != null ? (double)MF : (double)this.GetInput("MF").InputUnit;
            c125.GetInput("CalPressure").Value = Pcal != null ? (double)Pcal : (double)this.GetInput("Pcal").InputUnit;
            c125.GetInput("CalTemp").Value = Tcal != null ? (double)Tcal : (double)this.GetInput("Tcal").InputUnit;
            c125.GetInput("TempCo").Value = TC != null ? (double)TC : (double)this.GetInput("TC").InputUnit;
            c125.GetInput("YoungMod").Value = E != null ? (double)E : (double)this.GetInput("E").InputUnit;
            c125.GetInput("Poisson").Value = vega != null ? (double)vega : (double)this.GetInput("vega").InputUnit;
            c125.GetInput("FlowVelocity").Value = v != null ? (double)v : (double)this.GetInput("v").InputUnit;
            c125.GetInput("Pressure").Value = P != null ? (double)P : (double)this.GetInput("P").InputUnit;
            c125.GetInput("Temp").Value = T != null ? (double)T : (double)this.GetInput("T").InputUnit;
            c125.GetInput("Density").Value = pl != null ? (double)pl : (double)this.GetInput("pl").InputUnit;

            //now we access the c125's output
            double qv = (double)c125.GetOutput("Flowrate").OutputUnit;
            // Outputs are read after every input has been written; reordering these steps would
            // read results for a partly updated c125.
            double m = (double)c125.GetOutput("Mass").OutputUnit;

            // Always {volume flow, mass flow}; index 0 is what MainC125Function and
            // BlockCalculations use as qv.
            return new double[] { qv, m };

        }

        /// <summary>
        /// Central-difference sensitivity of volume flow to each input. Each input is moved by ±h,
        /// where h = uncertainty / divisor, and the slope is (f(x+h) − f(x−h)) / 2h. For Din with
        /// uncertainty 0.1 and divisor √3, h ≈ 0.0577.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in)
        {
            // These are aliases, not copies: writes to Inp_Var1 change the caller's array.
            double[] Inp_Var1 = inp;
            double[] m_Unc = m_unc;
            double[] PD_Div1 = PD_Div;

            // Loop length comes from inp. m_unc and PD_Div must have at least as many entries, and
            // each index must match the same input.
            var count = inp.Length;

            //Declare variables
            double[] mDiv_Unc = new double[count];
            double[] inpAdd = new double[count];
            double[] inpMin = new double[count];
            double[] FLow_Min = new double[count];
            double[] Flow_Add = new double[count];
            double[] Sens_Fac = new double[count];

            // Only one input is displaced at a time; all others stay at their base values during
            // both evaluations.
            for (int idx = 0; idx < count; idx++)
            {
                //Divide with 2. For rectangular distribution divide with 3 since factor
                //in PD_Div1
                mDiv_Unc[idx] = m_Unc[idx] / PD_Div1[idx];
                //Calculate value for PD positive
                inpAdd[idx] = Inp_Var1[idx] + mDiv_Unc[idx];
                //Calculate value for PD negative
                inpMin[idx] = Inp_Var1[idx] - mDiv_Unc[idx];
                // Set to x−h before the first evaluation, then to x+h, because MainC125Function
                // reads the whole array.
                Inp_Var1[idx] = inpMin[idx];

                //get Flow value for PD negative
                FLow_Min[idx] = MainC125Function(Inp_Var1, add_in);
                Inp_Var1[idx] = inpAdd[idx];
                //get Flow value for PD positive
                Flow_Add[idx] = MainC125Function(Inp_Var1, add_in);
                // Default 0 covers an input with zero uncertainty. The two c125 evaluations still
                // run, but the slope is not computed, so there is no division by a zero step.
                Sens_Fac[idx] = 0;
                if (m_Unc[idx] != 0)
                {
                    //Calculate Sensitivity factor
                    Sens_Fac[idx] = (Flow_Add[idx] - FLow_Min[idx]) / (2.0D * mDiv_Unc[idx]);
                }

                //Return value to original
                Inp_Var1[idx] = Inp_Var1[idx] - mDiv_Unc[idx];
            }

            // c125 is left holding the last x+h evaluation. Callers must reload c125, as the next
            // GetC125Outputs() call does.
            return Sens_Fac;
        }

        /// <summary>
        /// Builds four budget tables: volume, standard volume, mass and energy. Each row shows the
        /// uncertainty, distribution label, divisor, standard uncertainty, sensitivity and
        /// contribution. Each table ends with a blank row and a root-sum-square total. The tables
        /// are stored in InputTables in that order.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable dt = CommonFunctions.CreateInputTableAndColumns();
            // Runs its own calculation, so its arrays are fresh and the in-place edits below do
            // not reach other callers.
            var calculations = BlockCalculations();
            // Accumulates squared contributions (u/div·c)² and is reset before each table.
            double Sum = 0;

            var m_Excl_Unc1 = calculations[4];
            var DefDivisor1 = calculations[5];
            var val_excl1 = calculations[6];

            // Rows follow M_Excl_Unc's 15-entry order. The distribution labels are hard-coded
            // strings, so a divisor change in BlockCalculations also needs the matching label
            // here.
            DataRow dr;
            dr = dt.NewRow();
            dr[0] = "U(Din)";
            dr[1] = "Internal meter diameter";
            dr[2] = m_Excl_Unc1[0];
            dr[3] = "Rectangular";                    //distribution;
            dr[4] = DefDivisor1[0];
            // Standard uncertainty = uncertainty / divisor.
            dr[5] = (m_Excl_Unc1[0]) / (DefDivisor1[0]);             //standard unencertainty
            dr[6] = val_excl1[0];
            dr[7] = ((m_Excl_Unc1[0]) / (DefDivisor1[0]) * (val_excl1[0]));
            dt.Rows.Add(dr);
            // Only the contribution's square is added; its sign does not matter to the total.
            Sum += Math.Pow(((m_Excl_Unc1[0]) / (DefDivisor1[0]) * (val_excl1[0])), 2);


            dr = dt.NewRow();
            dr[0] = "U(Dex)";
            dr[1] = "External meter diameter";
            dr[2] = m_Excl_Unc1[1];
            dr[3] = "Rectangular";
            dr[4] = DefDivisor1[1];
            dr[5] = (m_Excl_Unc1[1]) / (DefDivisor1[1]);
            dr[6] = val_excl1[1];
            dr[7] = ((m_Excl_Unc1[1]) / (DefDivisor1[1]) * (val_excl1[1]));
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[1]) / (DefDivisor1[1]) * (val_excl1[1]))), 2);

            dr = dt.NewRow();
            dr[0] = "U(E)";
            dr[1] = "Young's modulus";
            dr[2] = m_Excl_Unc1[2];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[2];
            dr[5] = (m_Excl_Unc1[2]) / DefDivisor1[2];
            dr[6] = val_excl1[2];
            dr[7] = (m_Excl_Unc1[2]) / DefDivisor1[2] * val_excl1[2];
            dt.Rows.Add(dr);
            Sum += Math.Pow(((m_Excl_Unc1[2]) / DefDivisor1[2] * val_excl1[2]), 2);

            dr = dt.NewRow();
            dr[0] = "U(TC)";
            dr[1] = "Temperature coefficient";
            dr[2] = m_Excl_Unc1[3];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[3];
            dr[5] = (m_Excl_Unc1[3]) / DefDivisor1[3];
            dr[6] = val_excl1[3];
            dr[7] = (m_Excl_Unc1[3]) / DefDivisor1[3] * val_excl1[3];
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[3]) / DefDivisor1[3]) * val_excl1[3]), 2);

            dr = dt.NewRow();
            dr[0] = "U(Pcal)";
            dr[1] = "Calibration pressure";
            dr[2] = m_Excl_Unc1[4];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[4];
            dr[5] = (m_Excl_Unc1[4]) / DefDivisor1[4];
            dr[6] = val_excl1[4];
            dr[7] = (m_Excl_Unc1[4]) / DefDivisor1[4] * val_excl1[4];
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[4]) / DefDivisor1[4]) * val_excl1[4]), 2);

            dr = dt.NewRow();
            dr[0] = "U(Tcal)";
            dr[1] = "Calibration temperature";
            dr[2] = m_Excl_Unc1[5];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[5];
            dr[5] = (m_Excl_Unc1[5]) / DefDivisor1[5];
            dr[6] = val_excl1[5];
            dr[7] = (m_Excl_Unc1[5]) / DefDivisor1[5] * val_excl1[5];
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[5]) / DefDivisor1[5]) * val_excl1[5]), 2);

            dr = dt.NewRow();
            dr[0] = "U(press)";
            dr[1] = "Pressure";
            dr[2] = m_Excl_Unc1[6];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[6];
            dr[5] = (m_Excl_Unc1[6]) / DefDivisor1[6];
            dr[6] = val_excl1[6];
            dr[7] = (m_Excl_Unc1[6]) / DefDivisor1[6] * val_excl1[6];
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[6]) / DefDivisor1[6]) * val_excl1[6]), 2);

            dr = dt.NewRow();
            dr[0] = "U(temp)";
            dr[1] = "Temperature";
            dr[2] = m_Excl_Unc1[7];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[7];
            dr[5] = (m_Excl_Unc1[7]) / DefDivisor1[7];
            dr[6] = val_excl1[7];
            dr[7] = (m_Excl_Unc1[7]) / DefDivisor1[7] * val_excl1[7];
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[7]) / DefDivisor1[7]) * val_excl1[7]), 2);

            // From here on the rows are the flow-scaled parameters, so their sensitivity column
            // shows 1.
            dr = dt.NewRow();
            dr[0] = "U(cal)";
            dr[1] = "Calibration";
            dr[2] = m_Excl_Unc1[8];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[8];
            dr[5] = (m_Excl_Unc1[8]) / DefDivisor1[8];
            dr[6] = val_excl1[8];
            dr[7] = (m_Excl_Unc1[8]) / DefDivisor1[8] * val_excl1[8];
            dt.Rows.Add(dr);
            Sum += Math.Pow(((m_Excl_Unc1[8]) / DefDivisor1[8] * val_excl1[8]), 2);

            dr = dt.NewRow();
            dr[0] = "U(lin)";
            dr[1] = "Linearity";
            dr[2] = m_Excl_Unc1[9];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[9];
            dr[5] = (m_Excl_Unc1[9]) / DefDivisor1[9];
            dr[6] = val_excl1[9];
            dr[7] = (m_Excl_Unc1[9]) / DefDivisor1[9] * val_excl1[9];
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[9]) / DefDivisor1[9]) * val_excl1[9]), 2);

            dr = dt.NewRow();
            dr[0] = "U(acc)";
            dr[1] = "Accuracy";
            dr[2] = m_Excl_Unc1[10];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[10];
            dr[5] = (m_Excl_Unc1[10]) / DefDivisor1[10];
            dr[6] = val_excl1[10];
            dr[7] = (m_Excl_Unc1[10]) / DefDivisor1[10] * val_excl1[10];
            dt.Rows.Add(dr);
            Sum += Math.Pow(((m_Excl_Unc1[10]) / DefDivisor1[10] * val_excl1[10]), 2);

            dr = dt.NewRow();
            dr[0] = "U(d)";
            dr[1] = "Drift";
            dr[2] = m_Excl_Unc1[11];
            // Rectangular to match drift's √3 divisor in DG; installation effects below is the
            // same.
            dr[3] = "Rectangular";
            dr[4] = DefDivisor1[11];
            dr[5] = (m_Excl_Unc1[11]) / DefDivisor1[11];
            dr[6] = val_excl1[11];
            dr[7] = (m_Excl_Unc1[11]) / DefDivisor1[11] * val_excl1[11];
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[11]) / DefDivisor1[11]) * val_excl1[11]), 2);

            dr = dt.NewRow();
            dr[0] = "U(comp)";
            dr[1] = "Computation uncertainty";
            dr[2] = m_Excl_Unc1[12];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[12];
            dr[5] = (m_Excl_Unc1[12]) / DefDivisor1[12];
            dr[6] = val_excl1[12];
            dr[7] = (m_Excl_Unc1[12]) / DefDivisor1[12] * val_excl1[12];
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[12]) / DefDivisor1[12]) * val_excl1[12]), 2);

            dr = dt.NewRow();
            dr[0] = "U(rep)";
            dr[1] = "Repeatability";
            dr[2] = m_Excl_Unc1[13];
            dr[3] = "Normal";
            dr[4] = DefDivisor1[13];
            dr[5] = m_Excl_Unc1[13] / DefDivisor1[13];
            dr[6] = val_excl1[13];
            dr[7] = (m_Excl_Unc1[13]) / DefDivisor1[13] * val_excl1[13];
            dt.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc1[13]) / DefDivisor1[13]) * val_excl1[13]), 2);

            dr = dt.NewRow();
            dr[0] = "U(inst)";
            dr[1] = "Installation effects";
            dr[2] = m_Excl_Unc1[14];
            dr[3] = "Rectangular";
            dr[4] = DefDivisor1[14];
            dr[5] = m_Excl_Unc1[14] / DefDivisor1[14];
            dr[6] = val_excl1[14];
            dr[7] = (m_Excl_Unc1[14]) / DefDivisor1[14] * val_excl1[14];
            dt.Rows.Add(dr);
            Sum += Math.Pow(((m_Excl_Unc1[14]) / DefDivisor1[14] * val_excl1[14]), 2);

            // Separator row, then the total √Σ(ci·ui)² in the contribution column.
            dr = dt.NewRow();
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(Sum);
            dt.Rows.Add(dr);

            #region Std block
            DataTable dt1 = CommonFunctions.CreateInputTableAndColumns();
            Sum = 0;
            // Rows 10–12 are the standard-volume block's arrays, although this region sits before
            // the mass table.
            var m_Excl_Unc2 = calculations[10];
            var DefDivisor2 = calculations[11];
            var val_excl2 = calculations[12];
            // The unit text is appended to the Qv row as a string, so those cells hold text rather
            // than a number.
            string unitName = String.Concat(" ", EnumHelper.GetDescription(VolumePerTimeUnits.m3pers));

            dr = dt1.NewRow();
            dr[0] = "Qv";
            dr[1] = "Volume flow rate";
            dr[2] = m_Excl_Unc2[0].ToString() + unitName;
            dr[3] = "Normal";                    //distribution;
            dr[4] = DefDivisor2[0];
            dr[5] = (m_Excl_Unc2[0] / DefDivisor2[0]).ToString() + unitName;             //standard unencertainty
            dr[6] = val_excl2[0];
            dr[7] = m_Excl_Unc2[0] / DefDivisor2[0] * val_excl2[0];
            dt1.Rows.Add(dr);
            Sum += Math.Pow(((m_Excl_Unc2[0] / DefDivisor2[0]) * val_excl2[0]), 2);

            dr = dt1.NewRow();
            dr[0] = "VCF";
            dr[1] = "Volume correction factor";
            dr[2] = m_Excl_Unc2[1];
            dr[3] = "Normal";
            dr[4] = DefDivisor2[1];
            dr[5] = (m_Excl_Unc2[1]) / DefDivisor2[1];
            dr[6] = val_excl2[1];
            dr[7] = ((m_Excl_Unc2[1]) / DefDivisor2[1] * (val_excl2[1]));
            dt1.Rows.Add(dr);
            Sum += Math.Pow(((m_Excl_Unc2[1] / DefDivisor2[1]) * val_excl2[1]), 2);


            dr = dt1.NewRow();
            dt1.Rows.Add(dr);
            dr = dt1.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(Sum);
            dt1.Rows.Add(dr);
            #endregion

            #region Mass flow rate
            // The mass table reads rows 7–9.
            DataTable dt2 = CommonFunctions.CreateInputTableAndColumns();
            Sum = 0;
            var m_Excl_Unc3 = calculations[7];
            var DefDivisor3 = calculations[8];
            var val_excl3 = calculations[9];

            dr = dt2.NewRow();
            dr[0] = "Qv";
            dr[1] = "Volume flow rate";
            dr[2] = m_Excl_Unc3[0].ToString() + unitName;
            dr[3] = "Normal";                    //distribution;
            dr[4] = DefDivisor3[0];
            dr[5] = (m_Excl_Unc3[0] / DefDivisor3[0]).ToString() + unitName;             //standard unencertainty
            dr[6] = val_excl3[0];
            dr[7] = m_Excl_Unc3[0] / DefDivisor3[0] * val_excl3[0];
            dt2.Rows.Add(dr);
            Sum += Math.Pow(((m_Excl_Unc3[0] / DefDivisor3[0]) * val_excl3[0]), 2);

            // Density values are labelled with the kg/m³ description, the unit pl is declared in.
            string densityUnitName = String.Concat(" ", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dr = dt2.NewRow();
            dr[0] = "pl";
            dr[1] = "Line density";
            dr[2] = m_Excl_Unc3[1].ToString() + densityUnitName;
            dr[3] = "Normal";
            dr[4] = DefDivisor3[1];
            dr[5] = (m_Excl_Unc3[1] / DefDivisor3[1]).ToString() + densityUnitName;
            dr[6] = val_excl3[1];
            dr[7] = ((m_Excl_Unc3[1] / DefDivisor3[1]) * (val_excl3[1]));
            dt2.Rows.Add(dr);
            Sum += Math.Pow(((m_Excl_Unc3[1] / DefDivisor3[1]) * val_excl3[1]), 2);

            dr = dt2.NewRow();
            dt2.Rows.Add(dr);
            dr = dt2.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(Sum);
            dt2.Rows.Add(dr);
            #endregion

            #region Energy flow rate
            // The energy table reads rows 13–15.
            DataTable dt3 = CommonFunctions.CreateInputTableAndColumns();
            Sum = 0;
            var m_Excl_Unc4 = calculations[13];
            var DefDivisor4 = calculations[14];
            var val_excl4 = calculations[15];


            // The ECF uncertainty and the qv sensitivity (which is ECF) are both divided by the
            // same factor. Each contribution, and so this table's total, is 1/1000000 of the
            // unscaled value. These arrays come from this method's own calculation, so the change
            // stays local.
            m_Excl_Unc4[1] /= 1000000;
            val_excl4[0] /= 1000000;

            dr = dt3.NewRow();
            dr[0] = "Qv";
            dr[1] = "Volume flow rate";
            dr[2] = m_Excl_Unc4[0].ToString() + unitName;
            dr[3] = "Normal";                    //distribution;
            dr[4] = DefDivisor4[0];
            dr[5] = (m_Excl_Unc4[0] / DefDivisor4[0]).ToString() + unitName;             //standard unencertainty
            dr[6] = val_excl4[0];
            dr[7] = (m_Excl_Unc4[0] / DefDivisor4[0] * (val_excl4[0]));
            dt3.Rows.Add(dr);
            Sum += Math.Pow(((m_Excl_Unc4[0] / DefDivisor4[0]) * val_excl4[0]), 2);

            // ECF values are labelled with the MJ/m³ description.
            string energyUnitName = String.Concat(" ", EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3));
            dr = dt3.NewRow();
            dr[0] = "ECF";
            dr[1] = "Energy correction factor";
            dr[2] = m_Excl_Unc4[1].ToString() + energyUnitName;
            dr[3] = "Normal";
            dr[4] = DefDivisor4[1];
            dr[5] = (m_Excl_Unc4[1] / DefDivisor4[1]).ToString() + energyUnitName;
            dr[6] = val_excl4[1];
            dr[7] = (m_Excl_Unc4[1] / DefDivisor4[1]) * (val_excl4[1]);
            dt3.Rows.Add(dr);
            Sum += Math.Pow((((m_Excl_Unc4[1] / DefDivisor4[1]) * (val_excl4[1]))), 2);

            dr = dt3.NewRow();
            dt3.Rows.Add(dr);
            dr = dt3.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(Sum);
            dt3.Rows.Add(dr);
            #endregion

            // Replaces the whole list each time, so a rebuild never leaves stale tables behind.
            this.InputTables = new List<UncertaintyTable>
                {
                    new UncertaintyTable(){ Name = "Volume flow rate", Table = dt },
                    new UncertaintyTable(){ Name = "Standard volume flow rate", Table = dt1 },
                    new UncertaintyTable(){ Name = "Mass flow rate", Table = dt2 },
                    new UncertaintyTable(){ Name = "Energy flow rate", Table = dt3 }
                };
        }

        /// <summary>
        /// Builds one summary row per quantity from the registered outputs, each converted to the
        /// unit shown. Every GetOutput read runs that output's lambda, so each read reruns
        /// BlockCalculations.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable dt = CommonFunctions.CreateOutputTableAndColumns();
            DataRow dr;
            // The unit label must match the unit passed to the OutputUnit indexer on the same row.
            string unitName = EnumHelper.GetDescription(VolumePerTimeUnits.m3perhr);
            dr = dt.NewRow();
            dr[0] = "qv";
            dr[1] = "Observed volume flow rate";
            // The flow value and its standard absolute uncertainty, each formatted with the unit
            // label.
            dr[2] = string.Format("{0} {1}", this.GetOutput("VolumeFlow").OutputUnit[VolumePerTimeUnits.m3perhr], unitName);
            dr[3] = string.Format("{0} {1}", this.GetOutput("ObVolStdAbs").OutputUnit[VolumePerTimeUnits.m3perhr], unitName);
            dr[4] = "Normal";
            // k is shown as entered and is the same for all four rows.
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", this.GetOutput("ObVolExpAbs").OutputUnit[VolumePerTimeUnits.m3perhr], unitName);
            // The relative expanded uncertainty, read in per cent.
            dr[7] = this.GetOutput("ObVolExpRel").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            dt.Rows.Add(dr);
            //standard value
            unitName = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
            // The standard-volume row uses the standard-volume unit type, not the plain
            // volume-flow one.
            dr = dt.NewRow();
            dr[0] = "qs";
            dr[1] = "Standard volume flow rate";
            dr[2] = string.Format("{0} {1}", this.GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitName);
            dr[3] = string.Format("{0} {1}", this.GetOutput("StdStdAbs").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitName);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", this.GetOutput("StdExpAbs").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitName);
            dr[7] = this.GetOutput("StdExpRel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            dt.Rows.Add(dr);

            //mass value
            unitName = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            dr = dt.NewRow();

            dr[0] = "qm";
            dr[1] = "Mass flow rate";
            dr[2] = string.Format("{0} {1}", this.GetOutput("MassFlow").OutputUnit[MassPerTimeUnits.KgPerhr], unitName);
            dr[3] = string.Format("{0} {1}", this.GetOutput("MassStdAbs").OutputUnit[MassPerTimeUnits.KgPerhr], unitName);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", this.GetOutput("MassExpAbs").OutputUnit[MassPerTimeUnits.KgPerhr], unitName);
            dr[7] = this.GetOutput("MassExpRel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            dt.Rows.Add(dr);

            //Energy value
            unitName = EnumHelper.GetDescription(EnergyPerTimeUnits.MJperhr);
            dr = dt.NewRow();

            dr[0] = "qe";
            dr[1] = "Energy flow rate";
            dr[2] = string.Format("{0} {1}", this.GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.MJperhr], unitName);
            dr[3] = string.Format("{0} {1}", this.GetOutput("EnergyStdAbs").OutputUnit[EnergyPerTimeUnits.MJperhr], unitName);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", this.GetOutput("EnergyExpAbs").OutputUnit[EnergyPerTimeUnits.MJperhr], unitName);
            dr[7] = this.GetOutput("EnergyExpRel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            dt.Rows.Add(dr);

            // Replaces the previous output table.
            this.OutputTable = dt;
        }


        #region Sesitivity coefficients functions

        /// <summary>
        /// Partial derivatives of q·CV: ∂/∂q = CV and ∂/∂CV = q. With q = 10 and CV = 40 it returns
        /// {40, 10}.
        /// </summary>
        public static double[] Sens_qe(double q, double CV) //Qe
        {
            return new double[] { CV, q };
        }

        /// <summary>
        /// Returns {pl/ps, qv/ps, qv·pl}. With qv = 10, pl = 900 and ps = 1 that gives {900, 10,
        /// 9000}.
        /// </summary>
        public static double[] Sens_qs(double qv, double pl, double ps)
        {
            double Sqspl = pl / ps;
            double Sqsqv = qv / ps;
            double Sqspv;
            Sqspv = qv * pl;
            return new double[] { Sqspl, Sqsqv, Sqspv };
        }

        /// <summary>
        /// Partial derivatives of qv·pl: ∂/∂qv = pl and ∂/∂pl = qv.
        /// </summary>
        public static double[] Sens_qm(double qv, double pl) //qm
        {
            return new double[] { pl, qv };
        }

        #endregion Sesitivity coefficients functions
    }
}
