// Stands in for UnityScript.Lang.Array and the UnityScript runtime helpers (UnityRuntimeServices, UnityBuiltins, Extensions).
using System;
using System.Collections;
using System.Globalization;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    public class Array : ArrayList
    {
        public Array() { }
        public Array(params object[] items) : base(items) { }
        public static implicit operator Array(System.Array a) => a == null ? null : new Array(a is object[] o ? o : ToObjects(a));
        static object[] ToObjects(System.Array a) { var r = new object[a.Length]; a.CopyTo(r, 0); return r; }

        public override object this[int index]
        {
            get => base[index];
            set { while (Count <= index) base.Add(null); base[index] = value; }
        }
        /// <summary>
        /// length can only be read in this stub, unlike UnityScript's Array, where assigning to
        /// length also sets how many elements the array holds.
        /// </summary>
        public int length => Count;
        public void Push(object value) => Add(value);
        public void push(object value) => Add(value);
        public object Pop() { var v = this[Count - 1]; RemoveAt(Count - 1); return v; }
        public object pop() => Pop();
        public object Shift() { var v = this[0]; RemoveAt(0); return v; }
        public void clear() => Clear();
        public void reverse() => Reverse();
        public Array Concat(params ICollection[] items) { var r = new Array(ToArray()); foreach (var c in items) r.AddRange(c); return r; }
        public System.Array ToBuiltin(Type type)
        {
            var r = System.Array.CreateInstance(type, Count);
            for (int i = 0; i < Count; i++) r.SetValue(RuntimeServices.Coerce(this[i], type), i);
            return r;
        }
    }

    public static class UnityRuntimeServices
    {
        class ListEnumerator : IEnumerator
        {
            public IList List; public int Index = -1;
            public object Current => List[Index];
            public bool MoveNext() => ++Index < List.Count;
            public void Reset() => Index = -1;
        }
        public static IEnumerator GetEnumerator(object obj) =>
            obj == null ? System.Array.Empty<object>().GetEnumerator() : obj is IList l && !l.IsReadOnly && !l.IsFixedSize ? new ListEnumerator { List = l } : ((IEnumerable)obj).GetEnumerator();
        public static void Update(IEnumerator e, object newValue)
        {
            if (e is ListEnumerator le && !Equals(le.Current, newValue)) le.List[le.Index] = newValue;
        }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(string value) => int.Parse(value, CultureInfo.InvariantCulture);
        public static int parseInt(float value) => (int)value;
    }

    public static class Extensions
    {
        public static int get_length(System.Array a) => a.Length;
    }
}
