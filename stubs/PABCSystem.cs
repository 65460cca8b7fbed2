// Stand-in for PABCSystem, the runtime library the program was built on (no registry serves it):
// only the members the program's files call, written from those callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace PABCSystem
{
    /// <summary>Base of TypedFile and BinaryFile.</summary>
    public abstract class AbstractBinaryFile
    {
    }

    public static class PABCSystem
    {
        private static readonly System.Random rnd = new System.Random();

        public static T[] Arr<T>(params T[] items) => items.ToArray();

        public static T[] ArrFill<T>(int n, T value) => Enumerable.Repeat(value, n).ToArray();

        /// <summary>A whole number in [0, n); safe to call from several threads at once.</summary>
        public static int Random(int n)
        {
            lock (rnd) return rnd.Next(n);
        }

        /// <summary>A real number in [0, 1); safe to call from several threads at once.</summary>
        public static double Random()
        {
            lock (rnd) return rnd.NextDouble();
        }

        public static void Sleep(int ms) => Thread.Sleep(ms);

        public static string Format(string format, params object[] args) => string.Format(format, args);

        /// <summary>Bytes a value of type t takes: the managed size of a primitive, else its marshalled size.</summary>
        public static int RunTimeSizeOf(Type t) =>
            t.IsPrimitive ? Buffer.ByteLength(Array.CreateInstance(t, 1)) : Marshal.SizeOf(t);

        /// <summary>
        /// Initialises a variable of a runtime type: .NET has already given the value its default, so
        /// it comes back as it is.
        /// </summary>
        public static object RuntimeInitialize(byte kind, object variable) => variable;
    }
}

namespace PABCSystem_implementation______
{
    public static class PABCSystem_implementation______
    {
        /// <summary>A new array of a's items followed by b's.</summary>
        public static T[] Concat<T>(IEnumerable<T> a, IEnumerable<T> b) => a.Concat(b).ToArray();

        public static string JoinIntoString<T>(IEnumerable<T> items, string separator) => string.Join(separator, items);
    }
}
