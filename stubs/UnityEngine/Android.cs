// Stands in for the Unity engine: Android's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy).
// There is no Java here: objects keep their class name and the fields that the code sets on them, and every call
// returns the default value of its type (null for AndroidJavaObject and strings, 0, false); nothing is called.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly Dictionary<string, object> m_Fields = new Dictionary<string, object>();

		internal string m_ClassName;

		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

		internal AndroidJavaObject() { }

		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

		public FieldType Get<FieldType>(string fieldName)
		{
			object v;
			return m_Fields.TryGetValue(fieldName, out v) && v is FieldType ? (FieldType)v : default(FieldType);
		}

		public void Set<FieldType>(string fieldName, FieldType val) { m_Fields[fieldName] = val; }

		public FieldType GetStatic<FieldType>(string fieldName) { return Get<FieldType>(fieldName); }
		public void SetStatic<FieldType>(string fieldName, FieldType val) { Set(fieldName, val); }

		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { m_ClassName = className; }
	}

	// A C# object that stands for a Java interface; Java never calls it here.
	public class AndroidJavaProxy
	{
		public readonly string javaInterfaceName;

		public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }

		public virtual AndroidJavaObject Invoke(string methodName, object[] args) { return null; }
	}
}
