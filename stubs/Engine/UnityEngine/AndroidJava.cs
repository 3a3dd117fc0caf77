// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity 4.x). There is no Java VM:
// a call is answered from EngineRuntime.JavaAnswers ("<class>.<member>"); an unanswered call gives
// an object of the same class for an AndroidJavaObject result, else the type's default.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		T Answer<T>(string member, object[] args)
		{
			Func<object[], object> answer;
			if (EngineRuntime.JavaAnswers.TryGetValue(className + "." + member, out answer)) return (T)answer(args);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className);
			return default(T);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(methodName, args); }

		public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(fieldName, new object[0]); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
