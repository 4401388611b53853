// Replacement for the Boo.Lang script runtime: the hash table and the run-time helpers that converted scripts call.
// Written from the scripts' calls; no package serves this runtime.
using System;
using System.Collections;
using System.Globalization;

namespace Boo.Lang
{
	/// <summary>A hash table, filled by collection initializers such as <c>new Hash { { key, value } }</c>.</summary>
	[Serializable]
	public class Hash : Hashtable
	{
	}
}

namespace Boo.Lang.Runtime
{
	/// <summary>Conversions, equality and string joining as the script language does them.</summary>
	public static class RuntimeServices
	{
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (toType == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
			if (toType.IsEnum) return Enum.ToObject(toType, value);
			return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
		}

		/// <summary>Numbers are equal by value whatever their type; anything else by Equals.</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null) return lhs == rhs;
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			return lhs.Equals(rhs);
		}

		static bool IsNumber(object value) => value is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal;

		public static int UnboxInt32(object value) => Convert.ToInt32(value, CultureInfo.InvariantCulture);

		public static float UnboxSingle(object value) => Convert.ToSingle(value, CultureInfo.InvariantCulture);

		public static string op_Addition(string lhs, string rhs) => lhs + rhs;

		public static string op_Addition(string lhs, object rhs) => lhs + rhs;

		public static string op_Addition(object lhs, string rhs) => lhs + rhs;
	}
}
