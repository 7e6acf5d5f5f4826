// Stand-in for the CommonComponents control library: the tree menu, the transparent text control
// and the two library screens the menu opens (data logging, work in progress), written from what
// the program calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PWGGlobals;

namespace CommonComponents
{
    public class TreeMenuNode
    {
        public string Name;
        public string ParentName;
        public string textIDS;
        public int ImageIndex;
        public byte Level;

        public TreeMenuNode(string name, string parentName, string textIDS, int imageIndex, byte level)
        {
            Name = name; ParentName = parentName; this.textIDS = textIDS; ImageIndex = imageIndex; Level = level;
        }
    }

    /// <summary>A tree of menu nodes, each enabled when its level is at least the menu's level (0 disables all).</summary>
    public class TreeMenu : TreeView
    {
        byte enableLevel = 255;

        public Color DisabledColor { get; set; } = Color.Gray;
        public Color IdleBackColor { get; set; }
        public bool IdleHighlight { get; set; }
        public bool RootVisible { get; set; } = true;

        public void Create(TreeMenuNode[] nodes, Image[] images)
        {
            Nodes.Clear();
            rootNodes.Clear();
            ImageList = new ImageList();
            ImageList.Images.AddRange(images);
            foreach (var n in nodes) AddNode(n);
        }

        /// <summary>Adds the node under its parent; a name already in the tree is not added again.</summary>
        public void AddNode(TreeMenuNode node)
        {
            if (Find(node.Name) != null) return;
            var tn = new TreeNode(StaticGlobals.LOC.GetString(node.textIDS)) { Name = node.Name, Tag = node, ImageIndex = node.ImageIndex };
            TreeNode parent = Find(node.ParentName);
            // An invisible root stays out of the tree: its children take the top level.
            if (node.ParentName == "" && !RootVisible) rootNodes.Add(tn);
            else if (parent == null || rootNodes.Contains(parent)) Nodes.Add(tn);
            else parent.Nodes.Add(tn);
            Recolor(tn);
            tn.Parent?.Expand();
        }

        readonly List<TreeNode> rootNodes = new List<TreeNode>();

        TreeNode Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return rootNodes.FirstOrDefault(n => n.Name == name) ?? Nodes.Find(name, true).FirstOrDefault();
        }

        IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (var c in All(n.Nodes)) yield return c;
            }
        }

        bool IsEnabled(TreeNode n) { return enableLevel != 0 && ((TreeMenuNode)n.Tag).Level >= enableLevel; }

        void Recolor(TreeNode n) { n.ForeColor = IsEnabled(n) ? ForeColor : DisabledColor; }

        public byte GetEnableLevel() { return enableLevel; }

        public void EnableNodes(byte level)
        {
            enableLevel = level;
            foreach (var n in All(Nodes)) Recolor(n);
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            if (e.Node != null && !IsEnabled(e.Node)) e.Cancel = true;
            base.OnBeforeSelect(e);
        }
    }

    /// <summary>A control that draws its Text with TextAlign and TextColor over its parent.</summary>
    public class TranspControl : Control
    {
        ContentAlignment textAlign = ContentAlignment.MiddleLeft;
        public Color TextColor { get; set; } = Color.Black;
        public ContentAlignment TextAlign { get { return textAlign; } set { textAlign = value; Invalidate(); } }
        public Image BackImage { get; set; }
        public Color FillColor { get; set; }
        public Color GlassColor { get; set; }
        public bool GlassMode { get; set; }
        public int LineWidth { get; set; }
        public int Opacity { get; set; }
        public Color TranspKey { get; set; }

        public TranspControl() { SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true); }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            var flags = TextFormatFlags.WordBreak;
            string a = textAlign.ToString();
            flags |= a.StartsWith("Top") ? TextFormatFlags.Top : a.StartsWith("Bottom") ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter;
            flags |= a.EndsWith("Right") ? TextFormatFlags.Right : a.EndsWith("Center") ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, TextColor, flags);
        }
    }

    /// <summary>Stand-in for the data logging library screen: opens and shows its title.</summary>
    public class DataLoggingForm : Form
    {
        public DataLoggingForm()
        {
            Text = StaticGlobals.LOC.GetString("IDS_DATALOGGING");
            FormBorderStyle = FormBorderStyle.None;
            Controls.Add(new Label { Text = Text, Dock = DockStyle.Top, Font = new Font(SystemFonts.DefaultFont.FontFamily, 12, FontStyle.Bold), Height = 32, TextAlign = ContentAlignment.MiddleCenter });
        }
    }

    /// <summary>Stand-in for the work-in-progress library screen: opens and shows its title.</summary>
    public class WIPForm : Form
    {
        public WIPForm()
        {
            Text = "Work in progress";
            Dock = DockStyle.Fill;
            FormBorderStyle = FormBorderStyle.None;
            Controls.Add(new Label { Text = Text, Dock = DockStyle.Top, Font = new Font(SystemFonts.DefaultFont.FontFamily, 12, FontStyle.Bold), Height = 32, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
