// Stands in for Boo.Lang.Runtime.RuntimeServices: the late-bound operators the decompiled UnityScript calls.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        static bool IsNumber(object o) => o is IConvertible c && c.GetTypeCode() is >= TypeCode.Char and <= TypeCode.Decimal;

        static MethodInfo FindOperator(string name, Type ret, params object[] args)
        {
            foreach (var o in args)
            {
                if (o == null) continue;
                foreach (var m in o.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                {
                    if (m.Name != name || (ret != null && m.ReturnType != ret)) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == args.Length && ps.Zip(args, (p, a) => a == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a)).All(x => x))
                        return m;
                }
            }
            return null;
        }

        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return true;
            if (lhs == null) { lhs = rhs; rhs = null; }
            if (IsNumber(lhs) && IsNumber(rhs))
                return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
            var op = FindOperator("op_Equality", typeof(bool), lhs, rhs);
            return op != null ? (bool)op.Invoke(null, new[] { lhs, rhs }) : lhs.Equals(rhs);
        }

        public static bool ToBool(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return s.Length > 0;
            }
            if (IsNumber(value)) return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            var op = FindOperator("op_Implicit", typeof(bool), value);
            return op == null || (bool)op.Invoke(null, new[] { value });
        }

        public static bool UnboxBoolean(object value) => ToBool(value);
        public static int UnboxInt32(object value) => value is float or double ? (int)Convert.ToDouble(value) : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        public static float UnboxSingle(object value) => Convert.ToSingle(value, CultureInfo.InvariantCulture);

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            var op = FindOperator("op_Implicit", toType, value) ?? FindOperator("op_Explicit", toType, value)
                ?? toType.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit")
                    && m.ReturnType == toType && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (op != null) return op.Invoke(null, new[] { value });
            if (IsNumber(value) && (toType.IsPrimitive || toType == typeof(decimal))) return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
            throw new InvalidCastException($"Cannot coerce {value.GetType()} to {toType}");
        }

        public static string op_Addition(string lhs, string rhs) => lhs + rhs;
        public static string op_Addition(string lhs, object rhs) => lhs + rhs;
        public static string op_Addition(object lhs, string rhs) => lhs + rhs;

        public static object op_Addition(object lhs, object rhs)
        {
            if (lhs is string || rhs is string) return string.Concat(lhs, rhs);
            if (IsNumber(lhs) && IsNumber(rhs))
            {
                if (lhs is float or double or decimal || rhs is float or double or decimal)
                    return lhs is double || rhs is double ? Convert.ToDouble(lhs) + Convert.ToDouble(rhs) : (object)(Convert.ToSingle(lhs) + Convert.ToSingle(rhs));
                return lhs is long || rhs is long ? Convert.ToInt64(lhs) + Convert.ToInt64(rhs) : (object)(Convert.ToInt32(lhs) + Convert.ToInt32(rhs));
            }
            var op = FindOperator("op_Addition", null, lhs, rhs) ?? throw new InvalidOperationException($"No addition for {lhs} and {rhs}");
            return op.Invoke(null, new[] { lhs, rhs });
        }
    }
}
