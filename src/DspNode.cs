/*
 * Holds one node of a processing graph read from a binary stream, with its links to input and
 * output nodes, and draws it as a labelled box on a shared Graphics surface. The constructor reads
 * the node's fields and, given a parent, records that parent as its single output. UpdatePosition
 * must run on this node and on its outputs before Draw, since Draw uses the stored rectangle and
 * the outputs' connection points. The font, pens and text format are static and shared by every
 * node.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace Listener
{
    public class DspNode
    {
        private static readonly Font textFont;
        private static readonly Pen linePen;
        private static readonly Pen linePenBack;
        private static readonly StringFormat textFormatting;

        private int id;
        private string name;

        private int numInputs;
        private List<DspNode> inputs;
        private int numOutputs = 0;
        private List<DspNode> outputs;

        private bool active;
        private int treeLevel;

        private Rectangle drawRegion;
        private Point leftConnectPoint;
        private Point rightConnectPoint;

        public int Id
        {
            get
            {
                return id;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public int NumInputs
        {
            get
            {
                return numInputs;
            }
            set
            {
                numInputs = value;
            }
        }

        public List<DspNode> Inputs
        {
            get
            {
                return inputs;
            }
            set
            {
                inputs = value;
            }
        }

        public int NumOutputs
        {
            get
            {
                return numOutputs;
            }
            set {
                numOutputs = value;
            }
        }

        public List<DspNode> Outputs
        {
            get
            {
                return outputs;
            }
            set
            {
                outputs = value;
            }
        }

        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }

        public int TreeLevel
        {
            get
            {
                return treeLevel;
            }
            set
            {
                treeLevel = value;
            }
        }

        public Point LeftConnectPoint
        {
            get
            {
                return leftConnectPoint;
            }
        }

        public Point RightConnectPoint
        {
            get
            {
                return rightConnectPoint;
            }
        }
        
        // used to create drawing resources once
        static DspNode()
        {
            textFont = new Font("Arial", 7);
            linePen = new Pen(Color.LightGray, 2);
            linePenBack = new Pen(Color.Black, 3);
            textFormatting = new StringFormat();
            textFormatting.Alignment = StringAlignment.Center;
            textFormatting.LineAlignment = StringAlignment.Center;
        }

        public DspNode(BinaryReader reader, DspNode parentNode)
        {
            //read the node
            id = reader.ReadInt32();
            // Reads exactly 32 characters and trims trailing NULs, so "Mixer" padded with 27 '\0'
            // becomes "Mixer".
            name = new string(reader.ReadChars(32)).TrimEnd('\0');
            // The input count comes from the stream, but the input list starts empty whatever that
            // count is.
            numInputs = reader.ReadInt32();
            inputs = new List<DspNode>();
            active = reader.ReadBoolean();
            treeLevel = reader.ReadInt32();

            // With no parent, numOutputs stays 0 and outputs stays null; Draw's loop then runs
            // zero times, so the null list is never read.
            if (parentNode != null)
            {
                numOutputs = 1;
                outputs = new List<DspNode>();
                outputs.Add(parentNode);
            }
        }

        public void UpdatePosition(Point topLeftCorner)
        {
            drawRegion = new Rectangle(topLeftCorner, DspTree.NODE_SIZE);
            // Both connection points sit at the vertical middle of the box's left and right edges;
            // with an 80x30 size, corner (10,20) gives left (10,35) and right (90,35).
            leftConnectPoint = new Point(topLeftCorner.X, topLeftCorner.Y + (int)(DspTree.NODE_SIZE.Height / 2.0f));
            rightConnectPoint = new Point(topLeftCorner.X + DspTree.NODE_SIZE.Width, topLeftCorner.Y + (int)(DspTree.NODE_SIZE.Height / 2.0f));
        }

        // draws this node and then draws connections to all outputs
        public void Draw(Graphics drawBuffer, bool showInactive, bool showAllInputs)
        {
            drawBuffer.FillRectangle(active ? Brushes.SkyBlue : Brushes.Gray, drawRegion);
            drawBuffer.DrawRectangle(Pens.Black, drawRegion);
            drawBuffer.DrawString(name, textFont, Brushes.Black, drawRegion, textFormatting);

            // The loop is bounded by numOutputs rather than the list's count, so NumOutputs must
            // not exceed the length of Outputs.
            for (int i = 0; i < numOutputs; ++i)
            {
                // Links to inactive outputs are hidden unless showInactive is set.
                if (showInactive || outputs[i].active)
                {
                    // The 3-pixel black line goes first and the 2-pixel gray line over it, giving
                    // a dark outline; each link runs from this node's left edge to the output's
                    // right edge.
                    drawBuffer.DrawLine(linePenBack, this.LeftConnectPoint, outputs[i].RightConnectPoint);
                    drawBuffer.DrawLine(linePen, this.LeftConnectPoint, outputs[i].RightConnectPoint);
                }
            }
        }

        public override string ToString()
        {
            // Id 3 and name "Mixer" give "[3] Mixer".
            return String.Format("[{0}] {1}", id, name);
        }
    }
}
