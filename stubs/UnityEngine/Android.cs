// Stands in for the Unity engine: Android's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy).
// There is no Java here: objects keep their class name, nothing is called, and every call or field read returns
// the default value of its type (null for AndroidJavaObject and strings, 0, false).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal string m_ClassName;

		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

		internal AndroidJavaObject() { }

		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { m_ClassName = className; }
	}

	// A C# object that stands for a Java interface; Java never calls it here.
	public class AndroidJavaProxy
	{
		internal readonly string m_JavaInterfaceName;

		public AndroidJavaProxy(string javaInterface) { m_JavaInterfaceName = javaInterface; }
	}
}
