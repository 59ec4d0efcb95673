/*
 * Element-wise arithmetic, concatenation and reductions over int and float spans, mostly written
 * once for Span and once for ReadOnlySpan. Every method that yields a sequence allocates a fresh
 * array and returns it through the implicit array-to-span or array-to-memory conversion. Inputs
 * are therefore never written to, and results stay valid after the call. Binary element-wise
 * methods size their output by the left operand and walk it index by index. The right operand must
 * be at least as long, or the indexer throws IndexOutOfRangeException; any extra right elements
 * are ignored.
 */
using System;

namespace SolvaRio.Faces.Detection
{
    public static class SpanExtensions
    {
        public static Span<float> Exp(this Span<float> span)
        {
            var t = new float[span.Length];
            const int COMPUTE_APPROX_WHEN_EXP_SMALLER_THAN = 1;
            double ex = Math.Exp(1);
            for (int i = 0; i < span.Length; i++)
            {
                var x = span[i];
                if (Math.Abs(x) < COMPUTE_APPROX_WHEN_EXP_SMALLER_THAN)
                {
                    t[i] = (float)(x * ex);
                }
                else
                {
                    t[i] = x > 0 ? (float)Math.Exp(x) : (float)-Math.Exp(-x);
                }
            }
            return t;
        }
        /// <summary>
        /// Left [1,2,3] and right [10,20,30,40] give [11,22,33]; the fourth right element is never
        /// read.
        /// </summary>
        public static ReadOnlySpan<int> Add(this ReadOnlySpan<int> left, ReadOnlySpan<int> right)
        {
            var c = new int[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] + right[i];
            }
            return c;
        }
        
