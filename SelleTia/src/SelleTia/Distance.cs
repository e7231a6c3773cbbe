/*
 * Holds a length as a number with its units and converts between units through metres: MetresPer
 * gives each unit's size in metres, and Convert multiplies by the source size and divides by the
 * target size. Sums, differences, ratios and comparisons first convert the right operand into the
 * left operand's units, and results keep the left's units. The static DefaultUnits is shared by
 * every distance, and text or a double converts implicitly into a Distance.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SelleTia
{
    /// <summary>
    /// A length with its units. Units of None stand for DefaultUnits, so a default Distance is
    /// zero in the library's default units.
    /// </summary>
    [Serializable]
    public struct Distance
    {
        /// <summary>
        /// Group 1 takes a signed decimal number with optional exponent, such as "-1.5e3" or ".5";
        /// group 2 takes letters only, and spaces around either are allowed, so "20 in" gives "20"
        /// and "in".
        /// </summary>
        private static readonly Regex _Pattern = new Regex(@"^\s*([-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?)\s*([A-Za-z]*)\s*$");

        /// <summary>
        /// Units taken by distances created without units, and by those whose units are None.
        /// </summary>
        public static DistanceUnits DefaultUnits { get; set; } = DistanceUnits.Feet;

        public double Value { get; set; }

        /// <summary>
        /// None is resolved to DefaultUnits only when converting or printing, so changing
        /// DefaultUnits later changes what an existing None distance means.
        /// </summary>
        public DistanceUnits Units { get; set; }

        /// <summary>
        /// DefaultUnits is read here, so the distance keeps those units even if DefaultUnits
        /// changes afterwards.
        /// </summary>
        public Distance(double value) : this(value, DefaultUnits)
        {
        }

        public Distance(double value, DistanceUnits units)
        {
            Value = value;
            Units = units;
        }

        /// <summary>
        /// The same length in other units.
        /// </summary>
        public Distance Convert(DistanceUnits units)
        {
            return new Distance(ConvertTo(units), units);
        }

        /// <summary>
        /// The number of the given units in this length.
        /// </summary>
        public double ConvertTo(DistanceUnits units)
        {
            return Convert(Value, Units, units);
        }

        public static double Convert(double value, DistanceUnits from, DistanceUnits to)
        {
            // 6 ft to inches is 6 × 0.3048 / 0.0254 = 72.
            return value * MetresPer(from) / MetresPer(to);
        }

        public static bool IsImperial(DistanceUnits units)
        {
            // None is mapped to DefaultUnits before the check.
            units = units == DistanceUnits.None ? DefaultUnits : units;
            return units == DistanceUnits.Inch || units == DistanceUnits.Feet || units == DistanceUnits.Mile;
        }

        private static double MetresPer(DistanceUnits units)
        {
            switch (units == DistanceUnits.None ? DefaultUnits : units)
            {
                case DistanceUnits.Millimeter: return 0.001;
                case DistanceUnits.Centimeter: return 0.01;
                case DistanceUnits.Inch: return 0.0254;
                case DistanceUnits.Feet: return 0.3048;
                case DistanceUnits.Kilometer: return 1000;
                case DistanceUnits.Mile: return 1609.344;
                // Any unit not listed converts as one metre.
                default: return 1;
            }
        }

        /// <summary>
        /// The value and the units' short name, e.g. "20 in", in a form that converts back.
        /// </summary>
        public override string ToString()
        {
            DistanceUnits units = Units == DistanceUnits.None ? DefaultUnits : Units;
            // "0.###" keeps at most three decimals and drops trailing zeros, so 2.50 prints as
            // "2.5"; the invariant culture writes a dot, which the pattern reads back.
            return Value.ToString("0.###", CultureInfo.InvariantCulture) + " " + EnumDisplayNameAttribute.GetDisplayName(units);
        }

        /// <summary>
        /// Reads text such as "20 in", "6ft" or "1m"; a number alone is in DefaultUnits. Other
        /// text throws FormatException.
        /// </summary>
        public static implicit operator Distance(string text)
        {
            // Null text is matched as empty, which fails the pattern and throws.
            Match match = _Pattern.Match(text ?? string.Empty);
            if (!match.Success)
            {
                throw new FormatException("Not a distance: " + text);
            }
            double value = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            // No letters: the number is taken in DefaultUnits.
            if (match.Groups[2].Value.Length == 0)
            {
                return new Distance(value);
            }
            foreach (DistanceUnits units in Enum.GetValues(typeof(DistanceUnits)))
            {
                // The letters are lowercased and compared with each member's display name, or its
                // enum name when it has none, so "FT" and "ft" both match a display name "ft".
                if (units != DistanceUnits.None && EnumDisplayNameAttribute.GetDisplayName(units) == match.Groups[2].Value.ToLowerInvariant())
                {
                    return new Distance(value, units);
                }
            }
            throw new FormatException("Unknown distance units: " + text);
        }

        /// <summary>
        /// A bare double is taken in DefaultUnits.
        /// </summary>
        public static implicit operator Distance(double value)
        {
            return new Distance(value);
        }

        public static explicit operator double(Distance distance)
        {
            // No conversion: the number in the distance's own units.
            return distance.Value;
        }

        public static Distance operator +(Distance a, Distance b)
        {
            // 1 ft + 6 in converts 6 in to 0.5 ft and gives 1.5 ft.
            return new Distance(a.Value + b.ConvertTo(a.Units), a.Units);
        }

        public static Distance operator -(Distance a, Distance b)
        {
            return new Distance(a.Value - b.ConvertTo(a.Units), a.Units);
        }

        public static Distance operator *(Distance a, double factor)
        {
            return new Distance(a.Value * factor, a.Units);
        }

        public static Distance operator *(double factor, Distance a)
        {
            return a * factor;
        }

        public static Distance operator /(Distance a, double divisor)
        {
            return new Distance(a.Value / divisor, a.Units);
        }

        public static double operator /(Distance a, Distance b)
        {
            // A unitless ratio: 1 ft / 6 in gives 2.
            return a.Value / b.ConvertTo(a.Units);
        }

        public static bool operator <(Distance a, Distance b)
        {
            // Compares exact doubles after conversion, so rounding in the conversion can decide a
            // tie.
            return a.Value < b.ConvertTo(a.Units);
        }

        public static bool operator >(Distance a, Distance b)
        {
            return a.Value > b.ConvertTo(a.Units);
        }

        public static bool operator <=(Distance a, Distance b)
        {
            return a.Value <= b.ConvertTo(a.Units);
        }

        public static bool operator >=(Distance a, Distance b)
        {
            return a.Value >= b.ConvertTo(a.Units);
        }
    }
}
