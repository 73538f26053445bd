/*
 * A combo box that draws an image from an image list beside each item's text. The item methods
 * keep a dictionary from item to image index in step with the Items collection, and OnDrawItem
 * looks up the item being painted in that dictionary to pick its image. Items added straight
 * through Items get no entry and are drawn as text only. Text always starts one pixel past the
 * image list's image width, so rows line up whether or not an image is drawn.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

public class ImageComboBox : ComboBox
{
    public ImageList GetImageList()
    {
        return m_imageList;
    }

    public void SetImageList(ImageList imageList)
    {
        m_imageList = imageList;
    }

    /// <summary>
    /// OnDrawItem draws from this list, and SetImageList replaces it. Its image width sets the text
    /// indent for every row.
    /// </summary>
    private ImageList m_imageList = new ImageList();
    /// <summary>
    /// Keyed by the item's own equality, so two equal items share one entry and one image index.
    /// </summary>
    private readonly Dictionary<object, int> m_itemImages = new Dictionary<object, int>();

    #region Constructor
    public ImageComboBox()
    {
        // Owner-draw with a fixed height makes the control call OnDrawItem for each row, which is
        // where the images are painted.
        this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
    }
    #endregion

    #region Public Functions
    public void AddItem(object item, int imageIndex)
    {
        // An item that is already mapped only has its index overwritten, and it is still added to
        // Items again.
        if (m_itemImages.ContainsKey(item))
        {
            m_itemImages[item] = imageIndex;
        }
        else
        {
            m_itemImages.Add(item, imageIndex);
        }
        this.Items.Add(item);
        return;
    }

    public void RemoveItemAt(int index)
    {
        // An index out of range returns quietly instead of throwing.
        if (index < 0 || index > this.Items.Count - 1)
        {
            return;
        }
        // The map entry is removed before the item leaves Items, because afterwards the index no
        // longer reaches that item.
        m_itemImages.Remove(this.Items[index]);
        this.Items.RemoveAt(index);
        return;
    }

    public void ReplaceItemAt(int index, object item, int imageIndex)
    {
        // The old item's entry is dropped first, so the slot's image follows the new item.
        m_itemImages.Remove(this.Items[index]);
        if (m_itemImages.ContainsKey(item))
        {
            m_itemImages[item] = imageIndex;
        }
        else
        {
            m_itemImages.Add(item, imageIndex);
        }
        this.Items[index] = item;
    }

    public void InsertItem(int index, object item, int imageIndex)
    {
        if (m_itemImages.ContainsKey(item))
        {
            m_itemImages[item] = imageIndex;
        }
        else
        {
            m_itemImages.Add(item, imageIndex);
        }
        this.Items.Insert(index, item);
        return;
    }

    public void ClearItems()
    {
        m_itemImages.Clear();
        this.Items.Clear();
        return;
    }
    #endregion


    #region Protected functions
    protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
    {
        e.DrawBackground();
        e.DrawFocusRectangle();
        SolidBrush textBrush, backBrush;
        // A disabled control draws with system colours instead of the colours from the event.
        if (this.Enabled)
        {
            textBrush = new SolidBrush(e.ForeColor);
            backBrush = new SolidBrush(e.BackColor);
        }
        else
        {
            textBrush = new SolidBrush(SystemColors.InactiveCaption);
            backBrush = new SolidBrush(SystemColors.Control);
        }
        // Each brush is disposed in its own finally block, so both are released even if drawing
        // throws.
        SolidBrush solidBrush = textBrush;
        try
        {
            SolidBrush solidBrush2 = backBrush;
            try
            {
                // Index -1 is the edit area with no item; the control's Text is drawn there with
                // the same indent as a row.
                if (e.Index < 0)
                {
                    e.Graphics.FillRectangle(backBrush, e.Bounds);
                    e.Graphics.DrawString(this.Text, e.Font, textBrush, (float)(e.Bounds.Left + m_imageList.ImageSize.Width + 1), (float)(e.Bounds.Top + 1));
                }
                else
                {
                    e.Graphics.FillRectangle(backBrush, e.Bounds);
                    if (m_itemImages.ContainsKey(Items[e.Index]))
                    {
                        var ID = m_itemImages[Items[e.Index]];
                        // An index outside 0 to Count-1 skips the image but still draws the text;
                        // with 3 images, an index of 3 or -1 gives text only.
                        if (GetImageList().Images.Count > ID && ID > -1)
                        {
                            GetImageList().Draw(e.Graphics, e.Bounds.Left, e.Bounds.Top, ID);
                        }
                        e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, textBrush, (float)(e.Bounds.Left + m_imageList.ImageSize.Width+1), (float)(e.Bounds.Top + 1));

                    }
                    else
                    {
                        e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, textBrush, (float)(e.Bounds.Left + m_imageList.ImageSize.Width + 1), (float)(e.Bounds.Top + 1));
                    }
                 
                }
                base.OnDrawItem(e);

            }
            finally
            {
                if (solidBrush2 != null)
                {
                    ((System.IDisposable)solidBrush2).Dispose();
                }
            }
        }
        finally
        {
            if (solidBrush != null)
            {
                ((System.IDisposable)solidBrush).Dispose();
            }
        }
    }
    #endregion

}
