// Stand-in for Mono.Android's Android.Runtime: the Java-object interface and the binding attributes.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Empty here, unlike Mono.Android's IJavaObject, which exposes a Handle property.
    /// </summary>
    public interface IJavaObject : IDisposable { }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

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
