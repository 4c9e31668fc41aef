// Stand-in for the Boo runtime members that the scripts (compiled from UnityScript) call; no registry serves
// the Boo runtime. Only these members: string concatenation and unboxing of a number to float.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

		public static string op_Addition(string lhs, int rhs) { return lhs + rhs.ToString(CultureInfo.InvariantCulture); }

		/// <summary>Any boxed number (int, float, double...) as a float, as Boo converts it.</summary>
		public static float UnboxSingle(object value) { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }
	}
}
