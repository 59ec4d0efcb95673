/*
 * Lets a DenseTensor be unpacked with C# positional deconstruction into up to five leading
 * elements plus a tensor holding the rest; for example, `var (a, b, rest) = t` on [3, 5, 7] gives
 * 3, 5 and [7]. The one-element overload reads index 0 and slices from index 1 onward. Each larger
 * overload calls the next smaller one and then peels one more element off that remainder, so
 * elements come out in order.
 */
using Microsoft.ML.OnnxRuntime.Tensors;
using System;

namespace SolvaRio.Faces.Detection
{
    public static class DeconstructExtensions
    {
        public static void Deconstruct<T>(this DenseTensor<T> array, out T first, out DenseTensor<T> rest)
        {
            // An empty tensor yields default(T), for example 0 for float, as its first element
            // instead of throwing.
            if (array.Length > 0)
            {
                first = array[0];
            }
            else
            {
                first = default;
            }
            // Range.StartAt(1) converts implicitly to a SliceRange covering everything after the
            // first element, which TensorExtensions.Slice uses to build the remainder.
            rest = TensorExtensions.Slice(array, new SliceRange[] { Range.StartAt(1) });
        }

        public static void Deconstruct<T>(
            this DenseTensor<T> array, out T first, out T second, out DenseTensor<T> rest)
        {
            // Peels the first element, then the second from the remainder of the first call.
            Deconstruct(array, out first, out var remaining);
            Deconstruct(remaining, out second!, out rest);
        }

        public static void Deconstruct<T>(
            this DenseTensor<T> array, out T first, out T second, out T third, out DenseTensor<T> rest)
        {
            Deconstruct(array, out first, out second, out var remaining);
            Deconstruct(remaining, out third!, out rest);
        }

        public static void Deconstruct<T>(
            this DenseTensor<T> array, out T first, out T second, out T third, out T fourth, out DenseTensor<T> rest)
        {
            Deconstruct(array, out first, out second, out third, out var remaining);
            Deconstruct(remaining, out fourth!, out rest);
        }

        public static void Deconstruct<T>(
            this DenseTensor<T> array, out T first, out T second, out T third, out T fourth, out T fifth,
            out DenseTensor<T> rest)
        {
            Deconstruct(array, out first, out second, out third, out fourth, out var remaining);
            Deconstruct(remaining, out fifth!, out rest);
        }
    }
}
