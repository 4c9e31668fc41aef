// Stand-in for the UnityScript runtime members that the scripts call; no registry serves that runtime.
// Array is UnityScript's growable array;
// UnityRuntimeServices.EmptyEnumerator is an enumerator with nothing in it.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly ArrayList items = new ArrayList();

		public int length { get { return items.Count; } }

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(object value) { items.Add(value); }

		public int Push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public System.Array ToBuiltin(Type type) { return items.ToArray(type); }

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public static class UnityRuntimeServices
	{
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();
	}
}
