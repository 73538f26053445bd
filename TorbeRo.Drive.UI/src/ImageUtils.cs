using System;
using System.Drawing;
using System.Drawing.Imaging;
using App.Text;

/// <summary>
/// Static helper methods for image manipulation
/// </summary>
public static class ImageUtils
{
    /// <summary>
    /// Desaturates supplied image and returns result
    /// </summary>
    public static Bitmap ToGrayscale(Bitmap original)
    {
        //create a blank bitmap the same size as original
        Bitmap newBitmap = new Bitmap(original.Width, original.Height);

        //get a graphics object from the new image
        Graphics g = Graphics.FromImage(newBitmap);

        //create the grayscale ColorMatrix
        ColorMatrix colorMatrix = new ColorMatrix(
           new float[][] 
          {
             new float[] {.3f, .3f, .3f, 0, 0},
             new float[] {.59f, .59f, .59f, 0, 0},
             new float[] {.11f, .11f, .11f, 0, 0},
             new float[] {0, 0, 0, 1, 0},
             new float[] {0, 0, 0, 0, 1}
          });

        //create some image attributes
        ImageAttributes attributes = new ImageAttributes();

        //set the color matrix attribute
        attributes.SetColorMatrix(colorMatrix);

        //draw the original image on the new image
        //using the grayscale color matrix
        g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
           0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);

        //dispose the Graphics object
        g.Dispose();

        // The caller owns the returned bitmap and must dispose it. The original is left unchanged.
        return newBitmap;
    }

    /// <summary>
    /// Null or empty input returns false without evaluating the pattern.
    /// </summary>
    public static bool MatchesPattern(string email)
    {
        if (string.IsNullOrEmpty(email))
        {
            return false;
        }

        System.Text.RegularExpressions.Regex emailExp = new System.Text.RegularExpressions.Regex(StringTable.GetText113(),
                                                                                                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        return emailExp.IsMatch(email);
    }


    public static void OpenUrl(string website)
    {
        if (string.IsNullOrEmpty(website))
            return;
        
        // Starts the link on a separate thread so that a slow shell launch doesn't block the
        // caller. Failures are logged; no one on that thread could handle them.
        System.Threading.Thread th = new System.Threading.Thread(() =>
                                            {
                                                try
                                                {
                                                    System.Diagnostics.Process.Start(website);
                                                }
                                                catch (Exception e)
                                                {
                                                    DiagnosticLog.LogError((object)string.Format(StringTable.GetText114(), website), e);
                                                }
                                            });

        th.Start();
    }
}
