// Stand-in for the GERG-2008 equation of state (AGA 8:2017 part 2) that C318 runs. The GERG-2008
// engine needs the published pure-fluid and binary coefficient tables (thousands of numbers), which
// are not in the repository and which no package served here provides; an engine that size would
// outgrow all its callers. This plain stand-in lets C318 and the uncertainty blocks over it run:
// every property is NaN and CalculationErrorMessage says why. C318's other paths (C156: AGA 8
// 1985/1994) are not affected.
namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C318GERG
    {
        public double MolecularMass { get; private set; } = double.NaN;
        public double LineDensityMassSI { get; private set; } = double.NaN;
        public double LineCompressibilityMassSI { get; private set; } = double.NaN;
        public double UInternalenergy { get; private set; } = double.NaN;
        public double HEnthalpy { get; private set; } = double.NaN;
        public double SEntropy { get; private set; } = double.NaN;
        public double CvIsochoricheatcapacity { get; private set; } = double.NaN;
        public double CpIsobaricheatcapacity { get; private set; } = double.NaN;
        public double WSpeedofsound { get; private set; } = double.NaN;
        public double GGibbsenergy { get; private set; } = double.NaN;
        public double JTJouleThomsoncoefficient { get; private set; } = double.NaN;
        public double KappaIsentropicExponent { get; private set; } = double.NaN;
        public double AHelmholtzenergy { get; private set; } = double.NaN;
        public string CalculationErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// Temperature in K, pressure in Pa, mole fractions in slots 1 to 21, method 0 to 2.
        /// </summary>
        public void GergCalculation(double temperature, double pressure, double[] moleFractions, int method)
        {
            CalculationErrorMessage = "GERG-2008 is not available in this build";
        }
    }
}
