using System;
using System.Windows.Forms;

namespace MyContact
{
    /// <summary>
    /// A list column header that remembers the direction of its last sort.
    /// </summary>
    public class ColHeader : ColumnHeader
    {
        public bool ascending;

        public ColHeader(string text, int width, HorizontalAlignment align, bool asc)
        {
            this.Text = text;
            this.Width = width;
            this.TextAlign = align;
            this.ascending = asc;
        }
    }
}
