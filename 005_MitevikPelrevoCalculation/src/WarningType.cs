namespace Mitevik.Pelrevo.Calculation
{
    /// <summary>
    /// Indicates the type of warning.
    /// </summary>
    public enum WarningType
    {
        /// <summary>
        /// Out of range.
        /// </summary>
        OutofRange,

        /// <summary>
        /// Attempt to divide by zero.
        /// </summary>
        DivideByZero,

        /// <summary>
        /// Attempt to calculate the square root of a negative number.
        /// </summary>
        SquareRootOfNegativeNumber,

        /// <summary>
        /// The calculation failed to converge on a solution.
        /// </summary>
        CalculationFailedToConverge,

        /// <summary>
        /// The calculation failed - check your input values.
        /// </summary>
        CalculationFailedCheckYourInputs,

        /// <summary>
        ///  A component fugacity has been exceeded.
        /// </summary>
        ComponentFugacityExceeded,

        /// <summary>
        /// The stream is wholly gaseous.
        /// </summary>
        WhollyGaseous,

        /// <summary>
        /// Warning that the material is outwith the liquid and vapour phase component fugacities limit.
        /// </summary>
        OutwithLiquidAndVapourPhaseComponentFugacitiesLimit,

        /// <summary>
        /// Temperature is outwith limits
        /// </summary>
        OutwithTemperatureLimit,

        /// <summary>
        /// Pressure is outwith limits
        /// </summary>
        OutwithPressureLimit,

        /// <summary>
        /// Value should not be less than the mass flowrate
        /// </summary>
        ShouldNotBeLessThanMassFlowrate,

        NoIterativeSolution,
        NoValidSolution,
        NoSolutionWithDensities,
        NoValidLiquidSolution,
        MaximumNumberOfNRIterationsExceeded,
        TemperatureTooLow,
        PressureTooLow,
        ValueMayBeTooHigh
    }
}
