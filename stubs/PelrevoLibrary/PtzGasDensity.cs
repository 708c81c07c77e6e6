// Stand-in for the legacy COM calculation C006 "PTZ - Gas Density Calculation" of the library
// "PELREVO.Library": the ICalc_*, ICalcInfo_*, ICalcConstants_* and ICalcErrors_* members that
// Mitevik.Pelrevo.VBProxy.Calculation reaches by late binding. ICalc_Calculate computes the gas
// density from the real-gas law rho = P.M / (Z.R.T).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PelrevoLibrary
{
    /// <summary>
    /// The errors of the last calculation. A class may name its indexer once only, so the
    /// ICalcErrors_Item indexer lives here and ICalcInfo_CalcNumber in the calculation.
    /// </summary>
    public class CalcErrors
    {
        protected readonly List<CalcError> errors = new List<CalcError>();

        public int ICalcErrors_Count
        {
            get { return errors.Count; }
        }

        [IndexerName("ICalcErrors_Item")]
        public CalcError this[int index]
        {
            get { return errors[index - 1]; }
        }
    }

    public class PtzGasDensity : CalcErrors
    {
        /// <summary>
        /// The molar gas constant, J/(mol.K) (CODATA 2018).
        /// </summary>
        const double R = 8.31446261815324;

        readonly OptionItem baseDensity = new OptionItem("BaseDensity", "Calculate base density", false);
        readonly OptionGroupItem options;
        readonly Parameter pressure = new Parameter("P", "Pressure", "Line", "Line conditions", LegacyUnits.Pressure, 12, 1.01325);
        readonly Parameter temperature = new Parameter("T", "Temperature", "Line", "Line conditions", LegacyUnits.Temperature, 1, 15.0);
        readonly Parameter compressibility = new Parameter("Z", "Compressibility", "Line", "Line conditions", LegacyUnits.Scalar, 0, 1.0);
        readonly Parameter molarMass = new Parameter("M", "Molar mass", "Line", "Line conditions", LegacyUnits.MassPerMole, 1, 16.0425);
        readonly Parameter basePressure = new Parameter("Pb", "Base pressure", "Base", "Base conditions", LegacyUnits.Pressure, 12, 1.01325);
        readonly Parameter baseTemperature = new Parameter("Tb", "Base temperature", "Base", "Base conditions", LegacyUnits.Temperature, 1, 15.0);
        readonly Parameter baseCompressibility = new Parameter("Zb", "Base compressibility", "Base", "Base conditions", LegacyUnits.Scalar, 0, 1.0);
        readonly Parameter absoluteTemperature = new Parameter("TK", "Absolute temperature", "Intermediate", "Intermediate results", LegacyUnits.Temperature, 0, 0.0);
        readonly Parameter density = new Parameter("Rho", "Density", "Results", "Results", LegacyUnits.Density, 255, 0.0);
        readonly Parameter densityAtBase = new Parameter("RhoB", "Base density", "Results", "Results", LegacyUnits.Density, 255, 0.0);
        readonly Parameter gasConstant = new Parameter("R", "Molar gas constant", "Constants", "Constants", LegacyUnits.EnergyPerMoleTemperature, 0, R);

        public PtzGasDensity()
        {
            options = new OptionGroupItem("Options", "Options", 0, baseDensity);
        }

        bool WithBase
        {
            get { return (bool)baseDensity.Value; }
        }

        public string ICalcInfo_Title
        {
            get { return "PTZ - Gas Density Calculation"; }
        }

        public string ICalcInfo_CalcID
        {
            get { return "C006"; }
        }

        public int ICalcInfo_Revision
        {
            get { return 1; }
        }

        public DateTime ICalcInfo_LastModified
        {
            get { return new DateTime(2000, 1, 1); }
        }

        /// <summary>
        /// The calculation's number in a system: 0 none, 1 FloCalc, 2 KIMS (where it has none).
        /// </summary>
        [IndexerName("ICalcInfo_CalcNumber")]
        public int this[object systemType]
        {
            get { return Convert.ToInt32(systemType) == 2 ? 0 : 6; }
        }

        public ItemCollection ICalc_Options
        {
            get { return new ItemCollection(new object[] { options }); }
        }

        /// <summary>
        /// The base conditions are inputs only while the base density option is set.
        /// </summary>
        public ItemCollection ICalc_Inputs
        {
            get
            {
                var inputs = new List<object> { pressure, temperature, compressibility, molarMass };
                if (WithBase)
                    inputs.AddRange(new object[] { basePressure, baseTemperature, baseCompressibility });
                return new ItemCollection(inputs);
            }
        }

        public ItemCollection ICalc_Intermediates
        {
            get { return new ItemCollection(new object[] { absoluteTemperature }); }
        }

        public ItemCollection ICalc_Outputs
        {
            get { return new ItemCollection(WithBase ? new object[] { density, densityAtBase } : new object[] { density }); }
        }

        public ItemCollection ICalcConstants_Constants
        {
            get { return new ItemCollection(new object[] { gasConstant }); }
        }

        /// <summary>
        /// Computes the outputs from the inputs in SI units. Inputs outside the law's range give
        /// errors, zero outputs and false.
        /// </summary>
        public bool ICalc_Calculate()
        {
            errors.Clear();
            absoluteTemperature.SIValue = temperature.SIValue;
            density.SIValue = Density(pressure, temperature, compressibility);
            if (WithBase)
                densityAtBase.SIValue = Density(basePressure, baseTemperature, baseCompressibility);
            if (molarMass.SIValue <= 0)
                errors.Add(new CalcError("Molar mass must be greater than zero"));
            if (errors.Count == 0)
                return true;

            density.SIValue = 0;
            densityAtBase.SIValue = 0;
            return false;
        }

        double Density(Parameter p, Parameter t, Parameter z)
        {
            if (p.SIValue <= 0)
                errors.Add(new CalcError(p.DisplayName + " must be greater than zero"));
            if (t.SIValue <= 0)
                errors.Add(new CalcError(t.DisplayName + " must be above absolute zero"));
            if (z.SIValue <= 0)
                errors.Add(new CalcError(z.DisplayName + " must be greater than zero"));
            if (errors.Count > 0)
                return 0;
            return p.SIValue * molarMass.SIValue / (z.SIValue * R * t.SIValue);
        }
    }
}
