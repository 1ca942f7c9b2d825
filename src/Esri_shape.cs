using System;
using System.Collections;
using System.IO;
using System.Text;
namespace SurveyArea
{
	/// <summary>
	/// Reads and writes polygon shapefiles. Every read and write goes through the single fstream
	/// field, so only one file can be open per instance at a time.
	/// </summary>
	public class Esri_shape
	{
		#region Fields

		private FileStream fstream; 
		private shp_MainHeader_type header;
		/// <summary>
		/// Position in 16-bit words, the unit the header's FileLength uses. Each int read or
		/// written adds 2 and each double adds 4.
		/// </summary>
		private int FilePos = 0;
		
		private bool ErrorInFile = false;
		private string ErrorMessage = "";
		private int GOffSet = 50;

		#endregion
	
		/// <summary>
		/// Constructor to initialize the class
		/// </summary>
		public Esri_shape()
		{

		}

		/// <summary>
		/// Returns one entry per record read. Each entry is a list of parts, and each part is a
		/// list of pointLatLng with longitude as X and latitude as Y. A missing file yields an
		/// empty list.
		/// </summary>
		public ArrayList ReadSHPfile(string fname)
		{
			ArrayList AllRecords = new ArrayList();
			
			// Each read counts its position from the file's start, and reports its own errors,
			// whatever this instance read or wrote before.
			FilePos = 0;
			ErrorInFile = false;

			//create a new stream for the file shapefile which will be opened 
			if(File.Exists(fname))
			{
				fstream = new FileStream(fname, FileMode.Open, FileAccess.Read, FileShare.None);
				try
				{
					// read the main shapefile header
					header = ReadMainHeader();

					// now read all the records 
					AllRecords = ReadRecordContents(fname);
				}
				catch
				{
					// ReadOneDouble_LittleEndian throws where the file ends inside the header or a
					// record's box.
					ErrorMessage = "Problem while reading shapefile " + fname + "\n" + 
						"The file ends before its header or a record is complete.";
					ErrorInFile = true;
				}
				finally
				{
					fstream.Close();
				}
			}

			// check for errors in the file
			if(ErrorInFile == true)
			{
				WriteNotSupportedMessage(ErrorMessage);
			}

			return AllRecords;
		}
		/// <summary>
		/// Records holds one ArrayList of PointData per polygon, and each is written as a
		/// single-part ring in the given point order. Precondition: fname contains ".shp" in any
		/// case after its first character; otherwise ReplaceString returns fname unchanged and the
		/// derived .shx and .dbf names equal it.
		/// </summary>
		public int WriteSHPfile_Polygon(string fname, ArrayList Records)
		{
			//------------------------------------
			//create a new stream for the file
			//------------------------------------
			fstream = new FileStream(fname, FileMode.Create, System.IO.FileAccess.Write, FileShare.None);
			
			//------------------------------------
			// fill in the header details of the endcoding type
			//------------------------------------
			shp_MainHeader_type hdr = new shp_MainHeader_type();

			// FileLength counts 16-bit words; one ring of 5 points gives 50 + 28 + 5*8 = 118
			// words, or 236 bytes.
			hdr.FileLength = CalcFileLength(Records);

			BoxType boundary = CalcBounds(Records);
			// 9994 and version 1000 are the fixed shapefile header values, and shape type 5 marks
			// a polygon file.
			hdr.FileCode = 9994;
			hdr.Shape = (int)ShapeType.Polygon;
			hdr.Version = 1000;
			hdr.Xmax = boundary.Xmax;
			hdr.Xmin = boundary.Xmin;
			hdr.Ymax = boundary.Ymax;
			hdr.Ymin = boundary.Ymin;
			//------------------------------------
			//Write the main header Record
			//------------------------------------
			WriteMainHeader(hdr);
				
			WriteRecordContents(Records);
			
			// The stream must be closed here because WriteSHXfile_Polygon and Create_DBF reassign
			// the shared fstream field.
			fstream.Close();
			//*******************************************
			string indexfname = ReplaceString(fname, ".shp", ".shx");
			WriteSHXfile_Polygon(indexfname, Records);
			//*******************************************
			// Also create the dbf file to go alongside 
			//*******************************************
			string dbffname = ReplaceString(fname, ".shp", ".dbf");
			Create_DBF(dbffname, Records.Count);

			return 0;
		}
		/// <summary>
		/// The index header repeats the main header except FileLength, which is 50 header words
		/// plus 4 words per record, so 3 records give 62.
		/// </summary>
		public  int WriteSHXfile_Polygon(string fname, ArrayList Records)
		{
			//------------------------------------
			//create a new stream for the index file
			//------------------------------------
			fstream = new FileStream(fname, FileMode.Create, System.IO.FileAccess.Write, FileShare.None);

			//------------------------------------
			// fill in the header details of the index file
			//------------------------------------
			shp_MainHeader_type hdr = new shp_MainHeader_type();

			hdr.FileLength = CalcSHXFileLength(Records);

			BoxType boundary = CalcBounds(Records);
			hdr.FileCode = 9994;
			hdr.Shape = (int)ShapeType.Polygon;
			hdr.Version = 1000;
			hdr.Xmax = boundary.Xmax;
			hdr.Xmin = boundary.Xmin;
			hdr.Ymax = boundary.Ymax;
			hdr.Ymin = boundary.Ymin;

			WriteMainHeader(hdr);

			// one offset/length entry per polygon record
			WriteSHXRecordContents(Records);

			fstream.Close();
		
			return 0;
		}
		public int WriteDBFfile_Polygon_old(string fname, ArrayList Records)
		{
			FileStream dbfstream = new FileStream(fname, FileMode.Create, System.IO.FileAccess.Write, FileShare.None);

			// version and date of last update
			dbfstream.WriteByte(3);
			dbfstream.WriteByte(104);
			dbfstream.WriteByte(8);
			dbfstream.WriteByte(23);

			// number of records
			dbfstream.WriteByte(0);
			dbfstream.WriteByte(0);
			dbfstream.WriteByte(0);
			dbfstream.WriteByte(0);

			// header length
			dbfstream.WriteByte(33);
			dbfstream.WriteByte(0);

			// record length
			dbfstream.WriteByte(1);
			for(int n=0; n<18; n++)
				dbfstream.WriteByte(0);

			// language driver
			dbfstream.WriteByte(87);
			dbfstream.WriteByte(0);
			dbfstream.WriteByte(0);

			dbfstream.WriteByte(13);
			dbfstream.WriteByte(26);

			dbfstream.Close();

			return 0;
		}
		#region Private Methods
		/// <summary>
		/// Returns an integer containing the shapefile file length
		/// </summary>
		/// <returns>shapfile length (number of 16-bit words)</returns>
		private int CalcFileLength(ArrayList AllRecs)
		{
			// 50 words is the 100-byte main header.
			int length = 50;  // add header record length

			length = length + CalcRecordContentLength(AllRecs);

			return length;
		}
		private int CalcSHXFileLength(ArrayList AllRecs)
		{
			int length = 50;  // add header record length

			length = length + AllRecs.Count * 4;

			return length;
		}

