// Stand-in for Mono.Android's Android.Runtime: the Java-object interface and the binding attributes.
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
        public GeneratedEnumAttribute() { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public PreserveAttribute() { }
    }
}