        public static ReadOnlySpan<float> Add(this ReadOnlySpan<float> left, ReadOnlySpan<float> right)
        {
            var c = new float[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] + right[i];
            }
            return c;
        }
        
        /// <summary>
        /// Adds the same scalar to every element, so [1,2] plus 5 gives [6,7]. In the default
        /// unchecked context, an int sum past int.MaxValue wraps to a negative value.
        /// </summary>
        public static ReadOnlySpan<int> Add(this ReadOnlySpan<int> left, int scalar)
        {
            var c = new int[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] + scalar;
            }
            return c;
        }
        
        /// <summary>
        /// Float additions follow IEEE rules: a NaN element stays NaN, and very large results
        /// become infinity instead of wrapping.
        /// </summary>
        public static ReadOnlySpan<float> Add(this ReadOnlySpan<float> left, float scalar)
        {
            var c = new float[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] + scalar;
            }
            return c;
        }
        
        /// <summary>
        /// Same element-wise rule as the ReadOnlySpan overload, but the result is writable, so a
        /// caller can change it in place without touching either input.
        /// </summary>
        public static Span<int> Add(this Span<int> left, Span<int> right)
        {
            var c = new int[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] + right[i];
            }
            return c;
        }
        
        public static Span<float> Add(this Span<float> left, Span<float> right)
        {
            var c = new float[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] + right[i];
            }
            return c;
        }
        
        public static Span<int> Add(this Span<int> left, int scalar)
        {
            var c = new int[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] + scalar;
            }
            return c;
        }
        
        public static Span<float> Add(this Span<float> left, float scalar)
        {
            var c = new float[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] + scalar;
            }
            return c;
        }
        
        /// <summary>
        /// Element-wise product, so [2,3] times [4,5,6] gives [8,15]; int products wrap on overflow
        /// far sooner than sums.
        /// </summary>
        public static ReadOnlySpan<int> Multiply(this ReadOnlySpan<int> left, ReadOnlySpan<int> right)
        {
            var c = new int[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] * right[i];
            }
            return c;
        }
        
        public static ReadOnlySpan<float> Multiply(this ReadOnlySpan<float> left, ReadOnlySpan<float> right)
        {
            var c = new float[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] * right[i];
            }
            return c;
        }
        
        /// <summary>
        /// [1,-2] times 3 gives [3,-6]; a scalar of zero gives zeros of the same length.
        /// </summary>
        public static ReadOnlySpan<int> Multiply(this ReadOnlySpan<int> left, int scalar)
        {
            var c = new int[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] * scalar;
            }
            return c;
        }
        
        public static ReadOnlySpan<float> Multiply(this ReadOnlySpan<float> left, float scalar)
        {
            var c = new float[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] * scalar;
            }
            return c;
        }
        
        public static Span<int> Multiply(this Span<int> left, Span<int> right)
        {
            var c = new int[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] * right[i];
            }
            return c;
        }
        
        public static Span<float> Multiply(this Span<float> left, Span<float> right)
        {
            var c = new float[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] * right[i];
            }
            return c;
        }
        
        public static Span<int> Multiply(this Span<int> left, int scalar)
        {
            var c = new int[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] * scalar;
            }
            return c;
        }
        
        /// <summary>
        /// Float scaling keeps the length of left; multiplying by 0 turns an infinite element into
        /// NaN, as IEEE arithmetic defines.
        /// </summary>
        public static Span<float> Multiply(this Span<float> left, float scalar)
        {
            var c = new float[left.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = left[i] * scalar;
            }
            return c;
        }


        /// <summary>
        /// Copies left into the front of one array and right directly after it, so [1,2] and [3]
        /// give [1,2,3]. Either side may be empty, and two empty inputs give an empty result.
        /// </summary>
        public static ReadOnlySpan<int> Concat(this ReadOnlySpan<int> left, ReadOnlySpan<int> right)
        {
            var c = new int[left.Length + right.Length];
            left.CopyTo(c);
            right.CopyTo(c.AsSpan(left.Length));
            return c;
        }
        
        public static Span<int> Concat(this Span<int> left, Span<int> right)
        {
            var c = new int[left.Length + right.Length];
            left.CopyTo(c);
            right.CopyTo(c.AsSpan(left.Length));
            return c;
        }
        
        /// <summary>
        /// Same layout as the int overloads, for float spans.
        /// </summary>
        public static Span<float> Concat(this Span<float> left, Span<float> right)
        {
            var c = new float[left.Length + right.Length];
            left.CopyTo(c);
            right.CopyTo(c.AsSpan(left.Length));
            return c;
        }

        /// <summary>
        /// Starts from 0, so an empty span sums to 0 and [4,5,6] gives 15.
        /// </summary>
        public static int Sum(this ReadOnlySpan<int> span)
        {
            var acc = 0;
            foreach (var item in span)
            {
                acc += item;
            }

            return acc;
        }
        
        public static int Sum(this Span<int> span)
        {
            var acc = 0;
            foreach (var item in span)
            {
                acc += item;
            }

            return acc;
        }

        /// <summary>
        /// Product of all elements, seeded with the first element: [2,3,4] gives 24, and a single
        /// element gives itself. An empty span returns 0 through the early return.
        /// </summary>
        public static int Multiply(this ReadOnlySpan<int> span)
        {
            if (span.Length == 0 )
                return 0;
                
            int acc = span[0];
            for (int i = 1; i < span.Length; i++)
            {
                acc *= span[i];
            }
            return acc;
        }
        
        /// <summary>
        /// Same reduction for writable spans, with the same result of 0 on an empty span.
        /// </summary>
        public static int Multiply(this Span<int> span)
        {
            if (span.Length == 0 )
                return 0;
            
            int acc = span[0];
            for (int i = 1; i < span.Length; i++)
            {
                acc *= span[i];
            }
            return acc;
        }
        
        /// <summary>
        /// Integer division truncates toward zero for each element, so [7,-7] divided by 2 gives
        /// [3,-3]. A scalar of 0 throws DivideByZeroException, although an empty span returns an
        /// empty result without dividing.
        /// </summary>
        public static Memory<int> Division(this Span<int> span, int scalar)
        {
            int[] acc = new int[span.Length];
            for (int i = 0; i < span.Length; i++)
            {
                acc[i] = span[i] / scalar;
            }
            return acc;
        }
        /// <summary>
        /// The remainder takes the sign of the dividend, so [7,-7] mod 3 gives [1,-1]. A scalar of
        /// 0 throws DivideByZeroException on the first element.
        /// </summary>
        public static Memory<int> Modulus(this Span<int> span, int scalar)
        {
            int[] acc = new int[span.Length];
            for (int i = 0; i < span.Length; i++)
            {
                acc[i] = span[i] % scalar;
            }
            return acc;
        }
    }
}
