/*
 * Provides extension methods on any Enum that find the Gas member with the same name and read its
 * attributes, so they work for Gas, FlareGas and PollutantGas. Name and formula lookups fall back
 * to the enum name for names Gas lacks. The molecular weight lookup throws instead.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    public static class GasHelper
    {
        private static readonly UTMassPerMole massPerMole = new UTMassPerMole();

        /// <summary>
        /// Parses by name. On failure it uses onFailure, or throws NotSupportedException if none is
        /// given. On success, GetMember fetches the field so its attribute can be read, and the
        /// attribute may be null.
        /// </summary>
        private static TReturn Cast<TAttrib, TReturn>(this Enum gas,
                                                      Func<Gas, TAttrib, TReturn> onCasted,
                                                      Func<Enum, TReturn> onFailure = null)
            where TAttrib: Attribute
        {
            if (!Enum.TryParse(gas.ToString(), out Gas g))
            {
                return onFailure == null
                        ? throw new NotSupportedException(gas.ToString())
                        : onFailure(gas);
            }
            else
            {
                var attrib = typeof(Gas).GetMember(gas.ToString())
                                        .First()
                                        .GetCustomAttribute<TAttrib>();

                return onCasted(g, attrib);
            }
        }

        public static string GetName(this Enum gas) =>
            gas.Cast<NameAttribute, string>(
                (g, attrib) => attrib?.Name ?? g.ToString(),
                (g) => g.ToString()
            );

        public static string GetFormula(this Enum gas) =>
            gas.Cast<DescriptionAttribute, string>(
                (g, _) => g.GetDescription(),
                (g) => g.ToString()
            );

        /// <summary>
        /// No onFailure is given, so an unknown name throws, as does a missing attribute. Example:
        /// Methane with the default unit gives 16.04.
        /// </summary>
        public static double MolecularWeight(this Enum gas, MassPerMoleUnits unit = MassPerMoleUnits.gPerMole) =>
            gas.Cast<MolecularWeightAttribute, double>(
                (g, attrib) =>
                {
                    if (attrib == null)
                        throw new NotSupportedException($"Gas missing molecular weight: {g}");

                    return massPerMole.Convert(attrib.Value, MassPerMoleUnits.gPerMole, unit);
                });
    }
}
