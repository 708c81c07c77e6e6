/*
 * Converts the integer unit codes held by a legacy parameter object to and from members of unit
 * enums in the Mitevik.UnitConverter assembly, which is loaded once into a shared static field.
 * FromVB reads Units and ValueType, turns ValueType into a ConversionType, builds the category's
 * enum type name from its description, and uses RemapFromVB to turn Units into a position among
 * that enum's values. ToVB reverses this: it finds the member's position, converts it with
 * RemapToVB and writes the result to Units. For every code a RemapFromVB table lists, the matching
 * RemapToVB table gives it back, so the two sides must be edited together.
 */
using Mitevik.UnitConverter;
using System;
using System.Reflection;

namespace Mitevik.Pelrevo.VBProxy
{
    /// <summary>
    /// Translates between a legacy parameter's integer unit code and the unit enums of
    /// Mitevik.UnitConverter. The parameter is reached only by reflection, so it must expose int
    /// properties named "Units" and "ValueType".
    /// </summary>
    public static class UnitConverterHelper
    {
        /// <summary>
        /// The assembly is loaded when the class is first used; if Assembly.Load throws, later
        /// calls into this class fail with a TypeInitializationException.
        /// </summary>
        private static Assembly assembly = Assembly.Load("Mitevik.UnitConverter");

        /// <summary>
        /// Returns the first element of the category enum's GetEnumValues array, which the runtime
        /// orders by the members' unsigned values.
        /// </summary>
        public static Enum GetSiUnit(object param)
        {
            object[] args = new object[0];

            // InvokeMember with GetProperty returns the getter's result as an object, and the
            // unboxing cast throws InvalidCastException unless the property really is an int; a
            // missing property makes InvokeMember throw.
            int units = (int)param.GetType().InvokeMember("Units", BindingFlags.GetProperty, null, param, args);
            int valueType = (int)param.GetType().InvokeMember("ValueType", BindingFlags.GetProperty, null, param, args);

            // ValueType codes above 41 are shifted down by one: 42 becomes 41 and 43 becomes 42,
            // so 41 and 42 both reach ConversionType value 41, while codes up to 41 are used as
            // they are.
            if (valueType > 41)
            {
                valueType = valueType - 1;
            }

            // The cast does no range check, so an int with no named member still becomes a
            // ConversionType.
            var convType = (ConversionType)valueType;
            // The description's first two characters are dropped, and the rest names the unit
            // enum. A description of "xxPressure" gives the type
            // "Mitevik.UnitConverter.PressureUnits". If no type has that name, catType is null and
            // the next line throws.
            var cat = EnumHelper.GetDescription(convType);
            var catType = assembly.GetType("Mitevik.UnitConverter." + cat.Substring(2) + "Units");
            // GetValue(0) throws IndexOutOfRangeException if the enum has no members; the cast to
            // Enum holds because GetEnumValues returns boxed members of catType.
            var result = (Enum)catType.GetEnumValues().GetValue(0);

            return result;
        }

        /// <summary>
        /// Picks a member of the category enum by its position in the values array, not by its
        /// value. Example: a ValueType that maps to ConversionType.Mass with Units 8 gives
        /// RemapFromVBMass(8) = 2, so the third element is returned.
        /// </summary>
        public static Enum FromVB(object param)
        {
            object[] args = new object[0];

            int units = (int)param.GetType().InvokeMember("Units", BindingFlags.GetProperty, null, param, args);
            int valueType = (int)param.GetType().InvokeMember("ValueType", BindingFlags.GetProperty, null, param, args);

            if (valueType > 41)
            {
                valueType = valueType - 1;
            }

            // The remap takes the already shifted valueType, so the table is chosen by the same
            // ConversionType used for the type lookup below.
            var unit = RemapFromVB(valueType, units);

            var convType = (ConversionType)valueType;
            var cat = EnumHelper.GetDescription(convType);
            var catType = assembly.GetType("Mitevik.UnitConverter." + cat.Substring(2) + "Units");
            // unit is an index, so a negative value or one at or beyond the member count throws
            // IndexOutOfRangeException, for example when Units passes through a remap unchanged
            // and exceeds the enum's size.
            var result = (Enum)catType.GetEnumValues().GetValue(unit);

            return result;
        }