		private int CalcRecordContentLength(ArrayList AllRecs)
		{
			// All lengths here are 16-bit words. 28 is 4 for the record header, 22 for shape type,
			// box and the two counts, and 2 for the single part offset; each point adds 8 for its
			// two doubles.
			int length = 28 * AllRecs.Count;	//each polygon content has a 28 byte header
			foreach(ArrayList arr in AllRecs)
			{
				length = length + arr.Count*8;
			}
			return length;
		}
		/// <summary>
		/// Bounding box over all records, with longitude as X and latitude as Y. With no points the
		/// ±99999999 seeds come back unchanged, leaving Xmin greater than Xmax.
		/// </summary>
		private BoxType CalcBounds(ArrayList AllRecs)
		{
			BoxType thisBox = new BoxType();
			
			thisBox.Xmax = -99999999;
			thisBox.Ymax = -99999999;

			thisBox.Xmin = 99999999;
			thisBox.Ymin = 99999999;
			
			foreach(ArrayList arr in AllRecs)
			{
				foreach(PointData ThisPoint in arr)
				{
					if(ThisPoint.lng <= thisBox.Xmin)
					{
						thisBox.Xmin = ThisPoint.lng;
					}
					if(ThisPoint.lng >= thisBox.Xmax)
					{
						thisBox.Xmax = ThisPoint.lng;
					}
					if(ThisPoint.lat <= thisBox.Ymin)
					{
						thisBox.Ymin = ThisPoint.lat;
					}
					if(ThisPoint.lat >= thisBox.Ymax)
					{
						thisBox.Ymax = ThisPoint.lat;
					}
				}
			}
			return thisBox;
		}
		/// <summary>
		/// Same as CalcBounds but for one ring; it gives each record its own box.
		/// </summary>
		private BoxType CalcBounds_Simple(ArrayList arr)
		{
			BoxType thisBox = new BoxType();
			
			thisBox.Xmax = -99999999;
			thisBox.Ymax = -99999999;

			thisBox.Xmin = 99999999;
			thisBox.Ymin = 99999999;
			
	
			foreach(PointData ThisPoint in arr)
			{
					if(ThisPoint.lng <= thisBox.Xmin)
					{
						thisBox.Xmin = ThisPoint.lng;
					}
					if(ThisPoint.lng >= thisBox.Xmax)
					{
						thisBox.Xmax = ThisPoint.lng;
					}
					if(ThisPoint.lat <= thisBox.Ymin)
					{
						thisBox.Ymin = ThisPoint.lat;
					}
					if(ThisPoint.lat >= thisBox.Ymax)
					{
						thisBox.Ymax = ThisPoint.lat;
					}
			}

			return thisBox;
		}

