// Stand-in for Mono.Android's Java.* namespaces (Java.Lang, Java.IO, Java.Util, Java.Util.Concurrent, Java.Security, Java.Net, Java.Nio, Java.Interop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Java types here are plain .NET objects with no Java peer: Dispose releases nothing, the
    /// exceptions derive from System.Exception, and FromArray wraps a .NET array that ToArray casts
    /// element by element into a new array.
    /// </summary>
    public class Object : IJavaObject, IDisposable
    {
        public Object() { }
        public virtual void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }

        public static Object FromArray<T>(T[] value) => value == null ? null : new ArrayHolder(value);
        public T[] ToArray<T>() => this is ArrayHolder h ? h.Items.Cast<T>().ToArray() : throw new InvalidCastException("Not a Java array: " + GetType().Name);

        public static implicit operator Object(int value) => new Integer(value);

        sealed class ArrayHolder : Object
        {
            internal readonly Array Items;
            internal ArrayHolder(Array items) { Items = items; }
        }
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        int Length();
    }

    // Not sealed here: Android.Text.Editable (an EditText's text) is one too.
    public class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public int Length() => value.Length;
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public abstract class Number : Object, IConvertible
    {
        internal abstract IConvertible Value { get; }
        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Number n && n.GetType() == GetType() && Equals(n.Value, Value);
        public override int GetHashCode() => Value.GetHashCode();
        TypeCode IConvertible.GetTypeCode() => Value.GetTypeCode();
        bool IConvertible.ToBoolean(IFormatProvider p) => Value.ToBoolean(p);
        byte IConvertible.ToByte(IFormatProvider p) => Value.ToByte(p);
        char IConvertible.ToChar(IFormatProvider p) => Value.ToChar(p);
        DateTime IConvertible.ToDateTime(IFormatProvider p) => Value.ToDateTime(p);
        decimal IConvertible.ToDecimal(IFormatProvider p) => Value.ToDecimal(p);
        double IConvertible.ToDouble(IFormatProvider p) => Value.ToDouble(p);
        short IConvertible.ToInt16(IFormatProvider p) => Value.ToInt16(p);
        int IConvertible.ToInt32(IFormatProvider p) => Value.ToInt32(p);
        long IConvertible.ToInt64(IFormatProvider p) => Value.ToInt64(p);
        sbyte IConvertible.ToSByte(IFormatProvider p) => Value.ToSByte(p);
        float IConvertible.ToSingle(IFormatProvider p) => Value.ToSingle(p);
        string IConvertible.ToString(IFormatProvider p) => Value.ToString(p);
        object IConvertible.ToType(Type t, IFormatProvider p) => Value.ToType(t, p);
        ushort IConvertible.ToUInt16(IFormatProvider p) => Value.ToUInt16(p);
        uint IConvertible.ToUInt32(IFormatProvider p) => Value.ToUInt32(p);
        ulong IConvertible.ToUInt64(IFormatProvider p) => Value.ToUInt64(p);
    }

    public sealed class Integer : Number
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        internal override IConvertible Value => value;
        public static int ParseInt(string s) =>
            int.TryParse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out var v)
                ? v : throw new NumberFormatException("For input string: \"" + s + "\"");
    }

    public static class Math
    {
        public static long Abs(long a) => System.Math.Abs(a);
        public static double Log(double a) => System.Math.Log(a);
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static double Pow(double a, double b) => System.Math.Pow(a, b);
        public static long Round(double a) => (long)System.Math.Floor(a + 0.5d);
        public static int Round(float a) => (int)System.Math.Floor(a + 0.5f);
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
    }

    public class Exception : Throwable
    {
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;
        /// <summary>
        /// A null pathname throws RuntimeException in this stub, whereas java.io.File throws
        /// NullPointerException.
        /// </summary>
        public File(string pathname) { path = pathname ?? throw new Java.Lang.RuntimeException("pathname is null"); }
        public File(File parent, string child) { path = parent == null ? child : System.IO.Path.Combine(parent.path, child); }
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        public bool Delete()
        {
            if (System.IO.File.Exists(path)) { System.IO.File.Delete(path); return true; }
            if (System.IO.Directory.Exists(path) && !System.IO.Directory.EnumerateFileSystemEntries(path).Any()) { System.IO.Directory.Delete(path); return true; }
            return false;
        }
        public override string ToString() => path;
    }

    public abstract class OutputStream : Java.Lang.Object { }

    public class ByteArrayOutputStream : OutputStream
    {
        public ByteArrayOutputStream() { }
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public enum CalendarField { Era = 0, Year = 1, Month = 2, DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14 }

    public abstract class Calendar : Java.Lang.Object
    {
        // Fields are kept as set (lenient, like java.util.Calendar) and normalised when read.
        readonly int[] f = new int[15];
        bool dirty;

        protected Calendar() { Load(DateTime.Now); }
        /// <summary>
        /// The locale is ignored and a GregorianCalendar in local time is always returned.
        /// </summary>
        public static Calendar GetInstance(Locale aLocale) => new GregorianCalendar();

        public int Get(CalendarField field)
        {
            if (dirty) Load(Compute());
            return f[(int)field];
        }

        public void Set(CalendarField field, int value) { f[(int)field] = value; dirty = true; }

        /// <summary>
        /// Era is ignored, so setting it to 0 (BC in java.util.Calendar) still gives an AD date
        /// here.
        /// </summary>
        internal DateTime Compute() =>
            new DateTime(1, 1, 1).AddYears(f[1] - 1).AddMonths(f[2]).AddDays(f[5] - 1)
                .AddHours(f[11]).AddMinutes(f[12]).AddSeconds(f[13]).AddMilliseconds(f[14]);

        void Load(DateTime d)
        {
            f[0] = 1; f[1] = d.Year; f[2] = d.Month - 1; f[5] = d.Day;
            f[11] = d.Hour; f[12] = d.Minute; f[13] = d.Second; f[14] = d.Millisecond;
            dirty = false;
        }
    }

    public class GregorianCalendar : Calendar
    {
        public GregorianCalendar() { }
    }

    public class Locale : Java.Lang.Object
    {
        readonly string tag;
        Locale(string tag) { this.tag = tag; }
        public static Locale English { get; } = new Locale("en");
        public override string ToString() => tag;
    }

    public class Date : Java.Lang.Object { }

    public abstract class TimeZone : Java.Lang.Object { }
}

