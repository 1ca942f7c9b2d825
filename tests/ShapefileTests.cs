/*
 * Tests the shapefile round trip: a survey saved from Form1 and opened again, and the byte layout
 * that Esri_shape writes into the .shp, .shx and .dbf files. xUnit makes a new instance for each
 * test, so each test gets its own temporary folder, made in the constructor and deleted with its
 * contents in Dispose. Multi-byte fields are read big-endian through BigEndian or through
 * BitConverter, which on little-endian hardware reads them little-endian, following the mixed byte
 * order of the format.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SurveyArea;
using Xunit;

public class ShapefileTests : IDisposable
{
    /// <summary>
    /// A new GUID name for each instance keeps one test's files apart from another's.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    public ShapefileTests()
    {
        Directory.CreateDirectory(this.folder);
    }

    public void Dispose()
    {
        Directory.Delete(this.folder, true);
    }

    /// <summary>
    /// Makes count points that climb 0.001° of latitude each from 52 and zigzag between lng and lng
    /// + 0.002; Ring(5, 5.0) spans 5.0 to 5.002 by 52.0 to 52.004, the box the header test expects.
    /// </summary>
    static ArrayList Ring(int count, double lng)
    {
        ArrayList ring = new ArrayList();
        for (int i = 0; i < count; i++)
        {
            PointData point = new PointData();
            point.lat = 52 + 0.001 * i;
            point.lng = lng + 0.002 * (i % 2);
            ring.Add(point);
        }
        return ring;
    }

    /// <summary>
    /// Puts four bytes together high byte first; 00 00 27 0A gives 9994.
    /// </summary>
    static int BigEndian(byte[] data, int at)
    {
        return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
    }

    /// <summary>
    /// Reads a private instance field by name through reflection, to reach a form's controls; with
    /// a wrong name GetField returns null and GetValue throws a NullReferenceException.
    /// </summary>
    static T Control<T>(Form form, string name)
    {
        return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    [Fact]
    public void SavedSurveyOpensWithTheSamePointsAndArea()
    {
        Form1 saved = new Form1();
        // The same square of about 100 m a side that SurveyTests uses.
        saved.AddPoint(52.0, 5.0);
        saved.AddPoint(52.0, 5.00146);
        saved.AddPoint(52.000899, 5.00146);
        saved.AddPoint(52.000899, 5.0);

        // Save As at the root location with its root folder names a file at the root.
        Form_SaveAs saveAs = new Form_SaveAs();
        saveAs.SaveFname = "field.shp";
        // The form is shown because PerformClick only clicks a button that can be selected, and a
        // hidden one can't.
        saveAs.Show();
        Control<ComboBox>(saveAs, "combo_Location").SelectedIndex = 1;
        Control<Button>(saveAs, "button_SaveOK").PerformClick();
        Assert.Equal(@"\field.shp", saveAs.SaveFname);

        // A cancelled save writes nothing; a name without .shp gets it.
        saved.SaveSurvey("");
        Assert.Empty(Directory.GetFiles(this.folder));
        saved.SaveSurvey(Path.Combine(this.folder, "field"));
        foreach (string extension in new string[] { ".shp", ".shx", ".dbf" })
        {
            Assert.True(File.Exists(Path.Combine(this.folder, "field" + extension)));
        }

        Form1 opened = new Form1();
        // A new Form1 starts from its own fresh Area and ClassMap, so the area it reaches comes
        // only from the points it reads.
        opened.OpenSurvey(Path.Combine(this.folder, "field.shp"));

        Assert.Equal(4, opened.AllPoints.Count);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(((PointData)saved.AllPoints[i]).lat, ((PointData)opened.AllPoints[i]).lat);
            Assert.Equal(((PointData)saved.AllPoints[i]).lng, ((PointData)opened.AllPoints[i]).lng);
        }
        // The saved area was summed point by point and the opened one recomputed in full, so
        // agreement to 9 places also ties the two ways of summing together.
        Assert.Equal(saved.AreaValue, opened.AreaValue, 9);
    }

    [Fact]
    public void ShpHeaderAndRecordLayout()
    {
        ArrayList records = new ArrayList();
        records.Add(Ring(5, 5.0));
        string shp = Path.Combine(this.folder, "one.shp");
        new Esri_shape().WriteSHPfile_Polygon(shp, records);

        byte[] data = File.ReadAllBytes(shp);
        // The file code, stored big-endian.
        Assert.Equal(9994, BigEndian(data, 0));
        // 50 header words, 28 for the record's fixed part, 8 a point.
        Assert.Equal(118, BigEndian(data, 24));
        // 118 words of two bytes each are 236 bytes, so the record is the last thing in the file.
        Assert.Equal(236, data.Length);
        // From byte 28 on, the header is little-endian: version 1000, then shape type 5, the
        // polygon type the record also carries.
        Assert.Equal(1000, BitConverter.ToInt32(data, 28));
        Assert.Equal(5, BitConverter.ToInt32(data, 32));
        // The bounding box as xmin, ymin, xmax, ymax, with longitude as x and latitude as y.
        Assert.Equal(new double[] { 5.0, 52.0, 5.002, 52.004 },
            new double[] { BitConverter.ToDouble(data, 36), BitConverter.ToDouble(data, 44), BitConverter.ToDouble(data, 52), BitConverter.ToDouble(data, 60) });

        // The record: number 1, 64 content words, a polygon of one part with 5 points.
        Assert.Equal(1, BigEndian(data, 100));
        Assert.Equal(64, BigEndian(data, 104));
        Assert.Equal(5, BitConverter.ToInt32(data, 108));
        // After the 4-byte type at 108 and the 32-byte box, byte 144 holds the part count, 148 the
        // point count and 152 the first part's start index; points begin at 156 as x, then y.
        Assert.Equal(1, BitConverter.ToInt32(data, 144));
        Assert.Equal(5, BitConverter.ToInt32(data, 148));
        Assert.Equal(0, BitConverter.ToInt32(data, 152));
        Assert.Equal(5.0, BitConverter.ToDouble(data, 156));
        Assert.Equal(52.0, BitConverter.ToDouble(data, 164));
    }

    [Fact]
    public void ShxIndexHoldsOffsetAndLengthOfEachRecord()
    {
        ArrayList records = new ArrayList();
        records.Add(Ring(5, 5.0));
        records.Add(Ring(3, 6.0));
        string shx = Path.Combine(this.folder, "two.shx");
        new Esri_shape().WriteSHXfile_Polygon(shx, records);

        byte[] data = File.ReadAllBytes(shx);
        Assert.Equal(9994, BigEndian(data, 0));
        // 50 header words plus 4 words for each of two records are 58 words, 116 bytes.
        Assert.Equal(58, BigEndian(data, 24));
        Assert.Equal(116, data.Length);
        Assert.Equal(5, BitConverter.ToInt32(data, 32));
        // Byte 52 is the box's xmax, 6.002 from the second ring, so the header box covers every
        // record.
        Assert.Equal(6.002, BitConverter.ToDouble(data, 52));
        // Each entry is an offset and a content length in words: the first record at 50 with 64,
        // the second at 50 + 4 + 64 = 118 with 24 + 3 × 8 = 48.
        Assert.Equal(new int[] { 50, 64, 118, 48 },
            new int[] { BigEndian(data, 100), BigEndian(data, 104), BigEndian(data, 108), BigEndian(data, 112) });
    }

    [Fact]
    public void DbfHeaderFieldAndRecords()
    {
        string dbf = Path.Combine(this.folder, "three.dbf");
        // A table of 3 records.
        new Esri_shape().Create_DBF(dbf, 3);

        byte[] data = File.ReadAllBytes(dbf);
        // A 32-byte header, one 32-byte field descriptor and a terminator make 65 bytes; each
        // record is a flag byte plus 8 characters, 9 bytes; one end byte closes the file.
        Assert.Equal(65 + 3 * 9 + 1, data.Length);
        Assert.Equal(3, data[0]);
        Assert.Equal(3, BitConverter.ToInt32(data, 4));
        Assert.Equal(65, BitConverter.ToInt16(data, 8));
        Assert.Equal(9, BitConverter.ToInt16(data, 10));
        Assert.Equal("ENTITY", System.Text.Encoding.ASCII.GetString(data, 32, 6));
        // The field descriptor starts at 32, so its type sits at 43 and its length, 8, at 48.
        Assert.Equal((byte)'C', data[43]);
        Assert.Equal(8, data[48]);
        Assert.Equal(13, data[64]);
        // Each record is a space flag for "not deleted", then "Polyline" filling the 8 characters.
        Assert.Equal(" Polyline Polyline Polyline", System.Text.Encoding.ASCII.GetString(data, 65, 27));
        Assert.Equal(26, data[data.Length - 1]);
    }

    [Fact]
    public void TwoRecordsReadBackAsTwoAndAMissingFileAsNone()
    {
        ArrayList records = new ArrayList();
        records.Add(Ring(5, 5.0));
        records.Add(Ring(3, 6.0));
        string shp = Path.Combine(this.folder, "two.shp");
        Esri_shape shape = new Esri_shape();
        shape.WriteSHPfile_Polygon(shp, records);

        // The instance that wrote the file reads it, and reads it again, whole.
        Assert.Equal(2, shape.ReadSHPfile(shp).Count);
        ArrayList read = shape.ReadSHPfile(shp);
        Assert.Equal(2, read.Count);
        // read[1] is the second record, and its [0] is that record's first part.
        ArrayList second = (ArrayList)((ArrayList)read[1])[0];
        Assert.Equal(3, second.Count);
        pointLatLng last = (pointLatLng)second[2];
        // The third point of Ring(3, 6.0): latitude 52 + 2 × 0.001, longitude 6.0 because 2 % 2 is
        // 0.
        Assert.Equal(52.002, last.lat);
        Assert.Equal(6.0, last.lng);

        // A missing file gives an empty list rather than an exception.
        Assert.Empty(new Esri_shape().ReadSHPfile(Path.Combine(this.folder, "missing.shp")));
    }

    [Fact]
    public void OldDbfWriterWritesAnEmptyTable()
    {
        string dbf = Path.Combine(this.folder, "old.dbf");
        new Esri_shape().WriteDBFfile_Polygon_old(dbf, new ArrayList());

        byte[] data = File.ReadAllBytes(dbf);
        // 34 bytes are the 32-byte header, a terminator and an end byte with no field descriptor,
        // so the header length at 8 is 33 and the record length at 10 is 1, the flag alone.
        Assert.Equal(34, data.Length);
        Assert.Equal(3, data[0]);
        Assert.Equal(0, BitConverter.ToInt32(data, 4));
        Assert.Equal(33, data[8]);
        Assert.Equal(1, data[10]);
        Assert.Equal(87, data[29]);
        Assert.Equal(13, data[32]);
        Assert.Equal(26, data[33]);
    }
}
