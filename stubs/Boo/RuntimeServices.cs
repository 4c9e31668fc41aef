// Stand-in for the Boo runtime members that the scripts (compiled from UnityScript) call; no registry serves
// the Boo runtime. Only this member: unboxing of a number to float.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Any boxed number (int, float, double...) as a float, as Boo converts it.</summary>
		public static float UnboxSingle(object value) { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }
	}
}
