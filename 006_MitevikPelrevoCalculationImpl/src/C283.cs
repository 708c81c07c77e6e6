/*
 * Computes a wet-gas flow rate for a V-cone meter on top of the C282 calculation. It first derives
 * an uncorrected gas mass flow from the differential pressure and the gas density, then divides
 * that flow by an over-reading factor found by iteration. The constructor pins several inherited
 * option groups and hides inherited items that this class replaces. The Init overrides add the
 * beta ratio and LMX choices, the liquid and gas densities, and intermediates and outputs that are
 * evaluated on demand. Every intermediate and output is a lambda that recomputes from the current
 * inputs, and the LMX choice decides which of the three static WG_corr methods runs.
 */
using Mitevik.Pelrevo.Calculation.Impl;
using System;
using System.Collections.Generic;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C283 : C282
    {
        /// <summary>
        /// The constructor copies these constants into the inherited Title, CRef, FRef, KRef,
        /// Revision and LastModified properties.
        /// </summary>
        public const string CalcTitle = "ISO 5167/McCrometer Wet Gas V-Cone Flow Calculation (Steven)";
        public const string CalcCRef = "C283";
        public const string CalcFRef = "F099";
        public const string CalcKRef = "K234";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "06/11/2014";
        
        public C283()
        {

            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // Parsing with the en-GB culture fixes the day/month order of CalcLastModified,
            // whatever the culture of the machine.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            
            // Each inherited option group below is set to one choice at construction and then
            // passed to ExcludeActivation.
            GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            this.ExcludeActivation(GetOptionGroup("SolveFor"));
            
            GetOptionGroup("o_flOptnGp").GetOption("GasOptn").Value = true;
            this.ExcludeActivation(GetOptionGroup("o_flOptnGp"));
            
            GetOptionGroup("ConeTypeOptnGp").GetOption("VconeOptn").Value = true;
            this.ExcludeActivation(GetOptionGroup("ConeTypeOptnGp"));
            
            GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").Value = true;
            this.ExcludeActivation(GetOptionGroup("o_TempOptnGp"));
            
            GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").Value = true;
            this.ExcludeActivation(GetOptionGroup("o_DenOptnGp"));
            
            GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
            this.ExcludeActivation(GetOptionGroup("MethOptnGp"));
            
            GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;
            this.ExcludeActivation(GetOptionGroup("StdDenOptnGp"));
            
            // Each of these inherited items has a counterpart here: pg replaces rhoInput as the
            // density, ReyNum and DischargeCo replace the C272 intermediates, and the
            // UncorrectMass and WetGas outputs replace the flow outputs.
            this.ExcludeActivation(GetInput("rhoInput"));
            this.ExcludeActivation(GetIntermediate("C272ReD"));
            this.ExcludeActivation(GetIntermediate("C272Cd"));
            this.ExcludeActivation(GetOutput("C272qm"));
            this.ExcludeActivation(GetOutput("C261QvOutput"));
            this.ExcludeActivation(GetOutput("C261QsOutput"));
            this.ExcludeActivation(GetOutput("C261QnOutput"));
            this.ExcludeActivation(GetOutput("C261QeOutput"));
            
        }

        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();
            // CalculateWetGasOutputs maps 0.55, the default, to coefficient set 0 and any other
            // selection to set 1.
            var _optionGroup = AddOptionGroup(OptionGroupType.Radio, "BRatio", "Beta Ratio", true);

            _optionGroup.AddOption("0.55", true, true);
            _optionGroup.AddOption("0.75", false, true);
            // TotalMass is the default. InitActivations ties each option to qmTot, qmI or x, and
            // CalculateWetGasOutputs calls the matching WG_corr method.
            _optionGroup = AddOptionGroup(OptionGroupType.Radio, "LMX", "Determine Lockhart-Martinelli", true);

            _optionGroup.AddOption("TotalMass", true, true, "Enter total mass flow rate");
            _optionGroup.AddOption("LiquidMass", false, true, "Enter liquid mass flow rate");
            _optionGroup.AddOption("Gas", false, true, "Enter gas mass fraction");
        }

        protected override void InitInputs()
        {
            base.InitInputs();

            // Gravity enters only the klish term of the WG_corr methods, as sqrt(g*D).
            AddInput("Process data", "Gravity", 9.80665, true, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);
            // Only one of qmTot, qmI and x is read per calculation: the one linked to the selected
            // LMX option.
            AddInput("Process data", "qmTot", "Total mass flow rate", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPers );
            AddInput("Process data", "qmI", "Liquid mass flow rate", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddInput("Process data", "x", "Gas mass fraction", 0, false, new UTScalar(), ScalarUnits.Scalar);
            // The correlations use the ratio pi/pg, and pg is also the density for the uncorrected
            // flow and the volume outputs. If pi equals or falls below pg, sqrt(pg/(pi - pg))
            // becomes infinite or NaN.
            AddInput("Density", "pi", "Liquid density", 0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Density", "pg", "Gas density", 0, true, new UTDensity(), DensityUnits.Kgperm3);

        }

        protected override void InitIntermediates()
        {
            base.InitIntermediates();
            
            // These take elements 1 and 2 of the {qm, Re, Cd} array, and every evaluation reruns
            // UncorrectedMassFlowRate.
            AddIntermediate("Intermediates", "ReyNum", "Reynold's number", () => UncorrectedMassFlowRate()[1], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "DischargeCo", "Discharge coefficient", () => UncorrectedMassFlowRate()[2], false, new UTScalar(), ScalarUnits.Scalar);
            // These read the 3x3 array: [1,0] is phi, [2,0] beta_star, [0,1] klish, [1,1] Fr, and
            // column 2 holds a, b, c. Each entry runs its own full iteration.
            AddIntermediate("Intermediates", "Steven", "Steven correction", () => CalculateWetGasOutputs()[1, 0], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Lock", "Lockhart-Martinelli", () => CalculateWetGasOutputs()[2, 0], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Froude", "Froude number", () => CalculateWetGasOutputs()[0, 1], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Superficial", "Superficial gas velocity", () => CalculateWetGasOutputs()[1, 1], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "A", () => CalculateWetGasOutputs()[0, 2], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "B", () => CalculateWetGasOutputs()[1, 2], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "C", () => CalculateWetGasOutputs()[2, 2], true, new UTScalar(), ScalarUnits.Scalar);
        }
        
        protected override void InitOutputs()
        {
            base.InitOutputs();

            // The volume, standard and normal outputs divide the mass output by pg, StandardDen or
            // NormDen, so 2 kg/s at pg = 50 kg/m3 gives 0.04 m3/s. They read the UncorrectMass
            // output rather than calling UncorrectedMassFlowRate directly.
            AddOutput("Uncorrected flow rate", "UncorrectMass", "Mass", () => UncorrectedMassFlowRate()[0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Uncorrected flow rate", "UncorrectVolume", "Volume", () => (double)GetOutput("UncorrectMass").OutputUnit/(double)GetInput("pg").InputUnit, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Uncorrected flow rate", "UncorrectStandard", "Standard volume", () => (double)GetOutput("UncorrectMass").OutputUnit / (double)GetInput("StandardDen").InputUnit, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Uncorrected flow rate", "UncorrectNormal", "Normal volume", () => (double)GetOutput("UncorrectMass").OutputUnit/(double)GetInput("NormDen").InputUnit, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
            AddOutput("Uncorrected flow rate", "UncorrectEnergy", "Energy", () => CalculateEnergy((double)GetOutput("UncorrectMass").OutputUnit), false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers);

            // Element [0,0] is the converged qmcorr, and the derived wet-gas outputs repeat the
            // uncorrected set using it.
            AddOutput("Wet gas corrected flow rate", "WetGasMass", "Mass", () => CalculateWetGasOutputs()[0,0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Wet gas corrected flow rate", "WetGasVolume", "Volume", () => (double)GetOutput("WetGasMass").OutputUnit/(double)GetInput("pg").InputUnit, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Wet gas corrected flow rate", "WetGasStandard", "Standard volume", () =>  (double)GetOutput("WetGasMass").OutputUnit/(double)GetInput("StandardDen").InputUnit, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Wet gas corrected flow rate", "WetGasNormal", "Normal volume", () =>  (double)GetOutput("WetGasMass").OutputUnit/(double)GetInput("NormDen").InputUnit, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
            AddOutput("Wet gas corrected flow rate", "WetGasEnergy", "Energy", () => CalculateEnergy((double)GetOutput("WetGasMass").OutputUnit), false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers);
        }

        protected override void InitActivations()
        {
            base.InitActivations();

            // Each LMX option enables the single input its WG_corr method needs.
            var _option = GetOptionGroup("LMX").GetOption("TotalMass");
            _option.Activates(GetInput("qmTot"));
            
            _option = GetOptionGroup("LMX").GetOption("LiquidMass");
            _option.Activates(GetInput("qmI"));
            
            _option = GetOptionGroup("LMX").GetOption("Gas");
            _option.Activates(GetInput("x"));

            // Each CalcFor choice enables the uncorrected and the wet-gas version of the same
            // derived output together.
            Option option = GetOptionGroup("CalcFor").GetOption("Observed");
            option.Activates(GetOutput("UncorrectVolume"));
            option.Activates(GetOutput("WetGasVolume"));

            option = GetOptionGroup("CalcFor").GetOption("Standard");
            option.Activates(GetOutput("UncorrectStandard"));
            option.Activates(GetOutput("WetGasStandard"));

            option = GetOptionGroup("CalcFor").GetOption("Normal");
            option.Activates(GetOutput("UncorrectNormal"));
            option.Activates(GetOutput("WetGasNormal"));

            option = GetOptionGroup("CalcFor").GetOption("Energy");
            option.Activates(GetOutput("UncorrectEnergy"));
            option.Activates(GetOutput("WetGasEnergy"));

            // DischargeCo is enabled only for ReynoldOptn, because the user-entered Cd branch of
            // UncorrectedMassFlowRate reports Cd as 0.
            option = GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn");
            option.Activates(GetIntermediate("DischargeCo"));
        }

        /// <summary>
        /// Returns {qm, Re, Cd} for the dry-gas case, with pg as the density and u1Input as nu.
        /// </summary>
        private double[] UncorrectedMassFlowRate()
        {
             double qm, Re, Cd;
             double beta = (double)GetIntermediate("C272beta").OutputUnit;
             double D = (double)GetIntermediate("C272D").OutputUnit;
             double rho = (double)GetInput("pg").InputUnit;
             double nu = (double)GetInput("u1Input").InputUnit;
             double deltaP = (double)GetInput("deltaPInput").InputUnit;
             double E;

             
             // With CalcOptn set, E comes from the inherited C272E1 intermediate; otherwise it
             // comes from the user's E1Input.
             if (GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").BoolValue)
             {
                 E = (double)GetIntermediate("C272E1").OutputUnit;
             }
             else
             {
                 E = (double)GetInput("E1Input").InputUnit;
             }
             
            // With a user-entered Cd the flow is computed directly and Re is then derived from it.
            // No Cd is computed, hence the 0.
            if (GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").BoolValue)
             {
                 qm = ISO5167Functions.Calc_Qm((double)GetInput("CdInput").InputUnit, beta, E, D, deltaP, rho);
                 Re = ISO5167Functions.Calc_ReD(qm, nu, D);
                 Cd = 0;
             }
             else 
             {
                 // Otherwise the entries of the RInput and CInput tables are copied into lists in
                 // their stored order and passed with the bore d to IcCalc_Qm2.
                 double d = (double)GetIntermediate("C272d").OutputUnit;

                 List<double> R = new List<double>();
                 foreach (var item in GetInput("RInput").Multiples)
                 {
                     R.Add((double)item.InputUnit);
                 }

                 List<double> C = new List<double>();

                 foreach (var item in GetInput("CInput").Multiples)
                 {
                     C.Add((double)item.InputUnit);
                 }
                
                 double[] returns = ISO5167Functions.IcCalc_Qm2(deltaP, d, D, rho, nu, E, beta, R, C);
                 
                 // IcCalc_Qm2 returns {qm, Cd, Re}, and these assignments reorder it into this
                 // method's {qm, Re, Cd}.
                 qm = returns[0]; 
                 Re = returns[2]; 
                 Cd = returns[1];
                 
            }
            
            return new double[] {qm, Re, Cd};
        }

        
        /// <summary>
        /// With VolBOptn, the volumetric value applies to standard volume, so the result is mass ×
        /// CVvol / StandardDen. Otherwise the mass-based value multiplies directly, e.g. 2 kg/s ×
        /// 50 MJ/kg = 100 MJ/s.
        /// </summary>
        private double CalculateEnergy(double massFlowRate)
        {
            if (GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue)
            {
                return ((massFlowRate * (double)GetInput("CVvolInput").InputUnit) / (double)GetInput("StandardDen").InputUnit);
            }
            else
            {
                return (massFlowRate * (double)GetInput("CVmassInput").InputUnit);
            }
        }

        private double[,] CalculateWetGasOutputs()
        {
            // 0 selects the 0.55 coefficient set in the WG_corr methods, and any other state of
            // the BRatio group selects the second set.
            int beta = GetOptionGroup("BRatio").GetOption("0.55").BoolValue ? 0 : 1;
            double[,] returns;

            // qm comes through the UncorrectMass output lambda, so the wet-gas result depends on
            // that output's evaluation.
            double qm = (double)GetOutput("UncorrectMass").OutputUnit;
            double D = (double)GetIntermediate("C272D").OutputUnit;
            double pg = (double)GetInput("pg").InputUnit;
            double pi = (double)GetInput("pi").InputUnit;
            double u = (double)GetInput("u1Input").InputUnit;
            double g = (double)GetInput("Gravity").InputUnit;

            // The else branch covers the Gas option and reads the mass fraction x.
            if (GetOptionGroup("LMX").GetOption("TotalMass").BoolValue)
            {
                double qmtot = (double)GetInput("qmTot").InputUnit;
                double deltaP = (double)GetInput("deltaPInput").InputUnit;
                returns = WG_corr_qmtot(qm, qmtot, deltaP, D, pg, pi, u, g, beta);
            }                
            else if (GetOptionGroup("LMX").GetOption("LiquidMass").BoolValue)
            {
                double qmi = (double)GetInput("qmI").InputUnit;
                double deltaP = (double)GetInput("deltaPInput").InputUnit;
                returns = WG_corr_qmi(qm, qmi, deltaP, D, pg, pi, u, g, beta);
            }
            else
            {
                double x = (double)GetInput("x").InputUnit;
                returns = WG_corr_x(qm, D, pg, pi, u, g, x, beta);
            }

            return returns;
        }

        /// <summary>
        /// Corrects the over-read gas flow when the gas mass fraction x is known, so beta_star
        /// stays fixed and only the Fr and klish terms change between passes. qm/phi is applied
        /// once before the loop. Fr, klish, phi and qmcorr are then recomputed from the latest
        /// qmcorr until the relative change is at most 1e-9 or 100 passes have run.
        /// </summary>
        public static double[,] WG_corr_x(double qm, double D, double pg, double pi, double u, double g, double x, int beta)
        {
            int loopCount = 0;
            double loopErrorPercentage = 1;

            double a, b, c;

            // For pi/pg = 10 this gives a = 2.634, b = -0.0473 and c = sqrt(1.1705) ≈ 1.082.
            if (beta == 0) 
            {
                a = 1.224 + 0.141 * (pi / pg);
                b = -0.0334 - 0.00139 * (pi / pg);
                c = Math.Sqrt(0.0805 + 0.0109 * Math.Pow(pi / pg, 2));
            }
            else
            {
                // For pi/pg = 10 the square root is 3.162, so a ≈ 1.263, b ≈ -0.058 and c ≈ 0.176.
                a = -0.0013 + 0.3997 * Math.Sqrt(pi / pg);
                b = 0.042 - 0.0317 * Math.Sqrt(pi / pg);
                c = -0.7157 + 0.2819 * Math.Sqrt(pi / pg);
            }

            // Fr divides the mass flow by pg and the area Math.PI*D²/4: qm = 1 kg/s, pg = 50 kg/m3
            // and D = 0.1 m give about 2.546. klish scales Fr by 1/sqrt(g*D) and by sqrt(pg/(pi -
            // pg)); with pi = 500 that is 2.546 / 0.990 × 0.333 ≈ 0.857.
            double Fr = 4 * qm / (pg * Math.PI * Math.Pow(D, 2));
            double klish = Fr / Math.Sqrt(g * D) * Math.Sqrt(pg / (pi - pg));

            // With x = 0.9 and pg/pi = 0.1, beta_star is 0.111 × 0.316 ≈ 0.0351. With x = 0 it is
            // infinite.
            double beta_star = (1 - x) / x * Math.Sqrt(pg / pi);
            // With a = 2.634, b = -0.0473, c = 1.082, beta_star = 0.0351 and klish = 1, phi is
            // 1.0452 / 0.9907 ≈ 1.055, so qmcorr ≈ 0.948 qm.
            double phi = (1 + a * beta_star + b * klish) / (1 + c * beta_star + b * klish);

            double qmcorr = qm/phi;

            // loopErrorPercentage starts at 1, so the loop runs at least once. A NaN residual
            // makes the test false and stops the loop. After 100 passes the last values are
            // returned as they are, and [2,1] shows how far they were from settling.
            while (Math.Abs(loopErrorPercentage) > Math.Pow(10,-9) && loopCount<100)
            {
                loopCount = loopCount + 1;
                double loop_private_qm = qmcorr;
                Fr = 4 * loop_private_qm / (pg * Math.PI * Math.Pow(D, 2));
                klish = Fr / Math.Sqrt(g * D) * Math.Sqrt(pg / (pi - pg));
                phi = (1 + a * beta_star + b * klish) / (1 + c * beta_star + b * klish);

                qmcorr = qm/phi;

                // This is a relative change, not a percentage: going from 0.95 to 0.9501 gives
                // about 1.05e-4.
                loopErrorPercentage = (qmcorr - loop_private_qm) / loop_private_qm;
            }

            return new double[,] { { qmcorr, klish, a }, { phi, Fr, b }, { beta_star, loopErrorPercentage, c } };
        }

        /// <summary>
        /// Same iteration for a given liquid mass flow qmi. Here beta_star depends on the current
        /// gas estimate and is recomputed on each pass. qmcorr starts at the uncorrected qm, so the
        /// phi computed before the loop is replaced on the first pass. qmi = 0 gives beta_star = 0,
        /// phi = 1 and qmcorr = qm.
        /// </summary>
        public static double[,] WG_corr_qmi(double qm, double qmi, double deltaP, double D, double pg, double pi, double u, double g, int beta)
        {
            int loopCount = 0;
            double loopErrorPercentage = 1;

            double a,b,c;

            double qmcorr = qm;

            if (beta == 0)
            {
                a = 1.224 + 0.141 * (pi / pg);
                b = -0.0334 - 0.00139 * (pi / pg);
                c = Math.Sqrt(0.0805 + 0.0109 * Math.Pow(pi / pg, 2));
            }
            else 
            {
                a = -0.0013 + 0.3997 * Math.Sqrt(pi / pg);
                b = 0.042 - 0.0317 * Math.Sqrt(pi / pg);
                c = -0.7157 + 0.2819 * Math.Sqrt(pi / pg);
            }

            double Fr = 4 * qm / (pg * Math.PI * Math.Pow(D, 2));
            double klish = Fr / Math.Sqrt(g * D) * Math.Sqrt(pg / (pi - pg));

            // With qmi = 0.1, qmcorr = 1 and pg/pi = 0.1, beta_star is 0.1 × 0.316 ≈ 0.0316.
            double beta_star = qmi / qmcorr * Math.Sqrt(pg / pi);
            double phi = (1 + a * beta_star + b * klish) / (1 + c * beta_star + b * klish);

            while (Math.Abs(loopErrorPercentage) > Math.Pow(10, -9) && loopCount <  100)
            {
                loopCount = loopCount + 1;
                double loop_private_qm = qmcorr;

                Fr = 4 * loop_private_qm / (pg * Math.PI * Math.Pow(D, 2));
                klish = Fr / Math.Sqrt(g * D) * Math.Sqrt(pg / (pi - pg));

                // qmcorr still equals loop_private_qm at this point, so beta_star follows the
                // previous estimate.
                beta_star = qmi / qmcorr * Math.Sqrt(pg / pi);
                phi = (1 + a * beta_star + b * klish) / (1 + c * beta_star + b * klish);
                qmcorr = qm/phi;
                loopErrorPercentage = (qmcorr - loop_private_qm) / loop_private_qm;
            }

            return new double[,] { { qmcorr, klish, a }, { phi, Fr, b }, { beta_star, loopErrorPercentage, c } };
        }

        /// <summary>
        /// For a given total mass flow, the liquid share is qmtot minus the current gas estimate,
        /// so beta_star and phi move with qmcorr on every pass. The stopping rule and the 3x3
        /// result match the other two methods.
        /// </summary>
        public static double[,] WG_corr_qmtot(double qm, double qmtot, double deltaP, double D, double pg, double pi, double u, double g, int beta)
        {
            int loopCount = 0;
            double loopErrorPercentage = 1;

            double a, b, c;

            double qmcorr = qm;

            if (beta == 0)
            {
                a = 1.224 + 0.141 * (pi / pg);
                b = -0.0334 - 0.00139 * (pi / pg);
                c = Math.Sqrt(0.0805 + 0.0109 * Math.Pow(pi / pg, 2));
            }
            else
            {
                a = -0.0013 + 0.3997 * Math.Sqrt(pi / pg);
                b = 0.042 - 0.0317 * Math.Sqrt(pi / pg);
                c = -0.7157 + 0.2819 * Math.Sqrt(pi / pg);
            }

            double Fr = 4 * qm / (pg * Math.PI * Math.Pow(D, 2));
            double klish = Fr / Math.Sqrt(g * D) * Math.Sqrt(pg / (pi - pg));

            // With qmtot = 1.2, qmcorr = 1 and pg/pi = 0.1, beta_star is 0.2 × 0.316 ≈ 0.063. If
            // qmtot equals the estimate, beta_star is 0 and phi is 1; if qmtot is below it,
            // beta_star turns negative.
            double beta_star = (qmtot - qmcorr) / qmcorr * Math.Sqrt(pg / pi);
            double phi = (1 + a * beta_star + b * klish) / (1 + c * beta_star + b * klish);

            while (Math.Abs(loopErrorPercentage) > Math.Pow(10, -9) && loopCount <  100)
            {
                loopCount = loopCount + 1;
                double loop_private_qm = qmcorr;

                Fr = 4 * loop_private_qm / (pg * Math.PI * Math.Pow(D, 2));
                klish = Fr / Math.Sqrt(g * D) * Math.Sqrt(pg / (pi - pg));
                beta_star = (qmtot - qmcorr) / qmcorr * Math.Sqrt(pg / pi);
                phi = (1 + a * beta_star + b * klish) / (1 + c * beta_star + b * klish);
                qmcorr = qm/phi;
                loopErrorPercentage = (qmcorr - loop_private_qm) / loop_private_qm;
            }

            // The layout is {qmcorr, klish, a}, {phi, Fr, b}, {beta_star, last relative change,
            // c}, as the intermediates and outputs index it.
            return new double[,] { { qmcorr, klish, a }, { phi, Fr, b }, { beta_star, loopErrorPercentage, c } };
        }
    }
}
