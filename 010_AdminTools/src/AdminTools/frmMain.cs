using System;
using System.Drawing;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Главное окно: дерево типов устройств, дерево сети и страницы разделов</summary>
    public class frmMain : Form
    {
        public TreeView tvDevice = new TreeView();
        public TreeView tvNetwork = new TreeView();
        public Panel pnlPage = new Panel();

        public frmMain()
        {
            Text = cConst.ABOUT_NAME;
            Size = new Size(1024, 720);
            StartPosition = FormStartPosition.CenterScreen;

            // значки узлов деревьев: 0..9 - сеть, 10..30 - устройства и разделы
            ImageList Images = new ImageList();
            for (int i = 0; i <= 30; i++)
            {
                Bitmap Image = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(Image))
                {
                    g.FillRectangle(new SolidBrush(Color.FromArgb(60 + (i * 37) % 180, 60 + (i * 71) % 180, 60 + (i * 113) % 180)), 2, 2, 12, 12);
                }
                Images.Images.Add(Image);
            }

            SplitContainer Trees = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            foreach (TreeView Tree in new[] { tvDevice, tvNetwork })
            {
                Tree.Dock = DockStyle.Fill;
                Tree.ImageList = Images;
                Tree.HideSelection = false;
                Tree.Nodes.Add(new TreeNode());
            }
            Trees.Panel1.Controls.Add(tvDevice);
            Trees.Panel2.Controls.Add(tvNetwork);

            SplitContainer Main = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            Main.Panel1.Controls.Add(Trees);
            pnlPage.Dock = DockStyle.Fill;
            Main.Panel2.Controls.Add(pnlPage);
            Controls.Add(Main);
            Main.SplitterDistance = 300;

            Load += frmMain_Load;
            FormClosing += (s, e) => Program.Finish();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            cMain.ParentControl = this;
            cMain.ParentControlWidth = ClientSize.Width;
            cMain.ParentControlHeight = ClientSize.Height;

            cSetting.FillDeviceTree(tvDevice, true);
            cGroup.FillNetworkTree(tvNetwork, cGroup.ActiveModule.ModuleIdx, cGroup.ActiveModule.VersionIdx);
            tvNetwork.Nodes[0].Expand();
        }
    }
}
