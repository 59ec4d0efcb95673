/*
 * Describes a rectangle by its X and Y position and its width and height; the parameterless
 * constructor leaves all four at zero.
 */
using System;

namespace SolvaRio.Authentication {
    [Serializable]
    public class ImageFrame {

        public ImageFrame(int x, int y, int width, int height) {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public ImageFrame() {
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
