/*
 * Extension methods that read typed values and sub-tables from a LuaTable by string key or integer
 * index. They return a default when the entry is nil and can create a missing sub-table.
 */
using LuaInterface;

namespace Dalmedex.NX
{
    public static class LuaTableExpandTools
    {
        public static LuaTable GetTable(this LuaTable luatb, string key)
        {
            // Casts the entry directly: a nil entry gives null, and any value that is not a table
            // throws InvalidCastException.
            return (LuaTable)luatb[key];
        }
        public static LuaTable GetTable(this LuaTable luatb, int index)
        {
            return (LuaTable)luatb[index];
        }
        public static T GetValue<T>(this LuaTable luatb, int index)
        {
            // The cast must match the boxed type exactly; numbers come back as double, so asking
            // for int throws.
            return (T)luatb[index];
        }
        public static T GetValue<T>(this LuaTable luatb, string key)
        {
            return (T)luatb[key];
        }

        /// <summary>
        /// When the key is nil, this adds an empty table under it and reads it back, so the caller
        /// gets the new table. An existing value that is not a table throws on the cast.
        /// </summary>
        public static LuaTable GetOrNewTable(this LuaTable luatb, string key)
        {
            var tbTemp = luatb[key];
            if (null == tbTemp)
            {
                luatb.AddTable(key);
            }
            else
            {
                return (LuaTable)tbTemp;
            }
            return (LuaTable)luatb[key];
        }

        public static LuaTable GetOrNewTable(this LuaTable luatb, int index)
        {
            var tbTemp = luatb[index];
            if (null == tbTemp)
            {
                luatb.AddTable(index);
            }
            else
            {
                return (LuaTable)tbTemp;
            }
            return (LuaTable)luatb[index];
        }

        public static float GetFloat(this LuaTable luatb, string key, float delf = 0)
        {
            var param = luatb[key];
            // Numbers arrive boxed as double, so they are unboxed as double before narrowing. For
            // example, 2.5 gives 2.5f, and a nil key gives delf.
            return null == param ? delf : (float)(double)luatb[key];
        }

        public static int GetInt(this LuaTable luatb, string key, int delf = 0)
        {
            var param = luatb[key];
            // Narrowing truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
            return null == param ? delf : (int)(double)luatb[key];
        }

        public static double GetDouble(this LuaTable luatb, string key, double delf = 0)
        {
            var param = luatb[key];
            return null == param ? delf : (double)luatb[key];
        }

        public static string GetString(this LuaTable luatb, string key, string delf = null)
        {
            var param = luatb[key];
            // A value that is not a string throws InvalidCastException.
            return null == param ? delf : (string)luatb[key];
        }

        public static void Set(this LuaTable luatb, string key, object value)
        {
            luatb[key] = value;
        }
    }
}
