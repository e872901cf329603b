// Stand-in for Spine.ExposedList<T> (spine-csharp): a list whose backing array is public.
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        const int DefaultCapacity = 4;
        public T[] Items;
        public int Count;

        public ExposedList() { Items = new T[DefaultCapacity]; }

        /// <summary>Sets Count, growing Items when needed; items past the new size are cleared.</summary>
        public ExposedList<T> Resize(int newSize)
        {
            if (newSize > Items.Length) Array.Resize(ref Items, Math.Max(newSize, Items.Length * 2));
            for (int i = newSize; i < Count; i++) Items[i] = default(T);
            Count = newSize;
            return this;
        }

        public void Clear()
        {
            Array.Clear(Items, 0, Items.Length);
            Count = 0;
        }
    }
}
