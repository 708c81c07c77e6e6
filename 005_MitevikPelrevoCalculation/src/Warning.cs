/*
 * Pairs an enum warning value with the parameter it concerns, and turns that pair into display
 * text. The constructor stores both arguments as given. WarningType and Parameter return them
 * unchanged, and ParameterName reads the name from the stored parameter. Description maps each
 * WarningType member to a fixed English phrase and falls back to the enum's ToString for anything
 * else.
 */
using System;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.Calculation
{
    public class Warning : IWarning
    {
        /// <summary>
        /// Typed as the base Enum, so any enum value is accepted; only WarningType values get the
        /// fixed phrases in Description.
        /// </summary>
        private Enum warningType;
        private IParameter parameter;

        /// <summary>
        /// Neither argument is checked: a null parameter is stored and fails only when
        /// ParameterName is later read.
        /// </summary>
        public Warning(Enum warningType, IParameter parameter)
        {
            this.warningType = warningType;
            this.parameter = parameter;
        }

        public Enum WarningType
        {
            get
            {
                return this.warningType;
            }
        }

        public IParameter Parameter
        {
            get
            {
                return this.parameter;
            }
        }

        public string ParameterName
        {
            get
            {
                // Throws NullReferenceException if the warning was built with a null parameter.
                return this.Parameter.Name;
            }
        }

        /// <summary>
        /// Virtual, so a derived warning can return its own text in place of these phrases.
        /// </summary>
        public virtual string Description
        {
            get
            {
                // The type test keeps the cast below from throwing when the stored value belongs
                // to another enum type; such values skip straight to the final ToString.
                if (this.WarningType is WarningType)
                {
                    switch ((WarningType)this.WarningType)
                    {
                        // The cases use the global-qualified enum name because, inside this class,
                        // WarningType also names the property.
                        case global::Mitevik.Pelrevo.Calculation.WarningType.OutofRange:                 return "Out of range";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.DivideByZero:               return "Divide by zero";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.SquareRootOfNegativeNumber: return "Square root of negative number";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.CalculationFailedToConverge: return "Calculation failed to converge";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.CalculationFailedCheckYourInputs: return "Calculation failed - check your inputs";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.ComponentFugacityExceeded: return "Component fugacity exceeded";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.WhollyGaseous: return "Wholly gaseous";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.OutwithLiquidAndVapourPhaseComponentFugacitiesLimit: return "Outwith liquid and vapour phase component fugacities limit";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.OutwithTemperatureLimit: return "Outwith temperature limit";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.OutwithPressureLimit: return "Outwith pressure limit";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.ShouldNotBeLessThanMassFlowrate: return "Should not be less than the mass flowrate";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.NoIterativeSolution: return "No iterative solution";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.NoValidSolution: return "No valid solution";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.NoSolutionWithDensities: return "No solution with densities";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.NoValidLiquidSolution: return "No valid liquid solution";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.MaximumNumberOfNRIterationsExceeded: return "Maximum number of Newton-Raphson iterations exceeded";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.TemperatureTooLow: return "Temperature too low";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.PressureTooLow: return "Pressure too low";
                        case global::Mitevik.Pelrevo.Calculation.WarningType.ValueMayBeTooHigh: return "Value may be too high";
                        // Reached by a WarningType value with no named member: for example,
                        // (WarningType)42 renders as "42".
                        default:  return this.WarningType.ToString();
                    }
                }

                // Values of other enum types land here. A null warning type also lands here,
                // because the type test is false for null, and it then throws
                // NullReferenceException.
                return this.WarningType.ToString();
            }
        }
    }

}