		/// <summary>
		/// reads the header record of the ESRI shapefile
		/// </summary>
		/// <returns>The main shapefile header record structure</returns>
		private shp_MainHeader_type ReadMainHeader()
		{
			// The header is 100 bytes. It holds the file code, five unused ints and FileLength
			// big-endian, then version and shape type little-endian, then eight little-endian
			// doubles for the X, Y, Z and M ranges.
			shp_MainHeader_type hdr = new shp_MainHeader_type();

			hdr.FileCode = ReadInt_BigEndian();
			ReadInt_BigEndian();
			ReadInt_BigEndian();
			ReadInt_BigEndian();
			ReadInt_BigEndian();
			ReadInt_BigEndian();
			hdr.FileLength = ReadInt_BigEndian();

			hdr.Version = ReadInt_LittleEndian();
			hdr.Shape  = ReadInt_LittleEndian();
					
			hdr.Xmin = ReadOneDouble_LittleEndian();
			hdr.Ymin = ReadOneDouble_LittleEndian();
			hdr.Xmax = ReadOneDouble_LittleEndian();
			hdr.Ymax = ReadOneDouble_LittleEndian();
			hdr.Zmin = ReadOneDouble_LittleEndian();
			hdr.Zmax = ReadOneDouble_LittleEndian();
			hdr.Mmin = ReadOneDouble_LittleEndian();
			hdr.Mmax = ReadOneDouble_LittleEndian();

			return hdr;
		}

