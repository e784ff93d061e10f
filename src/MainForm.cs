/*
 * Shows a window that listens on a TCP port and draws the most recent complete tree received. The
 * listener starts in the constructor, and a background thread started once the window is shown
 * accepts one connection at a time. That thread reads trees back to back and posts each one to the
 * UI thread with BeginInvoke, where it replaces the stored tree and invalidates the picture.
 * Painting draws the stored tree, if there is one, with the two check boxes as the drawing flags,
 * and toggling either box repaints.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Listener
{
    public class MainForm : Form
    {
        private readonly TcpListener listener;
        private readonly PictureBox picture;
        private readonly CheckBox showAllInputs;
        private readonly CheckBox showInactive;

        private DspTree tree;

        public MainForm(int port)
        {
            Text = "Listener";
            picture = new PictureBox();
            picture.Dock = DockStyle.Fill;
            picture.Paint += new PaintEventHandler(PicturePaint);
            // The picture is added before the check boxes, so the Top-docked boxes take their
            // strips first and the Fill control gets the space that remains.
            Controls.Add(picture);
            showAllInputs = AddCheckBox("Show all inputs");
            showInactive = AddCheckBox("Show inactive");

            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
        }

        private CheckBox AddCheckBox(string text)
        {
            CheckBox box = new CheckBox();
            box.Text = text;
            box.Checked = true;
            box.Dock = DockStyle.Top;
            box.CheckedChanged += delegate { picture.Invalidate(); };
            Controls.Add(box);
            return box;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Thread thread = new Thread(Listen);
            // A background thread does not keep the process alive after the window closes, even
            // while it is blocked in AcceptTcpClient.
            thread.IsBackground = true;
            thread.Start();
        }

        // reads trees from one connection after another, handing each whole tree to the window
        private void Listen()
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (BinaryReader reader = new BinaryReader(client.GetStream()))
                {
                    try
                    {
                        while (true)
                        {
                            // Blocks until a whole tree has been read, so only complete trees ever
                            // reach the window.
                            DspTree received = new DspTree(reader);
                            // Each loop pass declares a fresh received, so each queued delegate
                            // keeps its own tree. The tree field is written and read only on the
                            // UI thread.
                            BeginInvoke(new MethodInvoker(delegate
                            {
                                tree = received;
                                picture.Invalidate();
                            }));
                        }
                    }
                    catch (IOException)
                    {
                        // the connection ended or broke: a tree cut short is dropped and the last whole one stays
                    }
                }
            }
        }

        private void PicturePaint(object sender, PaintEventArgs e)
        {
            if (tree != null)
            {
                tree.Draw(e.Graphics, showInactive.Checked, showAllInputs.Checked);
            }
        }
    }
}
