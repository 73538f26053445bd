/*
 * Swallows mouse-wheel input while the list is closed, so scrolling cannot change the selection;
 * the wheel works normally once dropped down.
 */
using System.Windows.Forms;

public class WheelGuardComboBox : ImageComboBox
{
    protected override void OnMouseWheel(MouseEventArgs e)
    {
        if (!DroppedDown && e is HandledMouseEventArgs)
        {
            ((HandledMouseEventArgs)e).Handled = true;
            return;
        }
        base.OnMouseWheel(e);
    }
}
