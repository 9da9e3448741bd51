namespace CyroRel.Core
{
    using System.Drawing;

    public static class ImageMethods
    {
        /// <summary>
        /// Create a horizontal line in ttl. check colors.
        /// </summary>
        /// <param name="clrLineColor">The color of the drawn line.</param>
        /// <param name="szImageSize">The NWidth and nHeight of the line.</param>
        /// <returns>Returns the image of the CheckLine.</returns>
        public static Image CreateCheckLineImage(Color clrLineColor, Size szImageSize)
        {
            // Width and height must be positive for the Bitmap constructor. The caller owns the
            // returned image and is responsible for disposing it.
            Bitmap imgCheckLine = new Bitmap(szImageSize.Width, szImageSize.Height);
            using (Graphics g = Graphics.FromImage(imgCheckLine))
            using (Pen penLine = new Pen(clrLineColor, 2.0f))
            {
                // A 2-pixel line across the full width at half the height, for example at y = 5 for a
                // height of 11.
                g.DrawLine(penLine, new Point(0, (szImageSize.Height / 2)), new Point(szImageSize.Width, (szImageSize.Height / 2)));
            }
            return imgCheckLine;
        }
    }
}
