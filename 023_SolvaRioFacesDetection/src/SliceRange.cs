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
        public static implicit operator SliceRange(int index) => new(index);
        public static implicit operator SliceRange(Index index) => new(index);
        public static implicit operator SliceRange(Range range) => new(range);
    }
}
