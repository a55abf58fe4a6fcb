using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The settings panel of the current tool, near the top right of the screen. Each row shows
    /// one setting as a uiQuickItem; a click on it opens the choices under it, and a click on a
    /// choice applies it. What it sets depends on FormatterStyle:
    /// Pen: the current pen's style, colour, width and dash (or, for a selected stroke, its
    /// colour, width and dash); Line: colour, width, dash, arrows and opacity of new lines or
    /// of the selected line; Shape: border, fill, width, dash and opacity of new shapes or of
    /// the selected shape; Cut: rectangle or polygon; Text: colour, size and style of the text
    /// box being edited. Stamp has no settings: nothing in the program stamps a picture. Changes
    /// to a selected object go through frmDrawSurfaceBase.ActionCommand(ActionType.ShapeProperty),
    /// so they can be undone.
    /// </summary>
    public class frmFormatter : Form
    {
        public enum FormatterType { Pen, Line, Shape, Stamp, Cut, Text }

        private const int RowWidth = 185;
        private const int RowHeight = 36;
        private const int Edge = 4;
        private const int HeaderHeight = 24;
        private static readonly Color[] Palette = { Color.Black, Color.White, Color.Red, Color.Orange, Color.Yellow, Color.Green, Color.Blue, Color.Purple, Color.Gray };
        private static readonly int[] Bolds = { 1, 2, 3, 5, 8, 12, 16 };
        private static readonly DashStyle[] Dashes = { DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot };
        private static readonly LineCap[] Arrows = { LineCap.Round, LineCap.ArrowAnchor };
        private static readonly float[] Alphas = { 1f, 0.75f, 0.5f, 0.25f };
        private static readonly CPen.PenStyles[] Styles = { CPen.PenStyles.MoPen, CPen.PenStyles.RainbowPen, CPen.PenStyles.StarPen, CPen.PenStyles.SmilePen, CPen.PenStyles.FlowerPen };
        private static readonly float[] FontSizes = { 12, 16, 20, 28, 36, 48, 72 };
        private static readonly string[] TitleKeys = { "frmFishEyeMenu.btn_pen", "frmFishEyeSubMenu.btn_bold3", "frmFishEyeMenu.btn_shape", "frmFishEyeSubMenu.btn_stamp", "frmFishEyeMenu.btn_cut", "frmFishEyeSubMenu.btn_textbox" };

        private readonly Label m_Header = new Label();
        private readonly List<Row> m_Rows = new List<Row>();
        private readonly List<Control> m_Retired = new List<Control>();
        private Row m_OpenRow;
        private IObject m_Object;
        private RichTextBox m_RichTextBox;
        private uiQuickItem m_PenColorHead;

        /// <summary>
        /// A setting: the item showing its value and the choices that open under it. A row
        /// without choices (a text style) applies itself when clicked.
        /// </summary>
        private class Row
        {
            public uiQuickItem Head;
            public List<uiQuickItem> Choices = new List<uiQuickItem>();
            public Action<uiQuickItem> Apply;
        }

        /// <summary>
        /// The look of a stroke, line or shape as the rows edit it.
        /// </summary>
        private class Look
        {
            public Color Border;
            public Color Fill;
            public int Bold;
            public float Alpha;
            public DashStyle Dash;
            public LineCap Start;
            public LineCap End;

            public Look Copy()
            {
                return (Look)MemberwiseClone();
            }
        }

        public frmFormatter()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            Name = "frmFormatter";
            Text = Name;
            BackColor = CV.FontVar.c230;
            ClientSize = new Size(RowWidth + 2 * Edge, HeaderHeight);
            m_Header.SetBounds(0, 0, ClientSize.Width, HeaderHeight);
            m_Header.BackColor = CV.FontVar.cheader;
            m_Header.ForeColor = Color.White;
            m_Header.TextAlign = ContentAlignment.MiddleLeft;
            Label close = new Label { Text = "×", ForeColor = Color.White, BackColor = CV.FontVar.cheader, TextAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand };
            close.SetBounds(ClientSize.Width - HeaderHeight, 0, HeaderHeight, HeaderHeight);
            close.Click += (sender, e) =>
            {
                IsShowSurface = false;
                Hide();
            };
            Controls.Add(close);
            Controls.Add(m_Header);
            ShapeBorderColor = Color.Black;
            ShapeFillColor = Color.Empty;
            ShapeBold = 3;
            ShapeAlpha = 1f;
            ShapeDashStyle = DashStyle.Solid;
            ShapeLineCapStart = LineCap.Round;
            ShapeLineCapEnd = LineCap.Round;
            ChangeFormatter(FormatterType.Pen);
        }

        public FormatterType FormatterStyle { get; set; }

        /// <summary>
        /// Whether the panel is wanted on screen. While it is off, Show (as the menus call it for
        /// every overlay) leaves the panel hidden.
        /// </summary>
        public bool IsShowSurface { get; set; }

        /// <summary>
        /// The look of new lines and shapes.
        /// </summary>
        public Color ShapeBorderColor { get; set; }
        public Color ShapeFillColor { get; set; }
        public int ShapeBold { get; set; }
        public float ShapeAlpha { get; set; }
        public DashStyle ShapeDashStyle { get; set; }
        public LineCap ShapeLineCapStart { get; set; }
        public LineCap ShapeLineCapEnd { get; set; }

        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(value && IsShowSurface);
        }

        /// <summary>
        /// Switches to the settings of another tool; a selected object is let go.
        /// </summary>
        public void ChangeFormatter(FormatterType type)
        {
            FormatterStyle = type;
            m_Object = null;
            m_OpenRow = null;
            Build();
        }

        public void ShowSurface()
        {
            IsShowSurface = true;
            Build();
            Show();
        }

        /// <summary>
        /// Back to the current pen: a selected object is let go and the rows show the pen.
        /// </summary>
        public void RecoverPen()
        {
            ClearObject();
        }

        public void ClearObject()
        {
            m_Object = null;
            Build();
        }

        /// <summary>
        /// Shows and edits the selected object: a stroke with the Pen rows, a line with the Line
        /// rows, a shape with the Shape rows. Any other object is let go.
        /// </summary>
        public void SetObject(IObject obj)
        {
            if (!(obj is CStroke || obj is CLine || obj is CShape))
            {
                ClearObject();
                return;
            }
            FormatterStyle = obj is CStroke ? FormatterType.Pen : obj is CLine ? FormatterType.Line : FormatterType.Shape;
            m_Object = obj;
            m_OpenRow = null;
            Build();
        }

        /// <summary>
        /// The text box the Text rows edit.
        /// </summary>
        public void SetRichTextBox(RichTextBox box)
        {
            m_RichTextBox = box;
            Build();
        }

        /// <summary>
        /// Shows color at a percent of opacity in the pen colour row.
        /// </summary>
        public void UpdateButton_PenColor(Color color, int a)
        {
            if (m_PenColorHead != null)
            {
                m_PenColorHead.BackColor = Color.FromArgb(a * 255 / 100, color);
                m_PenColorHead.StringData = Utilities.ColorMapping(color);
                m_PenColorHead.Invalidate();
            }
        }

        /// <summary>
        /// The list of choices closes once the pointer (screen point p) leaves the panel.
        /// </summary>
        public void CheckMouseEnter(Point p)
        {
            if (m_OpenRow != null && !Bounds.Contains(p))
            {
                m_OpenRow = null;
                LayoutRows();
            }
        }

        /// <summary>
        /// Makes the rows anew for the current style, object and values. The old items are only
        /// taken off the panel here (one of them may be the item being clicked) and are disposed
        /// on the next build.
        /// </summary>
        private void Build()
        {
            foreach (Control old in m_Retired)
            {
                old.Dispose();
            }
            m_Retired.Clear();
            foreach (Row row in m_Rows)
            {
                Controls.Remove(row.Head);
                m_Retired.Add(row.Head);
                foreach (uiQuickItem choice in row.Choices)
                {
                    Controls.Remove(choice);
                    m_Retired.Add(choice);
                }
            }
            m_Rows.Clear();
            m_PenColorHead = null;
            m_Header.Text = " " + CV.LanguageVar.LanguageManager.GetString(TitleKeys[(int)FormatterStyle]);
            Look look = ReadLook();
            switch (FormatterStyle)
            {
                case FormatterType.Pen:
                    if (m_Object == null)
                    {
                        CPen pen = CV.DrawVar.CurrentPen;
                        AddRow(new uiQuickItem(uiQuickItem.QuickItemType.PenStyle, pen.PenStyle, pen.PenStyle.ToString()), Choices(Styles, s => new uiQuickItem(uiQuickItem.QuickItemType.PenStyle, s, s.ToString()), s => s == pen.PenStyle),
                            item => pen.PenStyle = item.MyPenStyle);
                    }
                    m_PenColorHead = AddColorRow(look.Border, false, c => Edit(l => l.Border = c));
                    AddLookRows(look, false);
                    break;
                case FormatterType.Line:
                    AddColorRow(look.Border, false, c => Edit(l => l.Border = c));
                    AddLookRows(look, true);
                    break;
                case FormatterType.Shape:
                    AddColorRow(look.Border, false, c => Edit(l => l.Border = c));
                    AddColorRow(look.Fill, true, c => Edit(l => l.Fill = c));
                    AddLookRows(look, true);
                    break;
                case FormatterType.Cut:
                    AddRow(StringItem(CutName(CV.DrawVar.CutMode)), Choices((DrawVariable.CutType[])Enum.GetValues(typeof(DrawVariable.CutType)), t => StringItem(CutName(t)), t => t == CV.DrawVar.CutMode),
                        item => CV.DrawVar.CutMode = (DrawVariable.CutType)item.Tag);
                    break;
                case FormatterType.Text:
                    AddTextRows();
                    break;
            }
            LayoutRows();
        }

        private static uiQuickItem StringItem(string text)
        {
            return new uiQuickItem(uiQuickItem.QuickItemType.String, text);
        }

        private static string CutName(DrawVariable.CutType type)
        {
            return type == DrawVariable.CutType.Rectangle ? zhtw_frmFormatter.CutRectangle : zhtw_frmFormatter.CutPolygon;
        }

        /// <summary>
        /// An item per value, tagged with it and checked when it is the current one.
        /// </summary>
        private static List<uiQuickItem> Choices<T>(IEnumerable<T> values, Func<T, uiQuickItem> make, Func<T, bool> current)
        {
            List<uiQuickItem> items = new List<uiQuickItem>();
            foreach (T value in values)
            {
                uiQuickItem item = make(value);
                item.Tag = value;
                item.BackColor = Color.White;
                item.Checked = current(value);
                items.Add(item);
            }
            return items;
        }

        private uiQuickItem AddRow(uiQuickItem head, List<uiQuickItem> choices, Action<uiQuickItem> apply)
        {
            Row row = new Row { Head = head, Choices = choices, Apply = apply };
            head.Click += (sender, e) =>
            {
                if (row.Choices.Count == 0)
                {
                    row.Apply(row.Head);
                    Build();
                    return;
                }
                m_OpenRow = m_OpenRow == row ? null : row;
                LayoutRows();
            };
            foreach (uiQuickItem choice in choices)
            {
                choice.Click += (sender, e) =>
                {
                    m_OpenRow = null;
                    row.Apply((uiQuickItem)sender);
                    Build();
                };
                Controls.Add(choice);
            }
            Controls.Add(head);
            m_Rows.Add(row);
            return head;
        }

        private void LayoutRows()
        {
            int y = HeaderHeight + Edge;
            foreach (Row row in m_Rows)
            {
                row.Head.SetBounds(Edge, y, RowWidth, RowHeight);
                y += RowHeight + 2;
                foreach (uiQuickItem choice in row.Choices)
                {
                    choice.Visible = row == m_OpenRow;
                    if (choice.Visible)
                    {
                        choice.SetBounds(Edge, y, RowWidth, RowHeight);
                        y += RowHeight;
                    }
                }
            }
            ClientSize = new Size(ClientSize.Width, y + Edge);
        }

        private static uiQuickItem ColorItem(Color color)
        {
            uiQuickItem item = StringItem(color.A == 0 ? CV.LanguageVar.LanguageManager.GetString("OfficeColorPicker.Transparent") : Utilities.ColorMapping(color));
            item.BackColor = color.A == 0 ? Color.White : color;
            return item;
        }

        /// <summary>
        /// A colour row: the palette (with "none" for a fill) and "...", which asks the colour
        /// dialog.
        /// </summary>
        private uiQuickItem AddColorRow(Color color, bool fill, Action<Color> apply)
        {
            List<Color> colors = new List<Color>(Palette);
            if (fill)
            {
                colors.Insert(0, Color.Empty);
            }
            List<uiQuickItem> choices = Choices(colors, ColorItem, c => c.ToArgb() == color.ToArgb());
            uiQuickItem more = StringItem("...");
            more.BackColor = Color.White;
            choices.Add(more);
            for (int i = 0; i < colors.Count; i++)
            {
                choices[i].BackColor = colors[i].A == 0 ? Color.White : colors[i];
            }
            return AddRow(ColorItem(color), choices, item =>
            {
                Color chosen;
                if (item == more)
                {
                    ColorDialog dialog = CV.s_frmDrawSurface.ColorDialog;
                    dialog.Color = color;
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    chosen = dialog.Color;
                }
                else
                {
                    chosen = (Color)item.Tag;
                }
                apply(chosen);
            });
        }

        /// <summary>
        /// Width and dash; for lines and shapes also opacity, and for lines the arrows.
        /// </summary>
        private void AddLookRows(Look look, bool lineOrShape)
        {
            AddRow(new uiQuickItem(uiQuickItem.QuickItemType.Bold, look.Bold), Choices(Bolds, b => new uiQuickItem(uiQuickItem.QuickItemType.Bold, b), b => b == look.Bold),
                item => Edit(l => l.Bold = (int)item.Tag));
            AddRow(new uiQuickItem(uiQuickItem.QuickItemType.DashStyle, look.Dash), Choices(Dashes, d => new uiQuickItem(uiQuickItem.QuickItemType.DashStyle, d), d => d == look.Dash),
                item => Edit(l => l.Dash = (DashStyle)item.Tag));
            if (!lineOrShape)
            {
                return;
            }
            if (FormatterStyle == FormatterType.Line)
            {
                List<LineCap[]> caps = new List<LineCap[]>();
                foreach (LineCap start in Arrows)
                {
                    foreach (LineCap end in Arrows)
                    {
                        caps.Add(new[] { start, end });
                    }
                }
                AddRow(new uiQuickItem(uiQuickItem.QuickItemType.LineStyle, look.Start, look.End), Choices(caps, c => new uiQuickItem(uiQuickItem.QuickItemType.LineStyle, c[0], c[1]), c => c[0] == look.Start && c[1] == look.End),
                    item => Edit(l =>
                    {
                        l.Start = ((LineCap[])item.Tag)[0];
                        l.End = ((LineCap[])item.Tag)[1];
                    }));
            }
            Bitmap sample = Utilities.ResizeBitmap(Utilities.MergeColorImage(look.Border), 32, 32, 64, 64);
            AddRow(new uiQuickItem(uiQuickItem.QuickItemType.Alpha, sample, look.Alpha), Choices(Alphas, a => new uiQuickItem(uiQuickItem.QuickItemType.Alpha, sample, a), a => a == look.Alpha),
                item => Edit(l => l.Alpha = (float)item.Tag));
        }

        /// <summary>
        /// Colour and size of the selected text, and bold, italic, underline and strikeout
        /// switches.
        /// </summary>
        private void AddTextRows()
        {
            RichTextBox box = m_RichTextBox;
            if (box == null)
            {
                return;
            }
            Font font = box.SelectionFont ?? box.Font;
            AddColorRow(box.SelectionColor, false, c => box.SelectionColor = c);
            AddRow(StringItem(font.Size.ToString()), Choices(FontSizes, s => StringItem(s.ToString()), s => s == font.Size),
                item => box.SelectionFont = new Font(font.FontFamily, (float)item.Tag, font.Style));
            string[] keys = { "frmFishEyeSubMenu.btn_bold1", "frmFishEyeSubMenu.btn_bold2", "frmFishEyeSubMenu.btn_bold4", "frmFishEyeSubMenu.btn_bold5" };
            FontStyle[] styles = { FontStyle.Bold, FontStyle.Italic, FontStyle.Underline, FontStyle.Strikeout };
            for (int i = 0; i < keys.Length; i++)
            {
                FontStyle style = styles[i];
                uiQuickItem head = StringItem(CV.LanguageVar.LanguageManager.GetString(keys[i]));
                head.Checked = (font.Style & style) != 0;
                AddRow(head, new List<uiQuickItem>(), item => box.SelectionFont = new Font(font, font.Style ^ style));
            }
        }

        /// <summary>
        /// The values the Pen, Line and Shape rows show: the selected object's, else the pen's
        /// (Pen) or those for new lines and shapes.
        /// </summary>
        private Look ReadLook()
        {
            CStroke stroke = m_Object as CStroke;
            CLine line = m_Object as CLine;
            CShape shape = m_Object as CShape;
            if (stroke != null)
            {
                return new Look { Border = stroke.StrokeColor, Bold = stroke.StrokeBold, Alpha = 1f, Dash = stroke.StrokeDashStyle, Start = stroke.StrokeLineCapStart, End = stroke.StrokeLineCapEnd };
            }
            if (line != null)
            {
                return new Look { Border = line.ShapeBorderColor, Fill = line.ShapeFillColor, Bold = line.ShapeBold, Alpha = line.Alpha, Dash = line.ShapeDashStyle, Start = line.ShapeLineCapStart, End = line.ShapeLineCapEnd };
            }
            if (shape != null)
            {
                return new Look { Border = shape.ShapeBorderColor, Fill = shape.ShapeFillColor, Bold = shape.ShapeBold, Alpha = shape.Alpha, Dash = shape.ShapeDashStyle, Start = ShapeLineCapStart, End = ShapeLineCapEnd };
            }
            if (FormatterStyle == FormatterType.Pen)
            {
                CPen pen = CV.DrawVar.CurrentPen;
                return new Look { Border = pen.PenColor, Bold = pen.PenBold, Alpha = 1f, Dash = pen.DashStylePattern, Start = pen.StartCapPattern, End = pen.EndCapPattern };
            }
            return new Look { Border = ShapeBorderColor, Fill = ShapeFillColor, Bold = ShapeBold, Alpha = ShapeAlpha, Dash = ShapeDashStyle, Start = ShapeLineCapStart, End = ShapeLineCapEnd };
        }

        /// <summary>
        /// Applies one change to what the rows show: through an undoable ShapeProperty command
        /// for a selected object, else straight to the pen or to the values for new lines and
        /// shapes.
        /// </summary>
        private void Edit(Action<Look> change)
        {
            Look old = ReadLook();
            Look now = old.Copy();
            change(now);
            if (m_Object != null)
            {
                Dictionary<string, object> table = new Dictionary<string, object>();
                table["SelectionShape"] = m_Object;
                if (m_Object is CStroke)
                {
                    Pair(table, "StrokeColor", old.Border, now.Border);
                    Pair(table, "StrokeBold", old.Bold, now.Bold);
                    Pair(table, "StrokeDashStyle", old.Dash, now.Dash);
                    Pair(table, "StrokeLineCapStart", old.Start, now.Start);
                    Pair(table, "StrokeLineCapEnd", old.End, now.End);
                }
                else
                {
                    Pair(table, "ShapeBorderColor", old.Border, now.Border);
                    Pair(table, "ShapeFillColor", old.Fill, now.Fill);
                    Pair(table, "ShapeBold", old.Bold, now.Bold);
                    Pair(table, "Alpha", old.Alpha, now.Alpha);
                    Pair(table, "ShapeDashStyle", old.Dash, now.Dash);
                    Pair(table, "ShapeLineCapStart", old.Start, now.Start);
                    Pair(table, "ShapeLineCapEnd", old.End, now.End);
                    if (m_Object is CShape)
                    {
                        Size grid = ((CShape)m_Object).GridSize;
                        Pair(table, "GridSize", grid, grid);
                    }
                }
                CCommand command = CV.s_frmDrawSurface.ActionCommand(ActionType.ShapeProperty, m_Object, table);
                if (command != null)
                {
                    command.Do(true);
                    CV.DrawVar.IsDirty = true;
                }
            }
            else if (FormatterStyle == FormatterType.Pen)
            {
                CPen pen = CV.DrawVar.CurrentPen;
                pen.PenColor = now.Border;
                pen.PenBold = now.Bold;
                pen.DashStylePattern = now.Dash;
            }
            else
            {
                ShapeBorderColor = now.Border;
                ShapeFillColor = now.Fill;
                ShapeBold = now.Bold;
                ShapeAlpha = now.Alpha;
                ShapeDashStyle = now.Dash;
                ShapeLineCapStart = now.Start;
                ShapeLineCapEnd = now.End;
            }
        }

        private static void Pair(Dictionary<string, object> table, string key, object old, object now)
        {
            table["Old_" + key] = old;
            table["New_" + key] = now;
        }
    }
}