		/// <summary>
		/// Field order must mirror ReadMainHeader; the five zero ints fill the unused header slots.
		/// </summary>
		private void WriteMainHeader(shp_MainHeader_type Header)
		{
			int zero = 0;
			// fill the default header fields 
			WriteInt_BigEndian(Header.FileCode);
			WriteInt_BigEndian(zero);
			WriteInt_BigEndian(zero);
			WriteInt_BigEndian(zero);
			WriteInt_BigEndian(zero);
			WriteInt_BigEndian(zero);
			
			WriteInt_BigEndian(Header.FileLength);
			
			WriteInt_LittleEndian(Header.Version);
			WriteInt_LittleEndian(Header.Shape);
	
			WriteOneDouble_LittleEndian(Header.Xmin);
			WriteOneDouble_LittleEndian(Header.Ymin);
			WriteOneDouble_LittleEndian(Header.Xmax);
			WriteOneDouble_LittleEndian(Header.Ymax);
			WriteOneDouble_LittleEndian(Header.Zmin);
			WriteOneDouble_LittleEndian(Header.Zmax);
			WriteOneDouble_LittleEndian(Header.Mmin);
			WriteOneDouble_LittleEndian(Header.Mmax);
		}
	
		/// <summary>
		/// Record number and content length (in words) are big-endian, unlike the content that
		/// follows.
		/// </summary>
		private shp_RecordHeader_type ReadRecordHeader()
		{
			shp_RecordHeader_type hdr = new shp_RecordHeader_type();
	
			hdr.Record_Num = ReadInt_BigEndian();
			hdr.Record_ContentLen  = ReadInt_BigEndian();
			
			return hdr;
		}
		private void WriteRecordHeader(shp_RecordHeader_type RecHeader)
		{
			WriteInt_BigEndian(RecHeader.Record_Num);
			WriteInt_BigEndian(RecHeader.Record_ContentLen);
		}
		
