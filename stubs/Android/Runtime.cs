// Stand-in for Mono.Android's runtime layer (Android.Runtime, Java.Lang, Java.Util): Java objects
// are plain .NET values behind a handle table, so the app's JNI array calls work on them.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    [AttributeUsage(AttributeTargets.All)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    /// <summary>
    /// JNI array calls answered from the handle table of Java.Lang.Object.
    /// </summary>
    public static class JNIEnv
    {
        public static T[] GetArray<T>(IntPtr handle) where T : Java.Lang.Object
        {
            var items = (System.Collections.IList)Java.Lang.Object.Resolve(handle);
            var result = new T[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                result[i] = (T)Java.Lang.Object.Wrap(items[i]);
            }
            return result;
        }

        public static int GetArrayLength(IntPtr handle)
        {
            return ((Array)Java.Lang.Object.Resolve(handle)).Length;
        }

        public static void CopyArray(IntPtr handle, byte[] destination)
        {
            Array.Copy((byte[])Java.Lang.Object.Resolve(handle), destination, destination.Length);
        }
    }
}

namespace Java.Lang
{
    /// <summary>
    /// A Java object: here any .NET value, reachable through a handle.
    /// </summary>
    public class Object : IDisposable
    {
        static readonly Dictionary<long, object> handles = new Dictionary<long, object>();
        static long next = 1;
        IntPtr handle;

        public Object()
        {
            handle = Register(this);
        }

        internal object Value { get; set; }

        public IntPtr Handle
        {
            // Each read of a wrapped value registers a new handle, where Xamarin's Handle stays
            // the same for the object's whole life.
            get { return Value == null ? handle : Register(Value); }
        }

        static IntPtr Register(object value)
        {
            lock (handles)
            {
                long id = next++;
                handles[id] = value;
                return new IntPtr(id);
            }
        }

        internal static object Resolve(IntPtr handle)
        {
            lock (handles)
            {
                return handles[handle.ToInt64()];
            }
        }

        public static Object Wrap(object value)
        {
            var obj = value as Object;
            return obj ?? new Object { Value = value };
        }

        public static implicit operator Object(int value)
        {
            return Wrap(value);
        }

        public static implicit operator Object(string value)
        {
            return Wrap(value);
        }

        public override string ToString()
        {
            return Value == null ? base.ToString() : Convert.ToString(Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Does nothing in this stub; Xamarin's Dispose releases the object's Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace Java.Util
{
    /// <summary>
    /// The device locale, taken from the process culture.
    /// </summary>
    public class Locale : Java.Lang.Object
    {
        readonly CultureInfo culture;

        Locale(CultureInfo culture)
        {
            this.culture = culture;
        }

        public static Locale Default
        {
            get { return new Locale(CultureInfo.CurrentCulture); }
        }

        public string Country
        {
            get
            {
                // Falls back to US when the culture has no region, where Java's getCountry gives
                // an empty string.
                try
                {
                    return new RegionInfo(culture.Name).TwoLetterISORegionName;
                }
                catch (ArgumentException)
                {
                    return "US";
                }
            }
        }
    }
}
