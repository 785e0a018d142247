/*
 * Walks a dot-separated property path by reflection; for "A.B" it reads obj.A and then that
 * value's B, returning null as soon as a step is null or lacks the named public property.
 */
using System;

namespace torneTec.PlatformObjects.Common.Inheritance.Helpers
{
    internal static class ReflectionHelper
    {
        public static object GetPropValue(this object obj, String name)
        {
            foreach (String part in name.Split('.'))
            {
                if (obj == null) { return null; }

                System.Type type = obj.GetType();
                System.Reflection.PropertyInfo info = type.GetProperty(part);
                if (info == null) { return null; }

                obj = info.GetValue(obj, null);
            }
            return obj;
        }
    }
}
