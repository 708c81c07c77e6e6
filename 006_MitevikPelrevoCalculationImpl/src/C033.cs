using System;
using Mitevik.Pelrevo.Calculation;
using ICalculation = Mitevik.Pelrevo.ICalculation.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl {
    /// <summary>
    /// Calculates density of Moist Air using the CIPM:2007 Equation.
    /// </summary>
    public class C033 : Calculation {

        #region Option Constants

        private const string OptionCO2Correction = "CO2";

        private const string OptionRelativeHumidityName = "Relative Humidity";
        private const string OptionRelativeHumidityId = "RelativeHumidity";

        private const string OptionDewPointTemperatureName = "Dew-point Temperature";
        private const string OptionDewPointTemperatureId = "DewPoint";

        private const string OptionVapourMolFractionName = "Vapour Mol Fraction";
        private const string OptionVapourMolFractionId = "User";

        private const string OptionGroupCalculateFromName = "Calculate From";
        private const string OptionGroupCalculateFromId = "Method";

        private const string OptionGroupCorrections = "Corrections";

        #endregion

        #region Input Constants

        private const string InputTemperatureName = "Temperature";
        private const string InputTemperatureId = "T";

        private const string InputPressureName = "Pressure";
        private const string InputPressureId = "P";

        private const string InputCarbonDioxideName = "Carbon Dioxide";
        private const string InputCarbonDioxideId = "xCO2";

        private const string InputRelativeHumidityName = "Relative Humidity";
        private const string InputRelativeHumidityId = "RH";

        private const string InputDewPointTemperatureName = "Dew-point Temperature";
        private const string InputDewPointTemperatureId = "TD";

        private const string InputVapourMolFraction = "Vapour Mol Fraction";

        #endregion

        #region Constant Constants

        private const string ConstantGas = "Gas Constant";
        private const string ConstantMolarMassOfDryAir = "Molar Mass of Dry Air (Ma)";
        private const string ConstantMolarMassOfWater = "Molar Mass of Water (Mv)";

        /// <summary>
        /// These values are published as constants so the static Calculate methods can be called
        /// with the same numbers outside an instance.
        /// </summary>
        public const double GasConstantValue = 8.314472;
        public const double MolarMassOfWaterValue = 0.018015;
        public const double MolarMassOfAirValue = 0.02896546;

        #endregion

        #region Constants With No User Input

        #region Compressibility Constants

        /// <summary>
        /// a0, a1 and a2 multiply 1, t and t², where t is in °C.
        /// </summary>
        private const double a0 = 1.58123 * 0.000001;
        private const double a1 = -29.331 * 0.000000001;
        private const double a2 = 1.1043 * 0.0000000001;

        private const double b0 = 0.0000057070;
        private const double b1 = -0.00000002051;

        private const double c0 = 0.00019898;
        private const double c1 = -0.000002376;

        private const double d = 0.0000000000183;
        private const double e0 = 0.00000000765;

        #endregion

        #region Pressure Of Saturation Constants

        /// <summary>
        /// The saturation-pressure coefficients expect T in kelvin and give a result in Pa.
        /// </summary>
        private const double A = 0.000012378847;
        private const double B = -0.019121316;
        private const double C = 33.937110470;
        private const double D = -6343.1645;

        #endregion

        #region Enhancement Factor Constants

        /// <summary>
        /// The enhancement-factor coefficients expect p in Pa and a temperature in °C, which is
        /// obtained as T - 273.15.
        /// </summary>
        private const double Alpha = 1.00062;
        private const double Beta = 0.0000000314;
        private const double Gamma = 0.00000056;

        #endregion

        #endregion

        #region Intermediate Constants

        private const string IntermediateCompressibility = "Compressibility";
        /// <summary>
        /// This string is used as a lookup key in both InitIntermediates and InitActivations.
        /// Changing its spelling in only one place breaks the lookup.
        /// </summary>
        private const string IntermediateEnchancementFactor = "Enchancement Factor";
        private const string IntermediateVapourPressureAtSaturation = "Pressure at Saturation";
        private const string IntermediateCorrectionForCarbonDioxide = "Carbon Dioxide Correction";

        #endregion

        #region Output Constants

        private const string OutputAirDensityName = "Air Density";
        private const string OutputAirDensityId = "Rhoa";

        #endregion

        #region PELREVO Constants

        public const string CalcTitle = "CIPM:2007 - Density of Moist Air";
        public const string CalcCRef = "C033";
        public const string CalcFRef = "F043";
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "10/05/2012";

        #endregion

        public C033() {
            this.Title = C033.CalcTitle;
            this.CRef = C033.CalcCRef;
            this.FRef = C033.CalcFRef;
            this.KRef = C033.CalcKRef;
            this.Revision = C033.CalcRevision;
            // Parsing with en-GB fixes day-before-month order for CalcLastModified, whatever the
            // machine culture is.
            this.LastModified = DateTime.Parse(C033.CalcLastModified, new System.Globalization.CultureInfo("en-GB"));
        }

        #region  Init Methods

        /// <summary>
        /// Adds and initialises all OptionGroups.
        /// </summary>
        protected override void InitOptionGroups() {
            // This is a radio group, so exactly one source of humidity is selected.
            // GetVapourMolFraction relies on that when it tests the options in turn.
            var optionGroup1 = AddOptionGroup(OptionGroupType.Radio, OptionGroupCalculateFromId, OptionGroupCalculateFromName, active: true);
            optionGroup1.AddOption(OptionRelativeHumidityId, true, isActive: true, displayName: OptionRelativeHumidityName);
            optionGroup1.AddOption(OptionDewPointTemperatureId, false, isActive: true, displayName: OptionDewPointTemperatureName);
            optionGroup1.AddOption(OptionVapourMolFractionId, false, isActive: true, displayName: OptionVapourMolFractionName);

            var optionGroup2 = AddOptionGroup(OptionGroupType.MultipleOption, OptionGroupCorrections, active: true);
            optionGroup2.AddOption(OptionCO2Correction, true);
        }

        /// <summary>
        /// Adds and initialises all Inputs.
        /// </summary>
        protected override void InitInputs() {
            AddInput(String.Empty, InputRelativeHumidityId, InputRelativeHumidityName, 10, false, new UTFactor(), FactorUnits.PerCent);
            AddInput(String.Empty, InputDewPointTemperatureId, InputDewPointTemperatureName, 20, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput(String.Empty, InputVapourMolFraction, InputVapourMolFraction, 0.2, false, new UTFactor(), FactorUnits.PerCent);
            AddInput(String.Empty, InputTemperatureId, InputTemperatureName, 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput(String.Empty, InputPressureId, InputPressureName, 110, true, new UTPressure(), PressureUnits.mbar);
            // The default of 400e-6 equals the 0.0004 reference used in
            // CalculateCarbonDioxideCorrection, so the default produces no correction.
            AddInput(String.Empty, InputCarbonDioxideId, InputCarbonDioxideName, 400 * (Math.Pow(10, -6)), false, new UTFactor(), FactorUnits.Decimal);
        }

        /// <summary>
        /// Adds and initialises all Constants.
        /// </summary>
        protected override void InitConstants() {
            AddConstant(C033.ConstantGas, () => GasConstantValue, true, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
            AddConstant(C033.ConstantMolarMassOfDryAir, () => MolarMassOfAirValue, true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            AddConstant(C033.ConstantMolarMassOfWater, () => MolarMassOfWaterValue, true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
        }

        /// <summary>
        /// Adds and initialises all Intermediates.
        /// </summary>
        protected override void InitIntermediates() {
            AddIntermediate(IntermediateVapourPressureAtSaturation, () => this.GetVapourPressureAtSaturation(), false, new UTPressure(), PressureUnits.Pa);
            AddIntermediate(IntermediateEnchancementFactor, () => this.GetEnhancementFactor(), false, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate(IntermediateCompressibility, () => this.GetCompressibility(), true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate(IntermediateCorrectionForCarbonDioxide, () => this.GetCarbonDioxideCorrection(), true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole); 
        }

        /// <summary>
        /// Adds and initialises all Outputs.
        /// </summary>
        protected override void InitOutputs() {
            AddOutput(String.Empty, OutputAirDensityId, OutputAirDensityName, () => GetDensityOfAir(), true, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Creates all activation relationships between larger Types.
        /// </summary>
        protected override void InitActivations() {
            // The CO2 input is active only while the correction option is checked. Its value is
            // read only on that branch.
            this.GetOptionGroup(OptionGroupCorrections).GetOption(OptionCO2Correction).Activates(this.GetInput(InputCarbonDioxideId));

            var optionGroup = this.GetOptionGroup(OptionGroupCalculateFromId);

            var optionRelativeHumidity = optionGroup.GetOption(OptionRelativeHumidityId);
            optionRelativeHumidity.Activates(this.GetInput(InputRelativeHumidityId));
            // The relative-humidity and dew-point options both need the saturation pressure and
            // the enhancement factor. The vapour-fraction option activates neither of them.
            optionRelativeHumidity.Activates(this.GetIntermediate(IntermediateVapourPressureAtSaturation));
            optionRelativeHumidity.Activates(this.GetIntermediate(IntermediateEnchancementFactor));

            var optionDewPoint = optionGroup.GetOption(OptionDewPointTemperatureId);
            optionDewPoint.Activates(this.GetInput(InputDewPointTemperatureId));
            optionDewPoint.Activates(this.GetIntermediate(IntermediateVapourPressureAtSaturation));
            optionDewPoint.Activates(this.GetIntermediate(IntermediateEnchancementFactor));

            var optionVaporMolFraction = optionGroup.GetOption(OptionVapourMolFractionId);
            optionVaporMolFraction.Activates(this.GetInput(InputVapourMolFraction));
        }

        #endregion
        
        #region Intermediate Gets Methods

        private double GetCarbonDioxideCorrection() {
            // When the CO2 option is off, the uncorrected dry-air molar mass is returned. The
            // density then still has a valid Ma to work with.
            if (GetOptionGroup(OptionGroupCorrections).GetOption(OptionCO2Correction).BoolValue) {
                double Ma = GetConstant(ConstantMolarMassOfDryAir).Value;
                double Xco2 = (double)GetInput(InputCarbonDioxideId).InputUnit;
                return CalculateCarbonDioxideCorrection(Ma, Xco2);
            }
            else {
                return GetConstant(ConstantMolarMassOfDryAir).Value;
            }
        }

        private double GetVapourPressureAtSaturation() {
            // When dew point is selected, the saturation pressure is taken at the dew-point
            // temperature. It has to stay in step with GetEnhancementFactor, which chooses its
            // temperature the same way.
            double T = (double)((GetOptionGroup(OptionGroupCalculateFromId).GetOption(OptionDewPointTemperatureId).BoolValue) ? GetInput(InputDewPointTemperatureId).InputUnit : GetInput(InputTemperatureId).InputUnit);
            return CalculateVapourPressureAtSaturation(T);
        }

        private double GetEnhancementFactor() {
            double T;
            if (GetOptionGroup(OptionGroupCalculateFromId).GetOption(OptionDewPointTemperatureId).BoolValue) {
                T = (double)GetInput(InputDewPointTemperatureId).InputUnit;
            }
            else {
                T = (double)GetInput(InputTemperatureId).InputUnit;
            }
            double p = (double)GetInput(InputPressureId).InputUnit;
            return CalculateEnhancementFactor(T, p);
        }

        private double GetCompressibility() {
            double T = (double)GetInput(InputTemperatureId).InputUnit;
            // The °C value is derived from the same kelvin input, so t and T always describe one
            // temperature.
            double t = T - 273.15;
            double p = (double)GetInput(InputPressureId).InputUnit;
            // The vapour mole fraction is computed afresh here and again in GetDensityOfAir. Both
            // calls read the same inputs, so Z and the density use the same xv.
            double Xv = GetVapourMolFraction();
            return CalculateCompressibility(T, t, p, Xv);
        }

        private double GetVapourMolFraction() {
            double xv;
            // With the direct mole-fraction option, the saturation pressure and enhancement factor
            // are never read. That is why this option activates only its own input.
            if (GetOptionGroup(OptionGroupCalculateFromId).GetOption(OptionVapourMolFractionId).BoolValue) {
                xv = (double)GetInput(InputVapourMolFraction).InputUnit;
            }
            else {
                // In the dew-point case h is 1 because air at its dew point is saturated. In that
                // case the saturation pressure and the enhancement factor are evaluated at the
                // dew-point temperature, not the air temperature.
                double h = (GetOptionGroup(OptionGroupCalculateFromId).GetOption(OptionRelativeHumidityId).BoolValue) ? (double)GetInput(InputRelativeHumidityId).InputUnit : 1;
                double f = GetIntermediate(IntermediateEnchancementFactor).Value;
                double p = (double)GetInput(InputPressureId).InputUnit;
                double Psv = GetIntermediate(IntermediateVapourPressureAtSaturation).Value;
                xv = CalculateVapourMolFraction(h, f, p, Psv);
            }
            return xv;
        }

        #endregion

        #region Output Gets Methods

        private double GetDensityOfAir() {
            double Ma = GetIntermediate(IntermediateCorrectionForCarbonDioxide).Value;
            double Z = GetIntermediate(IntermediateCompressibility).Value;
            double R = GetConstant(ConstantGas).Value;
            double Mv = GetConstant(ConstantMolarMassOfWater).Value;

            double p = (double)GetInput(InputPressureId).InputUnit;
            double T = (double)GetInput(InputTemperatureId).InputUnit;
            double Xv = GetVapourMolFraction();
            return CalculateDensityOfAir(Ma, Z, R, Mv, p, T, Xv);
        }

        #endregion

        #region Calculation Methods

        /// <summary>
        /// Calculates CO2 Correction From Carbon Dioxide Mole Fraction in SI (kg/mol).
        /// </summary>
        /// <param name="Ma">ISO 6142-1: Molar Mass of dry air in SI (kg/mol).</param>
        /// <param name="Xco2">Mole Fraction of Carbon Dioxide in SI (dmnl).</param>
        /// <returns>Carbon Dioxide Mole Fraction Correction in SI (kg/mol).</returns>
        public static double CalculateCarbonDioxideCorrection(double Ma, double Xco2) {
            // The correction is measured from the reference mole fraction of 0.0004, so the
            // default input of 400e-6 leaves Ma unchanged. For example, xCO2 = 0.0005 adds 12.011
            // × 0.0001 × 1e-3 ≈ 1.2e-6 kg/mol.
            return Ma + (12.011 * (Xco2 - 0.0004) * Math.Pow(10, -3));
        }

        /// <summary>
        /// Calculates Saturation Vapour Pressure According to ITS-90 in SI (Pa).
        /// </summary>
        /// <param name="T">Thermodynamic Temperature in SI (K).</param>
        /// <returns>Saturation Vapour Pressure According to ITS-90 in SI (Pa).</returns>
        public static double CalculateVapourPressureAtSaturation(double T) {
            // T must be in kelvin because D / T assumes it. At 293.15 K this gives about 2339 Pa.
            // A T of zero would divide by zero.
            return Math.Exp((A * Math.Pow(T, 2)) + (B * T) + C + (D / T));
        }

        /// <summary>
        /// Calculates Enhancement Factor in SI (dmnl).
        /// </summary>
        /// <param name="T">Thermodynamic Temperature</param>
        /// <param name="p">Pressure</param>
        /// <returns>Enhancement Factor in SI (dmnl).</returns>
        public static double CalculateEnhancementFactor(double T, double p) {
            // p must be in Pa, because Beta is per pascal. At t = 20 °C and p = 101325 Pa this
            // gives 1.00062 + 0.00318 + 0.000224 ≈ 1.00402.
            return Alpha + (Beta * p) + (Gamma) * Math.Pow((T - 273.15), 2);
        }

        /// <summary>
        /// Calculates Vapour Mole Fraction in SI (dmnl).
        /// </summary>
        /// <param name="h">Relative Humidity in SI (dmnl).</param>
        /// <param name="f">Enhancement Factor in SI (dmnl).</param>
        /// <param name="p">Pressure in SI (Pa).</param>
        /// <param name="Psv">Saturation Vapour Pressure According to ITS-90 in SI (Pa).</param>
        /// <returns>Vapour Mole Fraction in SI (dmnl).</returns>
        public static double CalculateVapourMolFraction(double h, double f, double p, double Psv) {
            // Worked example: h = 0.5, f = 1.00402, Psv = 2339 Pa and p = 101325 Pa give xv ≈
            // 0.0116. A pressure of zero would divide by zero.
            return h * f * (Psv / p);
        }

        /// <summary>
        /// Calculates Compressibility of Moist Air According to the 2007 CIPM Formula in SI (dmnl).
        /// </summary>
        /// <param name="T">Thermodynamic Temperature in SI (K).</param>
        /// <param name="t">t = T - 273.15 in degrees Celsius.</param>
        /// <param name="p">Pressure in SI (Pa).</param>
        /// <param name="Xv">Vapour Mole Fraction in SI (dmnl).</param>
        /// <returns>The Compressibility of Moist Air According to the 2007 CIPM Formula in SI (dmnl).</returns>
        public static double CalculateCompressibility(double T, double t, double p, double Xv) {
            // In this expression the first bracket is scaled by p/T and subtracted from 1, while
            // the d and e0 term is scaled by (p/T)² and added. Every coefficient assumes p in Pa,
            // T in K and t in °C, so passing p in mbar or T in °C gives a wrong Z without raising
            // any error.
            return 1 - (p / T) * (a0 + (a1 * t) + (a2 * Math.Pow(t, 2)) + ((b0 + (b1 * t)) * Xv) + ((c0 + (c1 * t)) * Math.Pow(Xv, 2))) + (Math.Pow(p, 2) / Math.Pow(T, 2)) * (d + (e0 * Math.Pow(Xv, 2)));
        }

        /// <summary>
        /// Calculates the Density of Moist Air in SI (kg/m3).
        /// </summary>
        /// <param name="Ma">Intermediate: The Molar Mass of Dry Air corrected by the Carbon Dioxide Mole Fraction in SI (kg/mol).</param>
        /// <param name="Z">Intermediate: Compressibility of Moist Air According to the 2007 CIPM Formula in SI (dmnl).</param>
        /// <param name="R">Constant: Molar Gas Constant [J/(mol.K)] in SI (J/(mol.K))</param>
        /// <param name="Mv">Constant: Molar Mass of Water in SI (kg/mol).</param>
        /// <param name="p">User Input: Pressure in SI (Pa).</param>
        /// <param name="T">User Input: Temperature in SI (K).</param>
        /// <param name="Xv">User Input / Intermediate: Vapour Mole Fraction in SI (dmnl).</param>
        /// <returns>Air Density Reference According to F043: Moist Air (4.3) in SI (kg/m3).</returns>
        public static double CalculateDensityOfAir(double Ma, double Z, double R, double Mv, double p, double T, double Xv) {
            // The factor (1 - xv(1 - Mv/Ma)) accounts for water being lighter than dry air. With
            // Mv/Ma ≈ 0.622 this is about 1 - 0.378·xv, so xv = 0.0116 lowers the density by about
            // 0.44 %.
            return ( 1 - (Xv * (1 - (Mv / Ma))) ) * ((p * Ma) / (R * T * Z));
        }

        #endregion
    }
}
