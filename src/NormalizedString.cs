/*
 * Pairs a string with a form that is upper-cased with the invariant culture and trimmed, and
 * compares, equates and orders only by that form. So "abc " and "ABC" are equal, while Original
 * keeps the text as given. Instances come only from New or ToNormalizedString: null input gives
 * null, and empty input gives the shared Empty instance. Equals also accepts a plain string and
 * normalizes it first, but string.Equals never returns true for a NormalizedString, so the
 * equality holds in one direction only.
 */
using System;

namespace MediaManager
{
	/// <summary>
	/// Imutable class holding normalized and original version of given string.
	/// Hash is computed from normalized string.
	/// Class is designed and optimized to be key in dictionaries.
	/// </summary>
	internal class NormalizedString : IComparable, IComparable<NormalizedString>, IEquatable<NormalizedString>
	{
		public static readonly NormalizedString Empty = new NormalizedString(string.Empty);

		public string Original { get; }
		public string Normalized { get; }
		/// <summary>
		/// This is the length of Original, which can differ from the length of Normalized when
		/// trimming removes whitespace.
		/// </summary>
		public int Length => Original.Length;

		private NormalizedString(string original)
		{
			Original = original;
			Normalized = Normalize(original);
		}

		int IComparable.CompareTo(object obj) => CompareTo(obj as NormalizedString);
		/// <summary>
		/// When other is null, string.CompareTo(null) returns 1, so a null value sorts first.
		/// </summary>
		public int CompareTo(NormalizedString other) => Normalized?.CompareTo(other?.Normalized) ?? -(other?.Normalized?.CompareTo(Normalized) ?? 0);
		bool IEquatable<NormalizedString>.Equals(NormalizedString other) => Equals(Normalized, other?.Normalized);
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;
			
			var other = obj as NormalizedString;
			if (other != null)
				return this == other;

			var otherStr = obj as string;
			if (otherStr != null)
				return Equals(Normalized, Normalize(otherStr));

			return false;
		}
		public static bool operator ==(NormalizedString left, NormalizedString right)
		{
			// Two nulls are equal through ReferenceEquals. When only one side is null, a string is
			// compared with null, which gives false.
			return ReferenceEquals(left, right) || Equals(left?.Normalized, right?.Normalized);
		}
		public static bool operator !=(NormalizedString left, NormalizedString right)
		{
			return !(left == right);
		}
		public override int GetHashCode() => Normalized?.GetHashCode() ?? 0;
		public override string ToString() => this.Original;

		public static NormalizedString New(string original)
		{
			if (original == null)
				return null;
			if (original.Length == 0)
				return Empty;
			return new NormalizedString(original);
		}

		public static string Normalize(string text)
		{
			// Upper-cases and then trims whitespace at both ends only, so inner spaces stay.
			// Example: " a b " becomes "A B".
			return text?.ToUpperInvariant().Trim();
		}
	}

	internal static class StringExtension
	{
		public static NormalizedString ToNormalizedString(this string str) { return NormalizedString.New(str); }
	}
}
