/*
 * Holds a gas's molecular weight in g/mol. The constructor rejects zero, negatives and NaN, since
 * !(value > 0) is true for all three.
 */
using System;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    [AttributeUsage(AttributeTargets.Field)]
    internal class MolecularWeightAttribute: Attribute
    {
        public MolecularWeightAttribute(double value) 
        {
            if (!(value > 0))
                throw new ArgumentException("Must be greater than zero", nameof(value));

            Value = value;
        }

        public double Value { get; }
    }
}
