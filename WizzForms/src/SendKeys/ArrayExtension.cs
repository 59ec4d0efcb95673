/*
 * Null-safe array length checks: IsNullOrEmpty delegates to IsNullOrLessThan with length 1, so
 * both null and zero-length arrays count as empty.
 */
using System;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// 数组扩展
    /// </summary>
    internal static class ArrayExtension
    {
        public static bool IsNullOrEmpty(this Array array)
        {
            return array.IsNullOrLessThan(1);
        }

        public static bool IsNullOrLessThan(this Array array, int length)
        {
            return (array == null) || (array.Length < length);
        }
    }
}