		/// <summary>
		/// Reads all the shape records in the shapefile
		/// </summary>
		/// <param name="fname">Name of the shapefile being read</param>
		/// <returns>An array list containing the records</returns>
		private ArrayList ReadRecordContents(string fname)
		{
			ArrayList AllRecords = new ArrayList();

			// The loop stops when FilePos reaches the header's FileLength (both in words) or the
			// stream runs out. Every record, supported or not, adds one entry to AllRecords.
			do
			{
				ArrayList PartsList = new ArrayList();
				ArrayList AllParts = new ArrayList();
			
				//Get the Record Header
				long RecordStart = fstream.Position;
				shp_RecordHeader_type ThisRecordHeader = ReadRecordHeader();

				// get the shape record type 
				ShapeType thisShape = (ShapeType)(ReadInt_LittleEndian());
				
				switch (thisShape)
				{
						// explicitly unsupported shapefile types 
					case ShapeType.Null_Shape:
					    	WriteNotSupportedMessage("Null");
						break;
					case ShapeType.point:
						WriteNotSupportedMessage("Point");
						break;
					case ShapeType.MultiPoint:
						WriteNotSupportedMessage("MultiPoint");
						break;
					case ShapeType.MultiPointZ:
						WriteNotSupportedMessage("MultiPointZ");
						break;
					case ShapeType.PolygonZ:
						WriteNotSupportedMessage("PolygonZ");
						break;
					case ShapeType.PolyLine:
						WriteNotSupportedMessage("PolyLine");
						break;
					case ShapeType.PolyLineZ:
						WriteNotSupportedMessage("PolyLineZ");
						break;
					case ShapeType.PointM:
						WriteNotSupportedMessage("PointM");
						break;
					case ShapeType.MultiPatch:
						WriteNotSupportedMessage("MultiPatch");
						break;
					case ShapeType.MultiPointM:
						WriteNotSupportedMessage("MultiPointM");
						break;
					case ShapeType.PolygonM:
						WriteNotSupportedMessage("PolygonM");
						break;
					case ShapeType.PolyLineM:
						WriteNotSupportedMessage("PolyLineM");
						break;
					case ShapeType.Polygon: // Read polygon records 
					{
						BoxType Boundary = ReadBox();
				
						// get the number of parts 
						int NoOfParts = ReadInt_LittleEndian();
			
						// get the number of points 
						int NoOfPolyPoints = ReadInt_LittleEndian();

						// the counts must fit into the data that is left in the file
						long remaining = fstream.Length - fstream.Position;
						// Each part offset takes 4 bytes and each point 16, so counts that cannot
						// fit in the rest of the file are rejected before any list is built.
						if(NoOfParts < 0 || NoOfPolyPoints < 0 || (long)NoOfParts * 4 > remaining || (long)NoOfPolyPoints * 16 > remaining)
						{
							ErrorMessage = "Problem while reading shapefile " + fname + "\n" + 
								"A polygon record contains invalid part or point counts.";
							ErrorInFile = true;
							break;
						}
			
						// get an array list with the start index for the parts
						ArrayList PartStarts = new ArrayList();
						for(int i=0; i<NoOfParts; i++)
						{
					
							PartStarts.Add(ReadInt_LittleEndian());
						}

						//now read the number of points per part
						int NextPart = 1;
						// A part runs from its start offset to the next part's start, and the last
						// part runs to NoOfPolyPoints. For example, offsets [0, 5] with 9 points
						// read points 0–4 and 5–8. Points are read one after another, so offsets
						// must be ascending.
						int PartEnd = 0;
						foreach(int index in PartStarts)
						{
							PartsList = new ArrayList();

							// try and resolve the finishing point index 
							if(NextPart<NoOfParts)
							{
								PartEnd = (int)(PartStarts[NextPart]);
							}
							if(NextPart==NoOfParts)
							{
								PartEnd = NoOfPolyPoints;
							}
							NextPart++;
							
							for(int j = index; j< PartEnd; j++)
							{
								// now read the coordinates of the point				
								pointLatLng ThisLatLng;
								try
								{
									ThisLatLng = ReadOnePoint();
								}
								catch
								{
									// ReadOneDouble_LittleEndian throws at end of stream, which
									// ends this part early instead of aborting the whole read.
									break;
								}
								PartsList.Add(ThisLatLng);
							}
							AllParts.Add(PartsList);
						}
					}
						break;
					default:
						ErrorMessage = "Problem while reading shapefile " + fname + "\n" + 
							"You tried to read an unsupported shapefile type  Your shapefile could not be identified.\n" + 
							"FieldBlockArea only supports ordinary Polygon shapefiles at this time.\n\n" + 
							"If you really require support for your type then please email the developer at developer@shapetools.example and state your requirements. We will try to upgrade the program for your requirements";
						ErrorInFile = true;
						break;
				}
				AllRecords.Add(AllParts);
				// The next record follows this one's 8-byte header and content, in 16-bit words,
				// whatever part of the content was read; a length too small to pass what was read
				// leaves the position where it is.
				fstream.Position = Math.Max(fstream.Position, RecordStart + 8 + (long)ThisRecordHeader.Record_ContentLen * 2);
				FilePos = (int)(fstream.Position / 2);
			}while(header.FileLength>FilePos && fstream.Position < fstream.Length);
		
			return AllRecords;
		}
		private void 	WriteNotSupportedMessage(string message)
		{
			System.Windows.Forms.MessageBox.Show(message);
		}
		public void Create_DBF(string DBF_fullpathname, int NrRecs)
		{
			// The dBASE layout fixes this order: 32-byte file header, one 32-byte field
			// descriptor, 0x0D header terminator, NrRecs rows, then the 0x1A end marker. NrRecs
			// equals the shape record count so rows line up with shapes.
			fstream = new FileStream(DBF_fullpathname, FileMode.Create, System.IO.FileAccess.Write, FileShare.None);
			
			WriteDBFHeader(NrRecs);

			WriteField();

			fstream.WriteByte(13);
			
			for(int i=0; i<NrRecs; i++)
			{
				WriteRecord();
			}

			fstream.WriteByte(26);

			fstream.Close();
		}
		private void WriteDBFHeader(int NrRecs)
		{
			short FieldNr = 1; 
			short fixedbytes = 33;
			// This value fills the header-size slot: 32-byte file header + 32 per field + 1
			// terminator, so 33 + 32*1 = 65.
			short headerLength = (short)(fixedbytes + 32*FieldNr);
			// Each record is 9 bytes: the deletion flag and the 8-character ENTITY field.
			short recordLength = 9;

			DateTime now = System.DateTime.Now;

			fstream.WriteByte(3);
			// dBASE stores the last-update date as year minus 1900, month and day, one byte each.
			fstream.WriteByte( (byte)(now.Year - 1900));
			fstream.WriteByte((byte)now.Month);
			fstream.WriteByte((byte)now.Day);
		
			WriteInt_LittleEndian(NrRecs);
			WriteShort_LittleEndian(headerLength);
			WriteShort_LittleEndian(recordLength);

			// Pads the file header to 32 bytes: 4 + 4 + 2 + 2 + 20.
			for(int n=0; n< 20; n++)
				fstream.WriteByte(0);
		}
		private void WriteField()
		{
			//F.ENTITY [C 10 File Name of shape feature]
			int i;
			// The name takes 11 bytes: up to 10 characters zero-padded, plus a terminating zero.
			string name = "ENTITY";
			for(i=0; i < name.Length; i++)
				fstream.WriteByte((byte)name[i]);
			for(; i<10;i++)
				fstream.WriteByte(0);

			fstream.WriteByte(0);//fields the 10 byte field 
				
			//field type 
			fstream.WriteByte((byte)'C');
			// Four zero bytes for the field data address.
			WriteInt_LittleEndian(0);

			fstream.WriteByte(8);  // the field width 
			fstream.WriteByte(0);

			// The loop writes bytes 18 to 31, padding the descriptor from 18 written bytes to 32.
			for(i = 18; i<32; i++)
				fstream.WriteByte(0);
		}
		private void WriteRecord()
		{
			// The leading space is the dBASE deletion flag for a row that is not deleted; the 8
			// characters after it fill the width-8 field.
			fstream.WriteByte((byte)' ');
			string entity = "Polyline";
			int i;
			for(i=0; i < entity.Length; i++)
				fstream.WriteByte((byte)entity[i]);
				
			
		}
		/// <summary>
		/// Writes the polygon records into the shapefile
		/// </summary>
		/// <param name="AllRecs">the polygon records to write</param>
		private void WriteRecordContents(ArrayList AllRecs)
		{			
			shp_RecordHeader_type rc = new shp_RecordHeader_type();
			// Shapefile record numbers start at 1, because the increment runs before each header
			// is written.
			rc.Record_Num = 0;

			// Each record has only one part, so its single start index is 0.
			int offsetint = 0;
			int partsint = 1;

			foreach(ArrayList arr in AllRecs)
			{
				rc.Record_Num = rc.Record_Num+1;
				// Content length in words is 22 fixed + 2 per part + 8 per point, so 5 points give
				// 64. It must agree with CalcRecordContentLength and WriteSHXRecordContents, or
				// FileLength and the index offsets no longer match the data.
				rc.Record_ContentLen = 22 + partsint*2 + arr.Count*8;
				
				//write the record content header
				WriteRecordHeader(rc);

				//write the record content
				WriteInt_LittleEndian((int)ShapeType.Polygon);

				// write the calculated bounds 
				BoxType thisBox = CalcBounds_Simple(arr);
				WriteBox(thisBox);
						
				// write the number of parts 
				WriteInt_LittleEndian(partsint);

				// write the number of points (only 1 part, a single polygon) 
				int points = arr.Count;
				WriteInt_LittleEndian(points);

				// write the offset for the start of the parts
				WriteInt_LittleEndian(offsetint);
			
				//write the points	 
				foreach(PointData point in arr)
				{
					WriteOnePoint(point);
				}
			}
			
			return;
			
		}
		private void WriteSHXRecordContents_old(ArrayList AllRecs)
		{
			int sum = CalcRecordContentLength(AllRecs) - 4;  // get total sum of all record content lengths and subtract 4 (length of one top level record header) 
			WriteInt_BigEndian(GOffSet);						 // for a polyline file there is only one offset because 
			WriteInt_BigEndian(sum);						 // there is only one large polyline per file so the length and offset are the same.
			GOffSet++;
		}
		private void WriteSHXRecordContents(ArrayList AllRecs)
		{
			// Offsets are 16-bit words from the file start; the first record follows the 50-word
			// header.
			int GlobalOffSet = 50;
			int partsint = 1;
	
			foreach(ArrayList arr in AllRecs)
			{
				int ContLen = 22 + partsint*2 + arr.Count*8;

				//write the record content header
				WriteInt_BigEndian(GlobalOffSet); 
				WriteInt_BigEndian(ContLen);

				// Advance past a 4-word record header plus its content. After a 5-point record the
				// next offset is 50 + 28 + 40 = 118.
				GlobalOffSet = GlobalOffSet + 28 + arr.Count*8;
				
			}
			return;
		}		
		
