/*
 * Handles storage queries on the device: free and total space through the native
 * GetDiskFreeSpaceEx, the list of places to save, and the folders directly under one of them.
 * GetStorageCards returns the application's current directory, the root, and every root entry
 * marked both Directory and Temporary. GetFoldersOnCard returns paths relative to its argument,
 * and Form_SaveAs joins them back on.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;  // import DllImportAttribute

namespace SurveyArea
{
	/// <summary>
	/// Summary description for StorageCard.
	/// </summary>
	public class StorageCard
	{
     public const string STORAGE_INTERNAL  = @"\";
     public const string STORAGE_CARD = @"\Storage Card\";
     public const string SD_CARD  = @"\SD Card\";
     public const string MINI_SD_CARD  = @"\Mini-SD\";
     public const string IPAQ_FILE_STORE  = @"\iPAQ File Store\";


     [DllImport("coredll.dll")]
     public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName,
       out ulong lpFreeBytesAvailableToCaller, out ulong lpTotalNumberOfBytes,
       out ulong lpTotalNumberOfFreeBytes);

     // get storage info
     // returns the total and available number of bytes
     public static void GetStorageInfo(string storagePath, out long totalBytes,
       out long availBytes)
     {
       ulong TNOB, FBA, TNOFB;
       // The native call's order is free-to-caller, total, then total-free, so availBytes reports
       // the space available to the caller, not the total free space. If the call fails, both
       // outputs are -1.
       bool f = GetDiskFreeSpaceEx(storagePath, out FBA, out TNOB, out TNOFB);

       if (f)
       {
         totalBytes = Convert.ToInt64(TNOB);
         availBytes = (long)FBA;
       }
       else
       {
         totalBytes = -1;
         availBytes = -1;
       }

     }

    	


     public static ArrayList GetStorageCards()
     {
       ArrayList cards = new ArrayList();

		Class_General myGeneral = new Class_General();
		string CurDir = myGeneral.CurrentDirectory();
		cards.Add(CurDir);
		cards.Add(STORAGE_INTERNAL);


		DirectoryInfo dirInfo = new DirectoryInfo(STORAGE_INTERNAL);
		FileAttributes cardAttributes =
		FileAttributes.Directory | FileAttributes.Temporary;
		foreach (FileSystemInfo fInfo in dirInfo.GetFileSystemInfos())
		{
			// Both attribute bits must be set, so a folder marked only Directory is skipped.
			if ((fInfo.Attributes & cardAttributes) == cardAttributes)
			{
				cards.Add(fInfo.FullName);
			}
		}

	return cards;
     }

		public static ArrayList GetFoldersOnCard(string storagecard)
		{

			ArrayList  mylist = new ArrayList() ;

			string [] dirs = Directory.GetDirectories(storagecard);

			mylist.Add(@"\");

			for (int i = 0; i < dirs.Length; i++)
			{
				string s = dirs[i];
				// Strips the location prefix, so location "\Storage Card" with child "\Storage
				// Card\Data" gives "\Data".
				mylist.Add(s.Substring(storagecard.Length));
			}

			return mylist;

	
		}

	}
}
