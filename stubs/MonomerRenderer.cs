// Stand-in for the host's monomer renderer, which draws a monomer's structure. The structure
// drawing engine is not rebuilt: this draws the monomer's symbol and name on a white picture.
using System.Drawing;

internal static class MonomerRenderer
{
    public static unsafe Image Render(cceMonomerTemplate* monomer)
    {
        Bitmap picture = new Bitmap(300, 300);
        using (Graphics graphics = Graphics.FromImage(picture))
        using (Font symbolFont = new Font(FontFamily.GenericSansSerif, 48f))
        using (Font nameFont = new Font(FontFamily.GenericSansSerif, 12f))
        using (StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
        {
            graphics.Clear(Color.White);
            graphics.DrawEllipse(Pens.Black, 50, 30, 200, 200);
            graphics.DrawString(monomer->Symbol, symbolFont, Brushes.Black, new RectangleF(50, 30, 200, 200), centred);
            graphics.DrawString(monomer->Name, nameFont, Brushes.Black, new RectangleF(0, 240, 300, 50), centred);
        }
        return picture;
    }
}
