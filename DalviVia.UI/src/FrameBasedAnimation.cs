using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;

namespace DalviVia.UI
{
    /// <summary>
    /// An invisible element that animates the elements of its name scope frame by frame: at each
    /// frame's key time the frame's setters are applied to the elements named by their TargetName,
    /// and the whole sequence repeats every <see cref="Duration" />. A value set by one frame stays
    /// until a later frame sets the same property of the same element again, also across the
    /// start of the next cycle.
    /// </summary>
    public class FrameBasedAnimation : FrameworkElement
    {
        private Storyboard _storyboard;

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameBasedAnimation" /> class. The element
        /// takes no room; the animation runs while it is loaded.
        /// </summary>
        public FrameBasedAnimation()
        {
            Visibility = Visibility.Collapsed;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Gets or sets the length of one cycle. When it is not a time span, a cycle ends at the
        /// latest frame given as a time span.
        /// </summary>
        public Duration Duration { get; set; } = Duration.Automatic;

        /// <summary>
        /// Gets the frames of one cycle.
        /// </summary>
        public Collection<Frame> Frames { get; } = new Collection<Frame>();

        /// <summary>
        /// Builds the animation from <see cref="Frames" /> and starts it (at once when the element
        /// is loaded, otherwise when it gets loaded). Call it again after changing the frames.
        /// Throws InvalidOperationException when a setter names no element of the name scope.
        /// </summary>
        public void Render()
        {
            _storyboard?.Stop(this);

            TimeSpan cycle = Duration.HasTimeSpan
                ? Duration.TimeSpan
                : Frames.Where(f => f.KeyTime.Type == KeyTimeType.TimeSpan).Select(f => f.KeyTime.TimeSpan).DefaultIfEmpty(TimeSpan.Zero).Max();

            // One track per element and property, holding the value set at each time; a later
            // frame or setter at the same time overrides an earlier one.
            var tracks = new Dictionary<Tuple<DependencyObject, DependencyProperty>, SortedDictionary<TimeSpan, object>>();
            for (int i = 0; i < Frames.Count; i++)
            {
                TimeSpan time = ResolveTime(Frames[i].KeyTime, i, Frames.Count, cycle);
                foreach (Setter setter in Frames[i])
                {
                    DependencyObject target = string.IsNullOrEmpty(setter.TargetName) ? null : FindName(setter.TargetName) as DependencyObject;
                    if (target == null)
                    {
                        throw new InvalidOperationException("FrameBasedAnimation: no element named \"" + setter.TargetName + "\" to set " + setter.Property?.Name + " on.");
                    }

                    var key = Tuple.Create(target, setter.Property);
                    SortedDictionary<TimeSpan, object> values;
                    if (!tracks.TryGetValue(key, out values))
                    {
                        values = new SortedDictionary<TimeSpan, object>();
                        tracks.Add(key, values);
                    }

                    values[time] = ConvertValue(setter.Property, setter.Value);
                }
            }

            var storyboard = new Storyboard { Duration = Duration, RepeatBehavior = RepeatBehavior.Forever };
            foreach (var track in tracks)
            {
                var animation = new ObjectAnimationUsingKeyFrames();
                // At the start of a cycle an element keeps the value the previous cycle left.
                if (!track.Value.ContainsKey(TimeSpan.Zero))
                {
                    animation.KeyFrames.Add(new DiscreteObjectKeyFrame(track.Value.Last().Value, KeyTime.FromTimeSpan(TimeSpan.Zero)));
                }

                foreach (var value in track.Value)
                {
                    animation.KeyFrames.Add(new DiscreteObjectKeyFrame(value.Value, KeyTime.FromTimeSpan(value.Key)));
                }

                Storyboard.SetTarget(animation, track.Key.Item1);
                Storyboard.SetTargetProperty(animation, new PropertyPath(track.Key.Item2));
                storyboard.Children.Add(animation);
            }

            _storyboard = storyboard;
            if (IsLoaded)
            {
                _storyboard.Begin(this, true);
            }
        }

        /// <summary>
        /// Places a frame's key time within the cycle.
        /// </summary>
        private static TimeSpan ResolveTime(KeyTime keyTime, int index, int count, TimeSpan cycle)
        {
            switch (keyTime.Type)
            {
                case KeyTimeType.TimeSpan:
                    return keyTime.TimeSpan;
                case KeyTimeType.Percent:
                    return TimeSpan.FromTicks((long)(cycle.Ticks * keyTime.Percent));
                default:
                    return TimeSpan.FromTicks(cycle.Ticks * index / count);
            }
        }

        /// <summary>
        /// Setter values given as text ("-14", "0.2") are converted to the property's type, as XAML
        /// would convert them.
        /// </summary>
        private static object ConvertValue(DependencyProperty property, object value)
        {
            var text = value as string;
            if (text == null || property.PropertyType.IsAssignableFrom(typeof(string)))
            {
                return value;
            }

            return TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(text);
        }

        /// <summary>
        /// Starts the rendered animation when the element enters a tree.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _storyboard?.Begin(this, true);
        }

        /// <summary>
        /// Stops the animation when the element leaves the tree, so no clock keeps running for it.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _storyboard?.Stop(this);
        }
    }
}
