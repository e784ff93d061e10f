using System.IO;
using System.Drawing;

namespace Listener
{
    public class DspTree
    {
        public static readonly Size NODE_SIZE = new Size(100, 20);

        private DspNode root;

        public DspNode Root
        {
            get
            {
                return root;
            }
        }

        /// <summary>
        /// Reads one whole tree, depth first: each record is followed at once by the records of its inputs.
        /// </summary>
        public DspTree(BinaryReader reader)
        {
            int row = 0;
            root = ReadNode(reader, null, ref row);
        }

        // reads a node and all that feeds it, placing each in its level's column on the next free row
        private static DspNode ReadNode(BinaryReader reader, DspNode parentNode, ref int row)
        {
            DspNode node = new DspNode(reader, parentNode);
            node.UpdatePosition(new Point(10 + node.TreeLevel * (NODE_SIZE.Width + 40), 10 + row * (NODE_SIZE.Height + 10)));
            ++row;
            for (int i = 0; i < node.NumInputs; ++i)
            {
                node.Inputs.Add(ReadNode(reader, node, ref row));
            }
            return node;
        }

        // draws the root, then its inputs; an idle input and all that feeds it only when showAllInputs is set
        public void Draw(Graphics drawBuffer, bool showInactive, bool showAllInputs)
        {
            DrawNode(root, drawBuffer, showInactive, showAllInputs);
        }

        private static void DrawNode(DspNode node, Graphics drawBuffer, bool showInactive, bool showAllInputs)
        {
            node.Draw(drawBuffer, showInactive, showAllInputs);
            foreach (DspNode input in node.Inputs)
            {
                if (showAllInputs || input.Active)
                {
                    DrawNode(input, drawBuffer, showInactive, showAllInputs);
                }
            }
        }
    }
}