namespace Java.Util.Concurrent
{
    public abstract class TimeUnit : Java.Lang.Object
    {
        readonly long ms;
        TimeUnit(long ms) { this.ms = ms; }
        public static TimeUnit Milliseconds { get; } = new Unit(1);
        public static TimeUnit Hours { get; } = new Unit(3600000);
        public long ToHours(long duration) => duration * ms / 3600000;
        public long ToMinutes(long duration) => duration * ms / 60000;
        sealed class Unit : TimeUnit { internal Unit(long ms) : base(ms) { } }
    }
}

namespace Java.Security
{
    public class GeneralSecurityException : Java.Lang.Exception
    {
        public GeneralSecurityException(string message) : base(message) { }
    }

    public class NoSuchAlgorithmException : GeneralSecurityException
    {
        public NoSuchAlgorithmException(string message) : base(message) { }
    }

    public abstract class MessageDigest : Java.Lang.Object
    {
        readonly IncrementalHash hash;
        MessageDigest(HashAlgorithmName name) { hash = IncrementalHash.CreateHash(name); }

        public static MessageDigest GetInstance(string algorithm)
        {
            // Only SHA-1 (also "SHA"), SHA-256 and MD5 exist in this stub, so a name Android
            // supports, such as SHA-512, throws NoSuchAlgorithmException here.
            switch ((algorithm ?? "").ToUpperInvariant().Replace("-", ""))
            {
                case "SHA": case "SHA1": return new Impl(HashAlgorithmName.SHA1);
                case "SHA256": return new Impl(HashAlgorithmName.SHA256);
                case "MD5": return new Impl(HashAlgorithmName.MD5);
                default: throw new NoSuchAlgorithmException(algorithm + " MessageDigest not available");
            }
        }

        public void Update(byte[] input) => hash.AppendData(input);
        public byte[] Digest() => hash.GetHashAndReset();
        sealed class Impl : MessageDigest { internal Impl(HashAlgorithmName n) : base(n) { } }
    }
}

namespace Java.Net
{
    // `using Java.Net;` appears in the app without any type of it being used.
    public class URL : Java.Lang.Object { }
}

namespace Java.Nio
{
    public abstract class ByteBuffer : Java.Lang.Object { }
}

namespace Java.Interop
{
    // `using Java.Interop;` appears in the app without any type of it being used.
    public static class JavaObjectExtensions { }
}
