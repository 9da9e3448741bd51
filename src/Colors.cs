/*
 * Builds two fixed color palettes once, in the static constructor, and hands out one of them
 * according to a requested count. The basic list holds fifteen named colors. The advanced list
 * holds fifty colors made by stepping the hue around the color wheel in sixteen slices, then
 * lowering saturation and brightness on each further pass. HsvToRgb and Clamp turn each HSV triple
 * into 0-255 RGB components.
 */
namespace CyroRel.Core
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public static class Colors
    {
        static private List<Color> lsBasicColors = new List<Color>();
        static private List<Color> lsAdvancedColors = new List<Color>();

        static Colors()
        {
            // Fill the basic line colors with 15 colors.
            lsBasicColors.Add(Color.Blue);
            lsBasicColors.Add(Color.Green);
            lsBasicColors.Add(Color.Red);
            lsBasicColors.Add(Color.Olive);
            lsBasicColors.Add(Color.Gray);
            lsBasicColors.Add(Color.Purple);
            lsBasicColors.Add(Color.Maroon);
            lsBasicColors.Add(Color.Navy);
            lsBasicColors.Add(Color.Teal);
            lsBasicColors.Add(Color.Yellow);
            lsBasicColors.Add(Color.Lime);
            lsBasicColors.Add(Color.Silver);
            lsBasicColors.Add(Color.Magenta);
            lsBasicColors.Add(Color.Cyan);
            lsBasicColors.Add(Color.Black);

            #region Advanced Line Colors


            double ang_add = 16;	/* how many slices to make from the color-wheel */
            double ang_to = 345;
            // The multiply and divide by ang_add cancel, so the step is 345 / 16 = 21.5625
            // degrees, which puts hue i at 0, 21.56 and so on, up to 323.44 for i = 15.
            double ang_step = ((ang_to * ang_add / ang_add) / ang_add);

            double sat_add = 50;
            double sat_from = 1;
            double sat_to = 0.25;
            // (1 - 0.25) / (50 / 16) = 0.24 less saturation on each pass of sixteen hues.
            double sat_step = ((1.0 - sat_to) / (sat_add / ang_add));

            double val_add = 50;
            double val_from = 1;
            double val_to = 0.25;
            // The value step equals the saturation step, and the HsvToRgb call below scales both by
            // the pass count sat, so saturation and brightness fall together.
            double val_step = ((1.0 - val_to) / (val_add / ang_add));

            // val counts colors added so far and sat counts passes; 50 is reached after passes 0,
            // 1 and 2 (48 colors) plus two colors of pass 3, whose saturation and value are 1 -
            // 0.24 * 3 = 0.28.
            double sat = 0, val = 0;
            do
            {
                for (int i = 0; i < ang_add; ++i)
                {
                    int r, g, b;
                    HsvToRgb(i * ang_step, sat_from - (sat_step * sat), val_from - (val_step * sat), out r, out g, out b);
                    lsAdvancedColors.Add(Color.FromArgb(r, g, b));

                    ++val;
                    // Breaking at exactly 50 leaves the hue loop early, and the while test then
                    // ends the outer loop as well.
                    if (val == val_add)
                        break;
                }
                ++sat;
            }
            while (val != val_add);
            #endregion

        }

        /// <summary>
        /// Returns a list of 15 or 50 colors based on count.
        /// </summary>
        static public List<Color> GetColorList(int nCount)
        {
            // Any count above 15 gets the fifty-color list, even counts beyond 50. The list
            // returned is the shared field itself, so a caller that changes it changes it for
            // later callers.
            if (nCount <= 15)
                return lsBasicColors;
            return lsAdvancedColors;
        }


        /// <summary>
        /// Converts HSV (Hue / Saturation / Value) colors in RGB colors.
        /// </summary>
        static private void HsvToRgb(double h, double S, double V, out int r, out int g, out int b)
        {
            // Hue is wrapped into 0 up to but not including 360, so -30 becomes 330 and the sector
            // index below falls in 0 to 5.
            double H = h;
            while (H < 0) { H += 360; };
            while (H >= 360) { H -= 360; };

            double R, G, B;
            if (V <= 0)
            { R = G = B = 0; }
            else if (S <= 0)
            {
                R = G = B = V;
            }
            else
            {
                // Worked example: H = 90, S = 1 and V = 1 give hf = 1.5, i = 1, f = 0.5 and qv =
                // 0.5, so case 1 yields R = 0.5, G = 1, B = 0. These become 127, 255 and 0,
                // because the int cast truncates 127.5.
                double hf = H / 60.0;
                int i = (int)Math.Floor(hf);
                double f = hf - i;
                double pv = V * (1 - S);
                double qv = V * (1 - S * f);
                double tv = V * (1 - S * (1 - f));
                switch (i)
                {
                    case 0: { R = V; G = tv; B = pv; break; }
                    case 1: { R = qv; G = V; B = pv; break; }
                    case 2: { R = pv; G = V; B = tv; break; }
                    case 3: { R = pv; G = qv; B = V; break; }
                    case 4: { R = tv; G = pv; B = V; break; }
                    case 5: { R = V; G = pv; B = qv; break; }
                    case 6: { R = V; G = tv; B = pv; break; }
                    case -1: { R = V; G = pv; B = qv; break; }
                    default: { R = G = B = V; break; }
                }
            }
            r = Clamp((int)(R * 255.0));
            g = Clamp((int)(G * 255.0));
            b = Clamp((int)(B * 255.0));
        }

        /// <summary>
        /// Clamp a value to 0-255.
        /// </summary>
        private static int Clamp(int i)
        {
            if (i < 0) return 0;
            if (i > 255) return 255;
            return i;
        }
    }

}