		/// <summary>
		/// The first double is X (longitude) and the second is Y (latitude), the shapefile point
		/// order.
		/// </summary>
		private pointLatLng ReadOnePoint()  
		{
			pointLatLng ThisLatLng = new pointLatLng();
			ThisLatLng.lng = ReadOneDouble_LittleEndian();
			ThisLatLng.lat  = ReadOneDouble_LittleEndian();
			return ThisLatLng;
		}
		private void WriteOnePoint(PointData ThisLatLng)  
		{
			WriteOneDouble_LittleEndian( ThisLatLng.lng);
			WriteOneDouble_LittleEndian( ThisLatLng.lat);
		
		}
		private BoxType ReadBox()
		{
			BoxType thisBox = new BoxType();
			
			thisBox.Xmin = ReadOneDouble_LittleEndian();
			thisBox.Ymin = ReadOneDouble_LittleEndian();
			thisBox.Xmax = ReadOneDouble_LittleEndian();
			thisBox.Ymax = ReadOneDouble_LittleEndian();

			return thisBox;
		}
		private void WriteBox(BoxType Box)
		{
			WriteOneDouble_LittleEndian( Box.Xmin);
			WriteOneDouble_LittleEndian( Box.Ymin);
			WriteOneDouble_LittleEndian( Box.Xmax);
			WriteOneDouble_LittleEndian( Box.Ymax);
		
		}

