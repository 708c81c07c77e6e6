/*
 * Describes an optional lower and upper bound in a given unit and checks a unit value against
 * them. The value is read in the range's own units before comparing, and one flag decides whether
 * both bounds are inclusive.
 */
using Mitevik.UnitConverter;
using System;

namespace Mitevik.Pelrevo.Calculation
{
    public class Range
    {

        #region Fields
        private Enum units;
        private double? minValue;
        private double? maxValue;
        /// <summary>
        /// Applies to both bounds: true makes them inclusive and false exclusive; it defaults to
        /// true.
        /// </summary>
        private bool allowEqualTo;
        #endregion

        #region Constructors
        public Range(Enum units, double? minValue, double? maxValue)
        {
            this.units = units;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.allowEqualTo = true;
        }
        /// <summary>
        /// A range with a lower bound only.
        /// </summary>
        public Range(Enum units, double minValue)
            : this(units, minValue, null)
        {
        }
        public Range(Enum units, double? minValue, double? maxValue, bool allowEqualTo)
            : this(units, minValue, maxValue)
        {
            this.allowEqualTo = allowEqualTo;
        }
        #endregion

        public Enum Units
        {
            get { return this.units; }
        }
        public double? MinValue
        {
            get { return this.minValue; }
        }
        public double? MaxValue
        {
            get { return this.maxValue; }
        }

        /// <summary>
        /// A null bound is not checked. Example: with bounds 0 to 10, a value of 10 passes when
        /// allowEqualTo is true and fails when it is false. NaN fails every comparison, so it
        /// passes.
        /// </summary>
        public bool IsValid(UnitTypeBase value)
        {
            bool retVal = true;
            if (this.minValue != null)
            {
                if (this.allowEqualTo == true && value[this.Units] < this.MinValue)
                {
                    retVal = false;
                }
                else if (this.allowEqualTo == false && value[this.Units] <= this.MinValue)
                {
                    retVal = false;
                }
            }
            if (this.maxValue != null)
            {
                if (this.allowEqualTo == true && value[this.Units] > this.MaxValue)
                {
                    retVal = false;
                }
                else if (this.allowEqualTo == false && value[this.Units] >= this.MaxValue)
                {
                    retVal = false;
                }
            }
            return retVal;
        }
        #region ToString
        /// <summary>
        /// A missing bound prints as empty text after its label.
        /// </summary>
        public override string ToString()
        {
            return "Units:" + this.units + " MinValue:" + this.MinValue + " MaxValue:" + this.MaxValue + " AllowEqualTo:" + this.allowEqualTo;
        }
        #endregion
    }
}
