/*
 * Turns a raw integer into a member of a chosen enum type, returning a fallback when the number
 * matches no declared member.
 */
using System;

namespace Daldevel.Server.Managers.Pam.Enums
{
    public static class PamEnums
    {
        public static T GetEnumValue<T>(int enumValue) where T : struct, IConvertible
        {
            // The fallback is default(T), the zero value, whether or not zero is a declared
            // member.
            return GetEnumValue(enumValue, default(T));
        }

        public static T GetEnumValue<T>(int enumValue, T defaultValue) where T : struct, IConvertible
        {
            // The struct and IConvertible constraints also admit types such as int, so the enum
            // requirement can only be checked at run time.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enum");
            }

            // Check if enumValue is defined 
            // else return the default value
            if(!Enum.IsDefined(typeof(T), enumValue))
            {
                // A value such as 3 that arises only by combining members 1 and 2 is not itself
                // defined, so it lands here too.
                return defaultValue;
            }
            else
            {
                return (T)Enum.ToObject(typeof(T), enumValue);
            }
        }
    }
}
