// Replacement for the UnityScript.Lang script runtime: its growable Array and the helpers that converted scripts call.
// Written from the scripts' calls; no package serves this runtime.
using System;
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang
{
	/// <summary>A growable list of objects; kept in the save file, so serializable.</summary>
	[Serializable]
	public class Array : ArrayList
	{
		public int length => Count;

		/// <summary>Adds at the end and returns the new length.</summary>
		public int Push(object value)
		{
			Add(value);
			return Count;
		}
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj) =>
			obj is IList list ? new ListEnumerator(list) : ((IEnumerable)obj).GetEnumerator();

		/// <summary>Writes a changed element back at the place the enumerator stands.</summary>
		public static void Update(IEnumerator enumerator, object newValue)
		{
			if (enumerator is ListEnumerator e) e.List[e.Index] = newValue;
		}

		class ListEnumerator : IEnumerator
		{
			public readonly IList List;
			public int Index = -1;
			public ListEnumerator(IList list) { List = list; }
			public object Current => List[Index];
			public bool MoveNext() => ++Index < List.Count;
			public void Reset() => Index = -1;
		}
	}

	public static class UnityBuiltins
	{
		public static float parseFloat(int value) => value;

		public static float parseFloat(float value) => value;

		/// <summary>The leading whole number of the text, as the script language reads it; 0 if there is none.</summary>
		public static int parseInt(string value)
		{
			string s = value.Trim();
			int end = s.StartsWith("-") ? 1 : 0;
			while (end < s.Length && char.IsDigit(s[end])) end++;
			return int.TryParse(s.Substring(0, end), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : 0;
		}
	}
}
