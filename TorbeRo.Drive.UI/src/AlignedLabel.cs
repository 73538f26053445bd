/*
 * A label-style control that paints its own text at one of nine ContentAlignment positions while
 * the area behind it comes from the parent. The horizontal part of the alignment is stored in a
 * shared StringFormat. The vertical part is applied by measuring the text and placing
 * textRectangle at the top, middle or bottom of the client area. Changes to alignment, text, font,
 * visibility, location or enabled state recompute what they affect, then invalidate the parent's
 * area under the control before the control itself. This way the background is repainted before
 * the text is drawn over it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public partial class AlignedLabel : Control
{
    /// <summary>
    /// Read by both UpdateAlignment and UpdateTextRectangle, so both must run again whenever it
    /// changes.
    /// </summary>
    private ContentAlignment textAlign = ContentAlignment.TopLeft;

    /// <summary>
    /// Only Alignment (horizontal) is ever set on this format; vertical placement is done by
    /// textRectangle instead. Disposed in Dispose.
    /// </summary>
    private StringFormat stringFormat = new StringFormat();

    /// <summary>
    /// Always spans the full client width and is as tall as the measured text; OnPaint draws into
    /// it.
    /// </summary>
    private Rectangle textRectangle = new Rectangle(0, 0, 0, 0);
    private Color disabledColor = SystemColors.GrayText;

    public AlignedLabel()
    {
        InitializeComponent();

        // With Opaque set the control paints no background of its own, so what shows behind the
        // text depends on the parent being invalidated first.
        SetStyle(ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
    }

    public ContentAlignment TextAlign
    {
        get
        {
            return textAlign;
        }
        set
        {
            // Order matters: the format and rectangle must be current before the repaint that the
            // two invalidations trigger.
            textAlign = value;
            UpdateAlignment();
            UpdateTextRectangle();
            InvalidateParentArea();
            Invalidate();
        }
    }

    private void UpdateAlignment()
    {
        switch (textAlign)
        {
            case ContentAlignment.BottomLeft:
            case ContentAlignment.MiddleLeft:
            case ContentAlignment.TopLeft:
                stringFormat.Alignment = StringAlignment.Near;
                break;

            case ContentAlignment.BottomCenter:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.TopCenter:
                stringFormat.Alignment = StringAlignment.Center;
                break;

            case ContentAlignment.BottomRight:
            case ContentAlignment.MiddleRight:
            case ContentAlignment.TopRight:
                stringFormat.Alignment = StringAlignment.Far;
                break;
        }
    }

    private void UpdateTextRectangle()
    {
        var graphics = CreateGraphics();
        // Passing the client width makes MeasureString wrap the text, so sizeF.Height is the
        // height of all wrapped lines.
        var sizeF = graphics.MeasureString(Text, Font, ClientRectangle.Width);
        switch (textAlign)
        {
            case ContentAlignment.BottomCenter:
            case ContentAlignment.BottomLeft:
            case ContentAlignment.BottomRight:
                // Example: client height 40 and text height 16 give y = 24 for Bottom and
                // (40-16)/2 = 12 for Middle. Text taller than the client gives a negative y, so
                // the top lines fall outside.
                textRectangle = new Rectangle(0, ClientRectangle.Height - (int)sizeF.Height, ClientRectangle.Width,
                    (int)sizeF.Height);
                break;

            case ContentAlignment.MiddleCenter:
            case ContentAlignment.MiddleLeft:
            case ContentAlignment.MiddleRight:
                textRectangle = new Rectangle(0, (ClientRectangle.Height - (int)sizeF.Height)/2, ClientRectangle.Width,
                    (int)sizeF.Height);
                break;

            case ContentAlignment.TopCenter:
            case ContentAlignment.TopLeft:
            case ContentAlignment.TopRight:
                textRectangle = new Rectangle(0, 0, ClientRectangle.Width, (int)sizeF.Height);
                break;
        }
        graphics.Dispose();
    }

    /// <summary>
    /// Invalidates the parent's region at this control's bounds, including child controls, so the
    /// parent redraws what lies beneath. Does nothing when there is no parent.
    /// </summary>
    public virtual void InvalidateParentArea()
    {
        if (Parent == null)
        {
            return;
        }
        var rectangle = new Rectangle(Location, Size);
        Parent.Invalidate(rectangle, true);
    }

    /// <summary>
    /// One-shot handler: after the parent's first paint the label repaints itself on top, then
    /// unsubscribes.
    /// </summary>
    private void Parent_Paint(object sender, PaintEventArgs e)
    {
        Invalidate();
        Parent.Paint -= Parent_Paint;
    }

    protected override CreateParams CreateParams
    {
        get
        {
            var createParams = base.CreateParams;
            createParams.ExStyle |= 0x20;
            return createParams;
        }
    }

    protected override void InitLayout()
    {
        base.InitLayout();
        UpdateAlignment();
        UpdateTextRectangle();
        // Hooks the parent's next paint so the label is redrawn once the parent background exists.
        Parent.Paint += Parent_Paint;
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        UpdateTextRectangle();
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
        var color = ForeColor;
        // Disabled text uses the system GrayText colour instead of ForeColor.
        if (!Enabled) color = disabledColor;
        var solidBrush = new SolidBrush(color);
        pe.Graphics.DrawString(Text, Font, solidBrush, textRectangle, stringFormat);
        solidBrush.Dispose();
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged(e);
        InvalidateParentArea();
        Invalidate();
    }

    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged(e);
        UpdateTextRectangle();
        InvalidateParentArea();
        Invalidate();
    }

    protected override void OnParentChanged(EventArgs e)
    {
        base.OnParentChanged(e);
        InvalidateParentArea();
        Invalidate();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);

        UpdateAlignment();
        UpdateTextRectangle();
        InvalidateParentArea();
        Invalidate();
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        UpdateAlignment();
        UpdateTextRectangle();
        InvalidateParentArea();
        Invalidate();
    }

    /// <summary>
    /// textRectangle is relative to the client area, so moving the control needs only repainting,
    /// not remeasuring.
    /// </summary>
    protected override void OnLocationChanged(EventArgs e)
    {
        base.OnLocationChanged(e);

        InvalidateParentArea();
        Invalidate();
    }
}
