using System;

namespace SolvaRio.Faces.Detection
{
    /// <summary>
    /// Describes one axis of a tensor slice, either a single index or a range.
    /// </summary>
    public class SliceRange
    {
        public bool IsIndex { get; }

        private readonly Range _range;

        public SliceRange(int index) : this(new Index(index))
        {
        }

        public SliceRange(Range range)
        {
            _range = range;
        }
        public SliceRange(Index index)
        {
            // A single index is stored as an empty range from index to itself, with IsIndex
            // marking it apart from a real range.
            _range = new Range(index, index);
            IsIndex = true;
        }

        /// <summary>
        /// Where the range starts; for a single index, the index.
        /// </summary>
        public Index Start => _range.Start;

        /// <summary>
        /// Where the range ends (exclusive); for a single index, the index again, which is how a
        /// slice knows to drop that dimension.
        /// </summary>
        public Index End => _range.End;

        /// <summary>
        /// Offset and length within a dimension of the given size. A single index covers one
        /// element, e.g. index ^1 of 5 gives (4, 1); a range gives what System.Range gives.
        /// </summary>
        public (int Offset, int Length) GetOffsetAndLength(int length)
        {
            if (IsIndex)
                return (_range.Start.GetOffset(length), 1);
            return _range.GetOffsetAndLength(length);
        }

        public static implicit operator SliceRange(int index) => new(index);
        public static implicit operator SliceRange(Index index) => new(index);
        public static implicit operator SliceRange(Range range) => new(range);
    }
}
