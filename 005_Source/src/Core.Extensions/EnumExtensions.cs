using System;
using System.Text;

namespace Core.Extensions
{
    /// <summary>
    /// Text of enumeration values for people.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The name of the value written as words: "MariaDB" gives "Maria DB", "Read_Write" gives "Read Write".
        /// </summary>
        public static string ToReadableString(this Enum value)
        {
            var name = value.ToString().Replace('_', ' ');
            var result = new StringBuilder(name.Length + 4);

            for (var i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1]))
                {
                    result.Append(' ');
                }

                result.Append(name[i]);
            }

            return result.ToString();
        }
    }
}
