using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace DalviVia.UI.ProgressControls
{
    /// <summary>
    /// Spinning line progress indicator, animated frame by frame
    /// over the lines of its canvas.
    /// </summary>
    public partial class Spinner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Spinner" /> class.
        /// </summary>
        public Spinner()
        {
            InitializeComponent();
            KeyTime frameTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0));

            // create frames dynamically to allow more child objects
            int count = canvas.Children.Count;
            // Eight lines give frames at 0 to 7 seconds and an 8 second cycle.
            frameAnim.Duration = new Duration(TimeSpan.FromSeconds(count));  // 1 second per frame
            for (int i = 0; i < count; i++)
            {
                Frame frame = new Frame();
                frameAnim.Frames.Add(frame);
                frame.KeyTime = frameTime;
                frameTime = KeyTime.FromTimeSpan(frameTime.TimeSpan + TimeSpan.FromSeconds(1));

                // spinning line
                frame.Add(new Setter(Line.Y2Property, "-14", ((Line)canvas.Children[(i + count - 1) % count]).Name));
                frame.Add(new Setter(Line.Y2Property, "-16", ((Line)canvas.Children[(i + 0) % count]).Name));
                frame.Add(new Setter(Line.Y2Property, "-14", ((Line)canvas.Children[(i + 1) % count]).Name));

                // line opacity
                frame.Add(new Setter(OpacityProperty, "0.2", ((Line)canvas.Children[(i + count - 4) % count]).Name));
                // The four most recent lines stay at full opacity and line i-4 fades; every child
                // must be a Line and there must be at least four.
                frame.Add(new Setter(OpacityProperty, "1", ((Line)canvas.Children[(i + 0) % count]).Name));
                frame.Add(new Setter(OpacityProperty, "0.2", ((Line)canvas.Children[(i + 1) % count]).Name));
            }
            frameAnim.Render();
        }
    }
}