        /// <summary>
        /// Writes to param the legacy code for enumVal; the enum's type must belong to the loaded
        /// assembly, since it is looked up there again by full name.
        /// </summary>
        public static void ToVB(Enum enumVal, object param)
        {
            var enumType = enumVal.GetType().Name;
            // Its int value selects the remap table in RemapToVB.
            var convType = Mitevik.UnitConverter.ConversionHelper.GetConversionType(enumVal);
            // Assembly.GetType returns null when the name is not found in Mitevik.UnitConverter,
            // and the next line then throws NullReferenceException.
            var catType = assembly.GetType(enumVal.GetType().FullName);
            var tmp = catType.GetEnumValues();
            // BinarySearch relies on the ascending order of GetEnumValues and returns the member's
            // position, the same kind of index FromVB passes to GetValue; when no match is found
            // it returns a negative number, which RemapToVB then receives.
            var index = Array.BinarySearch(tmp, enumVal);

            var unit = RemapToVB((int)convType, index);

            // The int is boxed into the argument array, and SetProperty calls the Units setter
            // with it.
            object[] args = { unit };
            param.GetType().InvokeMember("Units", BindingFlags.SetProperty, null, param, args);
        }

        /// <summary>
        /// Chooses a table from the ConversionType of unitType; Volume, StdVolume and NormVolume
        /// share one table, as do the three pulses types and the three density types. Any other
        /// category returns units unchanged, so there the legacy code is used directly as the enum
        /// position.
        /// </summary>
        public static int RemapFromVB(int unitType, int units)
        {
            var temp = units;
            switch ((ConversionType)unitType)
            {
                case (ConversionType.Pressure):
                    temp = RemapFromVBPressure(units);
                    break;
                case (ConversionType.Energy):
                    temp = RemapFromVBEnergy(units);
                    break;
                case (ConversionType.Mass):
                    temp = RemapFromVBMass(units);
                    break;
                case (ConversionType.MassPerTime):
                    temp = RemapFromVBMassPerTime(units);
                    break;
                case (ConversionType.MolePerVolume):
                    temp = RemapFromVBMolePerVolume(units);
                    break;
                case (ConversionType.Volume):
                case (ConversionType.StdVolume):
                case (ConversionType.NormVolume):
                    temp = RemapFromVBVolume(units);
                    break;
                case (ConversionType.PerLength):
                    temp = RemapFromVBPerLength(units);
                    break;
                case (ConversionType.PerPressure):
                    temp = RemapFromVBPerPressure(units);
                    break;
                case (ConversionType.PulsesPerVolume):
                case (ConversionType.PulsesPerNormVolume):
                case (ConversionType.PulsesPerStdVolume):
                    temp = RemapFromVBPulsesPerVolume(units);
                    break;
                case (ConversionType.Density):
                case (ConversionType.NormDensity):
                case (ConversionType.StdDensity):
                    temp = RemapFromVBDensity(units);
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Two runs shift by a constant: 1–7 add one (3 becomes 4) and 10–17 add five (12 becomes
        /// 17). The rest are mapped one by one, for example 8 to 10 and 33 to 1; 0, 26, 27,
        /// negatives and codes above 33 pass through unchanged.
        /// </summary>
        private static int RemapFromVBPressure(int units)
        {
            var temp = units;

            if (units >= 1 && units <= 7)
                temp = units + 1;
            else if (units >= 10 && units <= 17)
                temp = units + 5;
            else
            {
                switch (units)
                {
                    case 8:
                        temp = 10;
                        break;
                    case 9:
                        temp = 12;
                        break;
                    case 18:
                        temp = 28;
                        break;
                    case 19:
                        temp = 25;
                        break;
                    case 20:
                        temp = 31;
                        break;
                    case 21:
                        temp = 23;
                        break;
                    case 22:
                        temp = 33;
                        break;
                    case 23:
                        temp = 34;
                        break;
                    case 24:
                        temp = 30;
                        break;
                    case 25:
                        temp = 32;
                        break;
                    case 28:
                        temp = 29;
                        break;
                    case 29:
                        temp = 11;
                        break;
                    case 30:
                        temp = 9;
                        break;
                    case 31:
                        temp = 14;
                        break;
                    case 32:
                        temp = 24;
                        break;
                    case 33:
                        temp = 1;
                        break;
                }
            }

            return temp;
        }

        /// <summary>
        /// Swaps ten codes, for example 2 to 6 and 14 to 4; 0, 1, 7, 9, 10 and codes above 14 are
        /// unchanged. Over 0–14 the results are a reordering of 0–14, so no two codes share an
        /// index.
        /// </summary>
        private static int RemapFromVBEnergy(int units)
        {
            int temp = units;

            switch (units)
            {
                case 2:
                    temp = 6;
                    break;
                case 3:
                    temp = 8;
                    break;
                case 4:
                    temp = 3;
                    break;
                case 5:
                    temp = 11;
                    break;
                case 6:
                    temp = 5;
                    break;
                case 8:
                    temp = 2;
                    break;
                case 11:
                    temp = 12;
                    break;
                case 12:
                    temp = 13;
                    break;
                case 13:
                    temp = 14;
                    break;
                case 14:
                    temp = 4;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Rotates 2–8: 8 moves to 2 and 2–7 each move up one (5 becomes 6); 0, 1 and other codes
        /// are unchanged.
        /// </summary>
        private static int RemapFromVBMass(int units)
        {
            int temp = units;

            if (units == 8)
                temp = 2;
            else if (units >= 2 && units <= 7)
                temp = units + 1;

            return temp;
        }

        /// <summary>
        /// Rotates 1–4: 1, 2 and 3 become 2, 3 and 4, and 4 becomes 1; other codes are unchanged.
        /// </summary>
        private static int RemapFromVBPulsesPerVolume(int units)
        {
            int temp = units;

            switch (units)
            {
                case 1:
                    temp = 2;
                    break;
                case 2:
                    temp = 3;
                    break;
                case 3:
                    temp = 4;
                    break;
                case 4:
                    temp = 1;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// 1–3 become 3–5 and 4–5 become 1–2, reordering codes 1–5; other codes pass through.
        /// </summary>
        private static int RemapFromVBPerPressure(int units)
        {
            int temp = units;

            switch (units)
            {
                case 1:
                    temp = 3;
                    break;
                case 2:
                    temp = 4;
                    break;
                case 3:
                    temp = 5;
                    break;
                case 4:
                    temp = 1;
                    break;
                case 5:
                    temp = 2;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Swaps within 3–6: 3 to 5, 4 to 6, 5 to 4 and 6 to 3; 0–2 and other codes are unchanged.
        /// </summary>
        private static int RemapFromVBPerLength(int units)
        {
            int temp = units;

            switch (units)
            {
                case 3:
                    temp = 5;
                    break;
                case 4:
                    temp = 6;
                    break;
                case 5:
                    temp = 4;
                    break;
                case 6:
                    temp = 3;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Returns from each case directly instead of using a temp variable. Codes 2–5 become 4–7,
        /// 6–7 become 11–12, 8 becomes 3, 9–11 become 8–10 and 12 becomes 13; 13 falls to default,
        /// so both 12 and 13 yield index 13.
        /// </summary>
        private static int RemapFromVBVolume(int units)
        {
            switch (units)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 4;
                case 3:
                    return 5;
                case 4:
                    return 6;
                case 5:
                    return 7;
                case 6:
                    return 11;
                case 7:
                    return 12;
                case 8:
                    return 3;
                case 9:
                    return 8;
                case 10:
                    return 9;
                case 11:
                    return 10;
                case 12:
                    return 13;
                default:
                    return units;
            }
        }

        /// <summary>
        /// Rotates 2–9: 2–8 each move up one (4 becomes 5) and 9 becomes 2; 0, 1 and codes above 9
        /// are unchanged.
        /// </summary>
        private static int RemapFromVBMolePerVolume(int units)
        {
            int temp = units;

            switch (units)
            {
                case 2:
                    temp = 3;
                    break;
                case 3:
                    temp = 4;
                    break;
                case 4:
                    temp = 5;
                    break;
                case 5:
                    temp = 6;
                    break;
                case 6:
                    temp = 7;
                    break;
                case 7:
                    temp = 8;
                    break;
                case 8:
                    temp = 9;
                    break;
                case 9:
                    temp = 2;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Reorders 0–10, for example 1 becomes 5, 2 becomes 1 and 10 becomes 4; 0, 3, 6 and codes
        /// above 10 are unchanged.
        /// </summary>
        private static int RemapFromVBMassPerTime(int units)
        {
            int temp = units;

            switch (units)
            {
                case 1:
                    temp = 5;
                    break;
                case 2:
                    temp = 1;
                    break;
                case 4:
                    temp = 2;
                    break;
                case 5:
                    temp = 7;
                    break;
                case 7:
                    temp = 8;
                    break;
                case 8:
                    temp = 9;
                    break;
                case 9:
                    temp = 10;
                    break;
                case 10:
                    temp = 4;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Six specific legacy codes map to indices 0–5, 255 giving 0; any other value is returned
        /// as it is and FromVB then uses it as an index.
        /// </summary>
        private static int RemapFromVBDensity(int units)
        {
            int temp = units;

            switch (units)
            {
                case 255:
                    temp = 0;
                    break;
                case 1049855:
                    temp = 1;
                    break;
                case 5243135:
                    temp = 2;
                    break;
                case 2098175:
                    temp = 3;
                    break;
                case 2097919:
                    temp = 4;
                    break;
                case 6291711:
                    temp = 5;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Mirrors RemapFromVB with the same grouping of conversion types: it receives a position
        /// from ToVB and returns the legacy code, and categories without a table keep the position
        /// as the code.
        /// </summary>
        private static int RemapToVB(int unitType, int units)
        {
            var temp = units;

            switch ((ConversionType)unitType)
            {
                case (ConversionType.Pressure):
                    temp = RemapToVBPressure(units);
                    break;
                case (ConversionType.Energy):
                    temp = RemapToVBEnergy(units);
                    break;
                case (ConversionType.Mass):
                    temp = RemapToVBMass(units);
                    break;
                case (ConversionType.MassPerTime):
                    temp = RemapToVBMassPerTime(units);
                    break;
                case (ConversionType.MolePerVolume):
                    temp = RemapToVBMolePerVolume(units);
                    break;
                case (ConversionType.Volume):
                case (ConversionType.StdVolume):
                case (ConversionType.NormVolume):
                    temp = RemapToVBVolume(units);
                    break;
                case (ConversionType.PerLength):
                    temp = RemapToVBPerLength(units);
                    break;
                case (ConversionType.PerPressure):
                    temp = RemapToVBPerPressure(units);
                    break;
                case (ConversionType.PulsesPerVolume):
                case (ConversionType.PulsesPerNormVolume):
                case (ConversionType.PulsesPerStdVolume):
                    temp = RemapToVBPulsesPerVolume(units);
                    break;
                case (ConversionType.Density):
                case (ConversionType.NormDensity):
                case (ConversionType.StdDensity):
                    temp = RemapToVBDensity(units);
                    break;
            }

            return temp;
        }

        private static int RemapToVBPressure(int units)
        {
            var temp = units;

            // Undoes RemapFromVBPressure's ranges: 2–8 go down one and 15–22 go down five.
            if (units >= 2 && units <= 8)
                temp = units - 1;
            else if (units >= 15 && units <= 22)
                temp = units - 5;
            else
            {
                // The remaining indices are looked up one by one, reversing RemapFromVBPressure's
                // single-code cases, for example 10 back to 8 and 1 back to 33.
                switch (units)
                {
                    case 10:
                        temp = 8;
                        break;
                    case 12:
                        temp = 9;
                        break;
                    case 28:
                        temp = 18;
                        break;
                    case 25:
                        temp = 19;
                        break;
                    case 31:
                        temp = 20;
                        break;
                    case 23:
                        temp = 21;
                        break;
                    case 33:
                        temp = 22;
                        break;
                    case 34:
                        temp = 23;
                        break;
                    case 30:
                        temp = 24;
                        break;
                    case 32:
                        temp = 25;
                        break;
                    case 29:
                        temp = 28;
                        break;
                    case 11:
                        temp = 29;
                        break;
                    case 9:
                        temp = 30;
                        break;
                    case 14:
                        temp = 31;
                        break;
                    case 24:
                        temp = 32;
                        break;
                    case 1:
                        temp = 33;
                        break;
                    case 13:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 26:
                    case 27:
                        break;
                }
            }

            return temp;
        }

        /// <summary>
        /// Each pair from RemapFromVBEnergy is flipped, so 6 returns to 2 and 4 returns to 14.
        /// </summary>
        private static int RemapToVBEnergy(int units)
        {
            int temp = units;

            switch (units)
            {
                case 6:
                    temp = 2;
                    break;
                case 8:
                    temp = 3;
                    break;
                case 3:
                    temp = 4;
                    break;
                case 11:
                    temp = 5;
                    break;
                case 5:
                    temp = 6;
                    break;
                case 2:
                    temp = 8;
                    break;
                case 12:
                    temp = 11;
                    break;
                case 13:
                    temp = 12;
                    break;
                case 14:
                    temp = 13;
                    break;
                case 4:
                    temp = 14;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Undoes the Mass rotation: 2 goes back to 8 and 3–8 each move down one (6 becomes 5).
        /// </summary>
        private static int RemapToVBMass(int units)
        {
            int temp = units;

            if (units == 2)
                temp = 8;
            else if (units >= 3 && units <= 8)
                temp = units - 1;

            return temp;
        }

        /// <summary>
        /// Undoes the 1–4 rotation: 2, 3 and 4 become 1, 2 and 3, and 1 becomes 4.
        /// </summary>
        private static int RemapToVBPulsesPerVolume(int units)
        {
            int temp = units;

            switch (units)
            {
                case 2:
                    temp = 1;
                    break;
                case 3:
                    temp = 2;
                    break;
                case 4:
                    temp = 3;
                    break;
                case 1:
                    temp = 4;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// 3–5 become 1–3 and 1–2 become 4–5, reversing RemapFromVBPerPressure.
        /// </summary>
        private static int RemapToVBPerPressure(int units)
        {
            int temp = units;

            switch (units)
            {
                case 3:
                    temp = 1;
                    break;
                case 4:
                    temp = 2;
                    break;
                case 5:
                    temp = 3;
                    break;
                case 1:
                    temp = 4;
                    break;
                case 2:
                    temp = 5;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Reverses the PerLength swaps: 5 to 3, 6 to 4, 4 to 5 and 3 to 6.
        /// </summary>
        private static int RemapToVBPerLength(int units)
        {
            int temp = units;

            switch (units)
            {
                case 5:
                    temp = 3;
                    break;
                case 6:
                    temp = 4;
                    break;
                case 4:
                    temp = 5;
                    break;
                case 3:
                    temp = 6;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Reverses RemapFromVBVolume, for example 3 to 8 and 13 to 12. Index 2, which
        /// RemapFromVBVolume never produces, is given code 0, so it reads back as index 0.
        /// </summary>
        private static int RemapToVBVolume(int units)
        {
            switch (units)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 0;
                case 3:
                    return 8;
                case 4:
                    return 2;
                case 5:
                    return 3;
                case 6:
                    return 4;
                case 7:
                    return 5;
                case 8:
                    return 9;
                case 9:
                    return 10;
                case 10:
                    return 11;
                case 11:
                    return 6;
                case 12:
                    return 7;
                case 13:
                    return 12;
                default:
                    return units;
            }
        }

        /// <summary>
        /// Undoes the 2–9 rotation: 3–9 each move down one and 2 becomes 9.
        /// </summary>
        private static int RemapToVBMolePerVolume(int units)
        {
            int temp = units;

            switch (units)
            {
                case 3:
                    temp = 2;
                    break;
                case 4:
                    temp = 3;
                    break;
                case 5:
                    temp = 4;
                    break;
                case 6:
                    temp = 5;
                    break;
                case 7:
                    temp = 6;
                    break;
                case 8:
                    temp = 7;
                    break;
                case 9:
                    temp = 8;
                    break;
                case 2:
                    temp = 9;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Reverses RemapFromVBMassPerTime, for example 5 back to 1 and 4 back to 10; 0, 3, 6 and
        /// indices above 10 are unchanged.
        /// </summary>
        private static int RemapToVBMassPerTime(int units)
        {
            int temp = units;

            switch (units)
            {
                case 5:
                    temp = 1;
                    break;
                case 1:
                    temp = 2;
                    break;
                case 2:
                    temp = 4;
                    break;
                case 7:
                    temp = 5;
                    break;
                case 8:
                    temp = 7;
                    break;
                case 9:
                    temp = 8;
                    break;
                case 10:
                    temp = 9;
                    break;
                case 4:
                    temp = 10;
                    break;
            }

            return temp;
        }

        /// <summary>
        /// Turns indices 0–5 back into the six density codes RemapFromVBDensity accepts; other
        /// indices are returned unchanged as codes.
        /// </summary>
        private static int RemapToVBDensity(int units)
        {
            switch (units)
            {
                case 0:
                    return 255;
                case 1:
                    return 1049855;
                case 2:
                    return 5243135;
                case 3:
                    return 2098175;
                case 4:
                    return 2097919;
                case 5:
                    return 6291711;
                default:
                    return units;
            }
        }
    }
}
