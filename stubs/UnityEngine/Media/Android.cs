// Stand-in for Unity's Android bridge (headless): no Java side, every call returns the default value.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public T GetStatic<T>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
