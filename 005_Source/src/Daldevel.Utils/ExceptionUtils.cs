using System;

namespace Daldevel.Utils
{
    /// <summary>
    /// Tests exceptions.
    /// </summary>
    public static class ExceptionUtils
    {
        /// <summary>
        /// Whether the exception, or one of the exceptions it wraps, is of the type (or derives from it).
        /// </summary>
        public static bool IsExceptionOfType(this Exception exception, Type type)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (type.IsInstanceOfType(current))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
