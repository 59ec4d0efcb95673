/*
 * Element-wise helpers for ONNX Runtime dense tensors: Slice copies a sub-block into a new tensor
 * and drops collapsed axes, while Equals, Mask and And compare or filter two float tensors
 * position by position over their flat buffers.
 */
using Microsoft.ML.OnnxRuntime.Tensors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolvaRio.Faces.Detection
{
    public static class TensorExtensions
    {
        /// <summary>
        /// Ranges not supplied for trailing axes default to the full axis. Each output flat index
        /// is decoded into coordinates with the result strides, shifted by the range starts, then
        /// re-encoded with the source strides. Example: source [2,3] with ranges 1..2 and full
        /// gives result [1,3]; i=2 decodes to (0,2), shifts to (1,2), and reads source offset
        /// 1*3+2=5.
        /// </summary>
        public static DenseTensor<T> Slice<T>(this DenseTensor<T> tensor, params SliceRange[] ranges)
        {
            List<(int Start, int Length, bool Squeeze)> slices = new();
            List<int> result_dims = new();

            for (int i = 0; i < tensor.Dimensions.Length; i++)
            {
                SliceRange range = i < ranges.Length ? ranges[i] : new SliceRange(..);
                // An axis whose range starts and ends at the same index is only dropped in the
                // final reshape, not during the copy.
                bool squeeze = range.Start.Equals(range.End);
                int dimensionLength = tensor.Dimensions[i];
                var (offset_start, length) = range.GetOffsetAndLength(dimensionLength);
                slices.Add((offset_start, length, squeeze));
                result_dims.Add(length);
            }

            // If every axis is squeezed, the shape becomes [1] instead of rank zero.
            int[] reshape = result_dims.Where((dim, i) => !slices[i].Squeeze).ToArray();

            if(reshape.Length == 0)
                reshape = new[] { 1 };

            DenseTensor<T> result = new((ReadOnlySpan<int>)result_dims.ToArray());

            for (int i = 0; i < result.Length; i++)
            {
                int[] fromIndex = new int[result.Dimensions.Length];

                var c_vol = 0;

                for (int dim = 0; dim < result.Dimensions.Length; dim++)
                {
                    var curr_vol = result.Strides[dim];

                    if (dim != result.Dimensions.Length - 1)
                        fromIndex[dim] = ((i / curr_vol) % result.Dimensions[dim]);
                    else
                        fromIndex[dim] = (i % result.Dimensions[dim]);

                    fromIndex[dim] += slices[dim].Start;
                }

                // The last coordinate is added without a stride, so the source's last-axis stride
                // must be 1.
                for (var dim = 0; dim < fromIndex.Length; dim++)
                {
                    if (dim < fromIndex.Length - 1)
                    {
                        int dim_vol = tensor.Strides[dim];
                        c_vol += fromIndex[dim] * dim_vol;
                    }
                    else
                        c_vol += fromIndex[dim];
                }

                result.Buffer.Span[i] = tensor.Buffer.Span[c_vol];
            }

            return (DenseTensor<T>)result.Reshape(reshape);
        }

        /// <summary>
        /// The result takes left's shape, and right is read at the same flat index, so it needs at
        /// least as many elements.
        /// </summary>
        public static DenseTensor<bool> Equals(this DenseTensor<float> left, DenseTensor<float> right)
        {
            DenseTensor<bool> result = new(left.Dimensions);

            for (var i = 0; i < result.Length; i++)
            {
                result.Buffer.Span[i] = left.Buffer.Span[i] == right.Buffer.Span[i];
            }

            return result;
        }

        /// <summary>
        /// Positions where the mask is false keep the new tensor's default value of 0.
        /// </summary>
        public static DenseTensor<float> Mask(this DenseTensor<float> left, DenseTensor<bool> right)
        {
            DenseTensor<float> result = new(left.Dimensions);

            for (var i = 0; i < result.Length; i++)
            {
                if(right.Buffer.Span[i])
                    result.Buffer.Span[i] = left.Buffer.Span[i];
            }

            return result;
        }

        /// <summary>
        /// Keeps left's value only where both tensors hold equal values and leaves 0 elsewhere, so
        /// it tests equality, not truthiness.
        /// </summary>
        public static DenseTensor<float> And(this DenseTensor<float> left, DenseTensor<float> right)
        {
            DenseTensor<float> result = new(left.Dimensions);

            for (var i = 0; i < result.Length; i++)
            {
                if(left.Buffer.Span[i] == right.Buffer.Span[i])
                    result.Buffer.Span[i] = left.Buffer.Span[i];
            }

            return result;
        }
    }
}