		private void WriteShort_LittleEndian(Int16 thisshort)
		{
			byte val1, val2;
				
			val1 = (byte) ( thisshort & 0x00FF);
			val2 = (byte) ((thisshort & 0xFF00) >> 8);	
			fstream.WriteByte(val1);
			fstream.WriteByte(val2);
		}

		/// <summary>
		/// Arithmetic is unchecked, so a first byte of 0x80 or more wraps to a negative value.
		/// Bytes 00 00 27 0A give 9994.
		/// </summary>
		private int ReadInt_BigEndian()
		{
			int byte1, byte2, byte3, byte4;
			byte1 = fstream.ReadByte();
			byte2 = fstream.ReadByte();
			byte3 = fstream.ReadByte();
			byte4 = fstream.ReadByte();
			FilePos = FilePos + 2;

			return (byte4 + byte3*256 + byte2*65536 + byte1*16777216);
		}
		private void WriteInt_BigEndian(int thisint)
		{
			byte byte1, byte2, byte3, byte4;

			byte4 = (byte) ( thisint & 0x000000FF);
			byte3 = (byte) ((thisint & 0x0000FF00) >> 8);	
			byte2 = (byte) ((thisint & 0x00FF0000) >> 16);
			// int & UInt32 is evaluated as long, so the top byte comes out 0..255 even when
			// thisint is negative.
			byte1 = (byte) ((thisint & (UInt32)0xFF000000) >> 24);
			
			fstream.WriteByte(byte1);
			fstream.WriteByte(byte2);
			fstream.WriteByte(byte3);
			fstream.WriteByte(byte4);
			FilePos = FilePos + 2;

		}

		
		private int ReadInt_LittleEndian()
		{
			int byte1, byte2, byte3, byte4;
			byte1 = fstream.ReadByte();
			byte2 = fstream.ReadByte();
			byte3 = fstream.ReadByte();
			byte4 = fstream.ReadByte();
			FilePos = FilePos + 2;
			
			// Bytes 05 00 00 00 give 5.
			return (byte4*16777216 + byte3*65536 + byte2*256 + byte1);
		}
		private void WriteInt_LittleEndian(int thisint)
		{
			byte byte1, byte2, byte3, byte4;

			byte1 = (byte) ( thisint & 0x000000FF);
			byte2 = (byte) ((thisint & 0x0000FF00) >> 8);	
			byte3 = (byte) ((thisint & 0x00FF0000) >> 16);
			byte4 = (byte) ((thisint & (UInt32)0xFF000000) >> 24);
			
				fstream.WriteByte(byte1);
				fstream.WriteByte(byte2);
				fstream.WriteByte(byte3);
				fstream.WriteByte(byte4);
			FilePos = FilePos + 2;

		}

