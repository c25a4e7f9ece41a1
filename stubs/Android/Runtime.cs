// Stand-in for the Xamarin.Android runtime (Android.Runtime) and Java's Class (Java.Lang): resource
// ids need no update here, and a class's Java name is the .NET type's full name.
using System;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Java.Lang
{
    public class Class
    {
        private Class(Type type) => Name = type.FullName;

        public string Name { get; }

        public static Class FromType(Type type) => new Class(type);
    }
}
