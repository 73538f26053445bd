/*
 * A ListView with double buffering switched on at construction to reduce repaint flicker.
 */
using System.Windows.Forms;

public class BufferedListView : ListView
{
    public BufferedListView()
    {
        DoubleBuffered = true;
    }
}
