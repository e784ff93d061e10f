/*
 * Builds byte streams in the record layout that DspNode reads, with each record written depth
 * first just as DspTree reads it. The tests then check parent and input links, failure on a
 * truncated stream, row and column placement, and what Draw paints under each combination of
 * flags.
 */
using System;
using System.Drawing;
using System.IO;
using Listener;
using Xunit;

public class DspTreeTests
{
    // one record as DspNode reads it
    private static void Write(BinaryWriter writer, int id, string name, int inputs, bool active, int level)
    {
        writer.Write(id);
        // Names take exactly 32 chars, padded with zeros. The ASCII names here become 32 bytes
        // with the writer's default encoding.
        writer.Write(name.PadRight(32, '\0').ToCharArray());
        writer.Write(inputs);
        writer.Write(active);
        writer.Write(level);
    }

    // Master <- Music, and Master <- Idle <- Voice, where only Idle is idle
    private static byte[] Sample()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        // Reading order gives rows 0 to 3 as Master, Music, Idle and Voice. Master's count of 2
        // makes Music and then Idle's subtree its inputs.
        Write(writer, 1, "Master", 2, true, 0);
        Write(writer, 2, "Music", 0, true, 1);
        Write(writer, 3, "Idle", 1, false, 1);
        Write(writer, 4, "Voice", 0, true, 2);
        return stream.ToArray();
    }

    private static DspTree Read(byte[] data)
    {
        return new DspTree(new BinaryReader(new MemoryStream(data)));
    }

    [Fact]
    public void ReadsShapeLinksAndNames()
    {
        DspNode root = Read(Sample()).Root;
        Assert.Equal("[1] Master", root.ToString());
        Assert.Null(root.Outputs);
        Assert.Equal(new[] { "Music", "Idle" }, root.Inputs.ConvertAll(n => n.Name));
        DspNode idle = root.Inputs[1];
        Assert.Same(root, idle.Outputs[0]);
        Assert.Equal("Voice", idle.Inputs[0].Name);
        Assert.Same(idle, idle.Inputs[0].Outputs[0]);
    }

    [Fact]
    public void StreamCutInsideRecordThrows()
    {
        byte[] data = Sample();
        // Dropping 3 bytes cuts into the last int of Voice's record, so the read fails partway
        // through that record.
        Array.Resize(ref data, data.Length - 3);
        Assert.Throws<EndOfStreamException>(() => Read(data));
    }

    [Fact]
    public void PlacesRowsByReadingOrderAndInputsRightOfOutputs()
    {
        DspNode root = Read(Sample()).Root;
        DspNode music = root.Inputs[0];
        DspNode idle = root.Inputs[1];
        DspNode voice = idle.Inputs[0];
        // Rows are NODE_SIZE.Height + 10 = 30 pixels apart, so consecutive reads differ by 30 and
        // the step exceeds the height of 20.
        int step = music.LeftConnectPoint.Y - root.LeftConnectPoint.Y;
        Assert.True(step > DspTree.NODE_SIZE.Height);
        Assert.Equal(step, idle.LeftConnectPoint.Y - music.LeftConnectPoint.Y);
        Assert.Equal(step, voice.LeftConnectPoint.Y - idle.LeftConnectPoint.Y);
        // A column is 140 pixels wide while a node is 100 wide, which leaves a gap before the next
        // level.
        Assert.True(music.LeftConnectPoint.X > root.RightConnectPoint.X);
        Assert.True(voice.LeftConnectPoint.X > idle.RightConnectPoint.X);
    }

    private static Bitmap Render(DspTree tree, bool showInactive, bool showAllInputs)
    {
        // This size holds level 2 (its right edge is 10 + 280 + 100 = 390) and row 3 (its bottom
        // is 10 + 90 + 20 = 120).
        Bitmap bitmap = new Bitmap(500, 200);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            tree.Draw(graphics, showInactive, showAllInputs);
        }
        return bitmap;
    }

    [Fact]
    public void DrawsColoursAndHidesWhatTheFlagsName()
    {
        DspTree tree = Read(Sample());
        DspNode idle = tree.Root.Inputs[1];
        DspNode voice = idle.Inputs[0];
        // 3 pixels right of and 5 pixels above the left connect point, a spot the test expects to
        // fall inside the node's box.
        Point idleBox = new Point(idle.LeftConnectPoint.X + 3, idle.LeftConnectPoint.Y - 5);
        Point rootBox = new Point(tree.Root.LeftConnectPoint.X + 3, tree.Root.LeftConnectPoint.Y - 5);
        // The midpoint of the link between Voice and Idle.
        Point line = new Point((voice.LeftConnectPoint.X + idle.RightConnectPoint.X) / 2, (voice.LeftConnectPoint.Y + idle.RightConnectPoint.Y) / 2);

        Bitmap all = Render(tree, true, true);
        Assert.Equal(Color.SkyBlue.ToArgb(), all.GetPixel(rootBox.X, rootBox.Y).ToArgb());
        Assert.Equal(Color.Gray.ToArgb(), all.GetPixel(idleBox.X, idleBox.Y).ToArgb());
        Assert.Equal(Color.LightGray.ToArgb(), all.GetPixel(line.X, line.Y).ToArgb());

        // With showInactive off, the test expects the link that leaves the idle node to go
        // undrawn.
        Assert.Equal(Color.White.ToArgb(), Render(tree, false, true).GetPixel(line.X, line.Y).ToArgb());
        // With showAllInputs off, DrawNode skips Idle because it is not active, so its box area
        // stays white.
        Assert.Equal(Color.White.ToArgb(), Render(tree, true, false).GetPixel(idleBox.X, idleBox.Y).ToArgb());
    }
}
