/*
 * Small path and file helpers built on System.IO and reflection. The methods share no state.
 */
using System;
using System.IO;
using System.Reflection;


namespace SurveyArea
{
    public class Class_General
    {
        public Class_General() { }

        public String CurrentDirectory()
        {
            // Directory of the executing assembly's first module, not the process working
            // directory.
            string tmp = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            return tmp;
        }


        public string ExtractPath(string FullFilePath)
        {
            string filename = Path.GetFileName(FullFilePath);
            // Keeps the trailing separator: C:\data\a.txt gives C:\data\.
            string DirPath = FullFilePath.Substring(0, FullFilePath.Length - filename.Length);
            return DirPath;
        }

        public bool CheckFileExists(string FileName)
        {
            bool retval;

            // Blank or whitespace-only names give false, and so do paths that make FileInfo throw.
            if (FileName.Trim() != "")
            {
                try
                {
                    FileInfo fi = new FileInfo(FileName);
                    retval = fi.Exists;
                }
                catch
                {
                    retval = false;
                }

            }
            else
            {
                return (false);
            }

            return (retval);
        }


        public string ExtractFileName(string FullFilePath)
        {
            if (FullFilePath == "")
            {
                return "";
            }

            string filename = FullFilePath;
            int slashPos = 0;

            // IndexOf from index 1 returns -1 or a value of at least 1, so the loop ends only by
            // return or break. Each pass drops the text up to the next backslash: C:\data\a.txt
            // becomes data\a.txt, then a.txt. A trailing backslash leaves an empty string.
            while ((filename.IndexOf(@"\", 1) != 0))
            {
                slashPos = filename.IndexOf(@"\", 1);
                if (slashPos != -1)
                {
                    filename = filename.Substring(slashPos + 1);
                    if (filename == "")
                    {
                        break;
                    }
                }
                else
                {
                    return filename;
                }
            }
            return filename;
        }



    }
}