		private double	ReadOneDouble_LittleEndian()
		{
			byte[] doublebyte =new byte[8];
			
			// Convert.ToByte throws OverflowException when ReadByte returns -1 at end of stream,
			// and ReadRecordContents relies on that to end a part.
			doublebyte[0] =System.Convert.ToByte(fstream.ReadByte());
			doublebyte[1] =System.Convert.ToByte(fstream.ReadByte());
			doublebyte[2] =System.Convert.ToByte(fstream.ReadByte());
			doublebyte[3] =System.Convert.ToByte(fstream.ReadByte());
			
			doublebyte[4] =System.Convert.ToByte(fstream.ReadByte());
			doublebyte[5] =System.Convert.ToByte(fstream.ReadByte());
			doublebyte[6] =System.Convert.ToByte(fstream.ReadByte());
			doublebyte[7] =System.Convert.ToByte(fstream.ReadByte());
			
			// BitConverter uses the platform byte order, so this matches the file's little-endian
			// doubles only on a little-endian device.
			double valuedouble = System.BitConverter.ToDouble(doublebyte, 0);
			FilePos = FilePos + 4;

			return valuedouble;
		}
		private void WriteOneDouble_LittleEndian(double thisdouble)
		{
			// The same platform byte-order rule applies when writing.
			byte[] doublebyte = BitConverter.GetBytes(thisdouble);
			
			fstream.WriteByte(doublebyte[0]);
			fstream.WriteByte(doublebyte[1]);
			fstream.WriteByte(doublebyte[2]);
			fstream.WriteByte(doublebyte[3]);
			fstream.WriteByte(doublebyte[4]);
			fstream.WriteByte(doublebyte[5]);
			fstream.WriteByte(doublebyte[6]);
			fstream.WriteByte(doublebyte[7]);
			
			FilePos = FilePos + 4;
		}
		/// <summary>
		/// Case-insensitive. It replaces only the first match, and only when that match starts
		/// after position 0; otherwise instr is returned unchanged. "area.SHP" with ".shp" → ".shx"
		/// gives "area.shx".
		/// </summary>
		private string ReplaceString(string instr, string findstr, string replacestr)
		{
			string upstr = instr.ToUpper();
			string upfrstr = findstr.ToUpper();

			int strpos = upstr.IndexOf(upfrstr, 0);
			if(strpos > 0)
			{
				string newstr1 = instr.Substring(0, strpos);
				string newstr2 = instr.Substring(strpos + findstr.Length);
				instr = newstr1 + replacestr + newstr2;
			}
			return instr;
		}
		#endregion
	}
}
