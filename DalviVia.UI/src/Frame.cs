using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Animation;

namespace DalviVia.UI
{
    /// <summary>
    /// One step of a <see cref="FrameBasedAnimation" />: the setters it holds are applied, each to
    /// the element named by its TargetName, when the animation reaches <see cref="KeyTime" />.
    /// </summary>
    public class Frame : Collection<Setter>
    {
        /// <summary>
        /// Gets or sets the time of this step within the animation's cycle. A time span is taken
        /// as it is, a percentage of the animation's Duration; Uniform (the default) and Paced
        /// spread the frames evenly over the cycle in the order they were added.
        /// </summary>
        public KeyTime KeyTime { get; set; }
    }
}
