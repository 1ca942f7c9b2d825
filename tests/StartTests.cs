/*
 * Tests the start-up helpers: the licence check with no licence file and with a bad key, the
 * machine id string, base conversion, the path and file helpers, and the listing of storage cards,
 * folders and sizes. The licence test writes into the program's own folder and removes what it
 * wrote even when an assert fails.
 */
using System;
using System.Collections;
using System.IO;
using SurveyArea;
using Xunit;

// Forms and the program's folder are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    /// <summary>
    /// The folder where the licence file is looked for and where the program's executable is
    /// expected.
    /// </summary>
    static string ProgramFolder()
    {
        return new Class_General().CurrentDirectory();
    }

    [Fact]
    public void StartIsUnlicensedWithoutLicenceFileAndWithWrongKey()
    {
        string licenceFile = Path.Combine(ProgramFolder(), "license.txt");
        // File.Delete does nothing when the file is absent, so the check starts from no licence
        // either way.
        File.Delete(licenceFile);
        FormAbout about = new FormAbout();
        Assert.False(about.verify_license());

        // No key in base 36 reaches 36^4 - 1, above any product of two bytes.
        File.WriteAllText(licenceFile, "zzzzzzzz");
        try
        {
            Assert.False(about.verify_license());
            Assert.False(about.licOK);
        }
        finally
        {
            // Deleted in finally, so a failed assert still leaves no licence for later tests.
            File.Delete(licenceFile);
        }
    }

    [Fact]
    public void UuidStrShowsThisMachinesIdBytes()
    {
        string id = File.ReadAllText("/etc/machine-id").Trim().ToUpper();
        // The expected string is the machine id's first 16 hex characters, upper-cased, in four
        // groups of four joined by dashes; the test needs that file on the machine it runs on.
        string expected = id.Substring(0, 4) + "-" + id.Substring(4, 4) + "-" + id.Substring(8, 4) + "-" + id.Substring(12, 4);

        Assert.Equal(expected, new FormAbout().UUIDStr(false));
    }

    [Fact]
    public void ConvertBaseBothWaysAndOutsideItsBases()
    {
        ConvertBase convert = new ConvertBase();

        // Digits come out lower-case and padded with zeros to 4, while digits are read in either
        // case, as "00FF" giving 255 shows.
        Assert.Equal("00ff", convert.ConvertDecToBaseN(255, 16, 4));
        Assert.Equal(255, convert.ConvertBaseNToDec("00FF", 16));
        // 65025 survives a round trip through four base-36 digits.
        Assert.Equal(65025, convert.ConvertBaseNToDec(convert.ConvertDecToBaseN(65025, 36, 4), 36));
        // A base above 36 gives a dash for each digit, and a base of 1 reads as 0.
        Assert.Equal("----", convert.ConvertDecToBaseN(255, 37, 4));
        Assert.Equal(0, convert.ConvertBaseNToDec("11", 1));
    }

    [Fact]
    public void ClassGeneralSplitsPathsAndChecksFiles()
    {
        Class_General general = new Class_General();

        // The path keeps its trailing separator, and '/' separators work as well as '\'.
        Assert.Equal("/data/", general.ExtractPath("/data/plot.txt"));
        Assert.Equal("plot.txt", general.ExtractFileName(@"\Storage\data\plot.txt"));
        // A path that ends in a separator has an empty file name.
        Assert.Equal("", general.ExtractFileName(@"\Storage\data\"));

        // A name of blanks gives false, not an exception.
        Assert.False(general.CheckFileExists("  "));
        Assert.False(general.CheckFileExists(Path.Combine(ProgramFolder(), "missing.txt")));
        Assert.True(general.CheckFileExists(Path.Combine(ProgramFolder(), "SurveyArea.exe")));
    }

    [Fact]
    public void StorageCardListsCardsFoldersAndMissingStorage()
    {
        ArrayList cards = StorageCard.GetStorageCards();
        // The program folder and the root "\" come first, ahead of any card.
        Assert.Equal(ProgramFolder(), cards[0]);
        Assert.Equal(@"\", cards[1]);

        string card = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(card, "Data"));
        Directory.CreateDirectory(Path.Combine(card, "Maps"));
        try
        {
            ArrayList folders = StorageCard.GetFoldersOnCard(card);
            folders.Sort();
            // Each subfolder comes back as "/" and its name, with "\" for the card itself; sorting
            // makes the check independent of listing order.
            Assert.Equal(new object[] { "/Data", "/Maps", @"\" }, folders.ToArray());
        }
        finally
        {
            Directory.Delete(card, true);
        }

        // Sizes past 2 GB come back whole.
        long total, avail;
        StorageCard.GetStorageInfo("/", out total, out avail);
        // total must match DriveInfo exactly, and the free space must lie between 0 and total.
        Assert.Equal(new DriveInfo("/").TotalSize, total);
        Assert.InRange(avail, 0, total);

        // A path that does not exist gives -1 for both sizes.
        StorageCard.GetStorageInfo("/no/such/card", out total, out avail);
        Assert.Equal(-1, total);
        Assert.Equal(-1, avail);
    }
}
