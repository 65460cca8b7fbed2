/*
 * Declares file descriptor types whose ToString gives a type-style name, and a generic Converter
 * that wraps a delegate. TypedFile records the element type and its runtime size, which an offset
 * can enlarge, while BinaryFile adds no fields. Converter's SourceSize and TargetSize are static,
 * so each closed pair of type arguments keeps its own values, and every Convert call reads them.
 */
using System;
using System.Numerics;

using PABCSystem_implementation______;

namespace PABCSystem
{
    public sealed class TypedFile : AbstractBinaryFile
    {
        public System.Type ElementType; 
        internal long ElementSize;
		internal int[] offsets;
        internal int offset = 0;
        /// <summary>
        /// A nonzero offs is added to the element size and kept in offset; for example, a size of 4
        /// with offs 2 gives ElementSize 6 and offset 2. The offsets array is stored as given.
        /// </summary>
        public TypedFile(Type ElementType, int offs, params int[] offsets)
        {
            this.ElementType = ElementType;
            ElementSize = PABCSystem.RunTimeSizeOf(ElementType);
			this.offsets = offsets;
			if(offs!=0)
            {
                ElementSize += offs;
                offset = offs;

            }
        }
        public TypedFile(Type ElementType)
        {
            this.ElementType = ElementType;
            ElementSize = PABCSystem.RunTimeSizeOf(ElementType);
        }
        protected internal TypedFile()  // чтобы не вызывался по ошибке конструктор без аргументов
        {
        }
        public override string ToString() {
		  string result = "";
		  result = PABCSystem.Format("file of {0}", ElementType);
		  return result;
		}
    }
    public sealed class BinaryFile : AbstractBinaryFile
    {
        public BinaryFile()
        {
        }
        public override string ToString() {
		  string result = "";
		  result = "file";
		  return result;
		}
    }
}

namespace PABCSystem_implementation______
{
    public class Converter<T, T1>
    {
        public static byte SourceSize;
        public static byte TargetSize;
        public Func<T, T1> converter;
        public Converter(Func<T, T1> _converter)
        {
            converter = _converter;
        }
        /// <summary>
        /// Nonzero sizes pass the default values through RuntimeInitialize; the value returned is
        /// converter applied to a.
        /// </summary>
        public T1 Convert(T a)
        {
            T1 res = default(T1);
            if (TargetSize != 0) res = (T1)PABCSystem.PABCSystem.RuntimeInitialize(TargetSize, (object)res);
            T tmp = default(T);
            if (SourceSize != 0) tmp = (T)PABCSystem.PABCSystem.RuntimeInitialize(SourceSize, (object)tmp);
            tmp = a; res = converter(tmp); return res;
		}
        protected internal Converter()  // чтобы не вызывался по ошибке конструктор без аргументов
        {
        }
    }
}
