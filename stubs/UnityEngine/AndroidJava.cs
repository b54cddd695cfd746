// Plain stand-in for Unity's Java bridge (AndroidJavaObject/AndroidJavaClass): there is no device
// here, so calls do nothing and results are default values (a blank object where a Java object is
// asked for, so the plugins' chained calls run through).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return Result<T>(); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(); }
		public T GetStatic<T>(string fieldName) { return Result<T>(); }

		static T Result<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(null);
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
