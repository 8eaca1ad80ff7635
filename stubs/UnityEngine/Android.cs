// Stand-in for the engine's API: calls into the Android system. There is no device here: a
// method call is printed, and a field read gives the default value.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal readonly string className;

		internal AndroidJavaObject(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args)
		{
			var shown = new string[args.Length];
			for (int i = 0; i < args.Length; i++) shown[i] = args[i] == null ? "null" : "\"" + args[i] + "\"";
			Console.WriteLine("android: " + className + "." + methodName + "(" + string.Join(", ", shown) + ")");
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
