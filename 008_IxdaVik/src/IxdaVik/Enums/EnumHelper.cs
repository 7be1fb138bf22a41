/*
 * Gives enum types a two-way lookup table that subclasses supply through Conversions. The first
 * class maps to strings, and the second maps to any type Tother. Lookups in either direction scan
 * the table and return the first matching pair, or an overridable default on a miss. HiddenChoices
 * removes members from PossibleChoices without affecting the conversions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaVik.Enums
{
    public abstract class EnumHelper<T> where T : Enum
    {
        protected abstract Dictionary<T, string> Conversions { get; }
        protected virtual T[] HiddenChoices { get; } = new T[]{};
        protected virtual string DefaultStringValue { get; } = "";
        protected virtual T DefaultEnumValue { get; }

        /// <summary>
        /// For an enum T, the runtime array from Enum.GetValues is a T[], so the pattern matches.
        /// Except is set-based, so it also drops duplicate values. For example, members {A, B, C}
        /// with HiddenChoices {B} yield [A, C].
        /// </summary>
        public IEnumerable<T> PossibleChoices =>
            Enum.GetValues(typeof(T)) as T[] is { } values
                ? values.Except(HiddenChoices).ToArray()
                : Array.Empty<T>();

        public string ToString(T enumValue)
        {
            // The scan is linear over the dictionary entries. Members absent from Conversions fall
            // through to DefaultStringValue.
            foreach (var (e, s) in Conversions)
            {
                if (e.Equals(enumValue))
                {
                    return s;
                }
            }

            return DefaultStringValue;
        }

        public IEnumerable<string> ToString(IEnumerable<T> enumValues)
        {
            // ToArray forces every conversion to run now rather than when the caller enumerates.
            return enumValues.Select(e => ToString(e)).ToArray();
        }

        /// <summary>
        /// Matching uses ordinal string equality. If two entries share a string, the one enumerated
        /// first wins. Unmatched input returns DefaultEnumValue, which is the enum's zero value
        /// unless a subclass overrides it.
        /// </summary>
        public T ToEnum(string stringValue)
        {
            foreach (var (e, s) in Conversions)
            {
                if (s == stringValue)
                {
                    return e;
                }
            }

            return DefaultEnumValue;
        }

        public IEnumerable<T> ToEnum(IEnumerable<string> stringValues)
        {
            return stringValues.Select(s => ToEnum(s)).ToArray();
        }
    }

    public abstract class EnumHelper<Tenum, Tother> where Tenum : Enum
    {
        protected abstract Dictionary<Tenum, Tother> Conversions { get; }
        protected virtual Tenum[] HiddenChoices { get; } = new Tenum[]{};
        /// <summary>
        /// Unless overridden, this is default(Tother), which is null for reference types.
        /// </summary>
        protected virtual Tother DefaultOtherValue { get; }
        protected virtual Tenum DefaultEnumValue { get; }

        public IEnumerable<Tenum> PossibleChoices =>
            Enum.GetValues(typeof(Tenum)) as Tenum[] is { } values
                ? values.Except(HiddenChoices).ToArray()
                : Array.Empty<Tenum>();

        public Tother ToOther(Tenum enumValue)
        {
            foreach (var (e, s) in Conversions)
            {
                if (e.Equals(enumValue))
                {
                    return s;
                }
            }

            return DefaultOtherValue;
        }

        public IEnumerable<Tother> ToOther(IEnumerable<Tenum> enumValues)
        {
            return enumValues.Select(e => ToOther(e)).ToArray();
        }

        public Tenum ToEnum(Tother otherValue)
        {
            foreach (var (e, s) in Conversions)
            {
                // Equality uses the table value's Equals, so a Tother that overrides Equals
                // matches by value rather than by reference.
                if (s.Equals(otherValue))
                {
                    return e;
                }
            }

            return DefaultEnumValue;
        }

        public IEnumerable<Tenum> ToEnum(IEnumerable<Tother> otherValues)
        {
            return otherValues.Select(s => ToEnum(s)).ToArray();
        }
    }
}
