using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace DalviVia.UI
{
    /// <summary>
    /// Spinning line progress indicator, animated frame by frame
    /// over the lines of its canvas.
    /// </summary>
    public partial class WhiteSpinner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WhiteSpinner" /> class.
        /// </summary>
        public WhiteSpinner()
        {
            InitializeComponent();
            KeyTime frameTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0));

            // create frames dynamically to allow more child objects
            int count = canvas.Children.Count;
            // With eight lines, frames sit at 0 to 7 seconds and the cycle lasts 8 seconds.
            frameAnim.Duration = new Duration(TimeSpan.FromSeconds(count));  // 1 second per frame
            for (int i = 0; i < count; i++)
            {
                var frame = new Frame();
                frameAnim.Frames.Add(frame);
                frame.KeyTime = frameTime;
                frameTime = KeyTime.FromTimeSpan(frameTime.TimeSpan + TimeSpan.FromSeconds(1));

                // spinning line
                frame.Add(new Setter(Line.Y2Property, "-14", ((Line)canvas.Children[(i + count - 1) % count]).Name));
                frame.Add(new Setter(Line.Y2Property, "-16", ((Line)canvas.Children[(i + 0) % count]).Name));
                frame.Add(new Setter(Line.Y2Property, "-14", ((Line)canvas.Children[(i + 1) % count]).Name));

                // line opacity
                frame.Add(new Setter(OpacityProperty, "0.2", ((Line)canvas.Children[(i + count - 4) % count]).Name));
                // Lines i-3 to i stay bright as a trail and line i-4 is dimmed. At least four Line
                // children are needed, or the index goes negative.
                frame.Add(new Setter(OpacityProperty, "1", ((Line)canvas.Children[(i + 0) % count]).Name));
                frame.Add(new Setter(OpacityProperty, "0.2", ((Line)canvas.Children[(i + 1) % count]).Name));
            }
            frameAnim.Render();
        }
    }
}
