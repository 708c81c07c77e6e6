/*
 * Adds a scalar coverage factor input, KFactor, with a default of 2 to the base module.
 * Activations and the calculation are left to BaseModule.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library
{
    public  class UN998 : BaseModule
    {
        public const string CalcTitle = "Gas Cone Meter 998";
        public const string UncertaintyCalcRef = "UN-998";
        private Input kfactor;
        

        public UN998()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // The field keeps the added input, which is registered before base.InitInputs runs.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            base.InitInputs();
        }

        protected override void InitOutputs()
        {
           
        }
        protected override void InitActivations()
        {
           base.InitActivations();
        }

        /// <summary>
        /// The new keyword hides the base CalculateModule, and this method only calls it.
        /// </summary>
        private new void CalculateModule()
        {
            base.CalculateModule();
            
        }
    }
}
