// Stands in for NGUI: EventDelegate, a callback kept in a list (onClick, onChange, onFinished, ...) that is
// either a C# delegate or a method of a MonoBehaviour found by name and called by reflection with its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// One argument of a method called by name; its value is converted to the method's parameter type. Set to an
	/// object (obj), the argument is that object's field or property named by field when there is one, else the
	/// object's component of the parameter's type, else the object.
	/// </summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		[SerializeField] object mValue;
		public Type expectedType = typeof(void);

		public object value
		{
			get
			{
				if (obj == null) return mValue;
				if (!string.IsNullOrEmpty(field))
				{
					FieldInfo f = obj.GetType().GetField(field, sFlags);
					if (f != null) return f.GetValue(obj);
					PropertyInfo p = obj.GetType().GetProperty(field, sFlags);
					return p != null ? p.GetValue(obj, null) : null;
				}
				GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(expectedType) && !expectedType.IsInstanceOfType(obj))
					return go.GetComponent(expectedType);
				return obj;
			}
			set { mValue = value; }
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;

	public bool oneShot = false;

	[NonSerialized] Callback mCachedCallback;
	[NonSerialized] MethodInfo mMethod;

	static BindingFlags sFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } }

	public string methodName { get { return mMethodName; } }

	/// <summary>The arguments of a method named by string, one for each of its parameters.</summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null) mParameters = new Parameter[0];
			return mParameters;
		}
	}

	public bool isValid
	{
		get
		{
			if (mCachedCallback != null)
			{
				MonoBehaviour mb = mCachedCallback.Target as MonoBehaviour;
				return ReferenceEquals(mb, null) || mb != null;
			}
			return mTarget != null && mMethod != null;
		}
	}

	void Set(Callback call)
	{
		Clear();
		if (call == null) return;
		mCachedCallback = call;
		mTarget = call.Target as MonoBehaviour;
		mMethodName = call.Method.Name;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
		if (ReferenceEquals(target, null) || string.IsNullOrEmpty(methodName)) return;
		for (Type t = target.GetType(); t != null && mMethod == null; t = t.BaseType)
			mMethod = t.GetMethod(methodName, sFlags | BindingFlags.DeclaredOnly);
		if (mMethod == null)
		{
			Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
			return;
		}
		ParameterInfo[] info = mMethod.GetParameters();
		mParameters = new Parameter[info.Length];
		for (int i = 0; i < info.Length; i++)
		{
			mParameters[i] = new Parameter();
			mParameters[i].expectedType = info[i].ParameterType;
		}
	}

	public void Clear()
	{
		mTarget = null;
		mMethodName = null;
		mParameters = null;
		mCachedCallback = null;
		mMethod = null;
	}

	/// <summary>Calls the callback; false when there is nothing valid to call.</summary>
	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			if (!isValid) return false;
			mCachedCallback();
			return true;
		}
		if (mMethod == null || mTarget == null) return false;
		object[] args = null;
		if (mParameters != null && mParameters.Length > 0)
		{
			args = new object[mParameters.Length];
			for (int i = 0; i < mParameters.Length; i++)
				args[i] = Convert(mParameters[i].value, mParameters[i].expectedType);
		}
		mMethod.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	static object Convert(object value, Type type)
	{
		if (value == null)
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		if (type.IsInstanceOfType(value)) return value;
		if (type.IsEnum) return Enum.ToObject(type, value);
		if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
			return System.Convert.ChangeType(value, type);
		return value;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return false;
		if (obj is Callback)
		{
			Callback cb = (Callback)obj;
			return mCachedCallback != null && cb.Equals(mCachedCallback);
		}
		EventDelegate del = obj as EventDelegate;
		if (del == null) return false;
		if (ReferenceEquals(del, this)) return true;
		if (mCachedCallback != null || del.mCachedCallback != null)
			return mCachedCallback != null && mCachedCallback.Equals(del.mCachedCallback);
		return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public override string ToString()
	{
		if (mTarget != null) return mTarget.GetType() + "/" + mMethodName;
		return mMethodName;
	}

	/// <summary>
	/// Runs each delegate of the list in turn; a one-shot delegate leaves the list once it has run. A delegate
	/// that a callback takes out of the list is not run; one that a callback adds runs the next time.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		list.RemoveAll(d => d == null);
		foreach (EventDelegate del in list.ToArray())
		{
			if (IndexOf(list, del) < 0) continue;
			del.Execute();
			if (del.oneShot)
			{
				int at = IndexOf(list, del);
				if (at >= 0) list.RemoveAt(at);
			}
		}
	}

	static int IndexOf(List<EventDelegate> list, EventDelegate del)
	{
		for (int i = 0; i < list.Count; i++)
			if (ReferenceEquals(list[i], del)) return i;
		return -1;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}
}
