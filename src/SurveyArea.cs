namespace SurveyArea
{
	using System;
	
	using Microsoft.Win32;
	using System.Drawing;
	using System.Drawing.Imaging;  // Bitmap
	using System.Windows.Forms;


    /// <summary>
    /// The values are set explicitly, so reordering the members does not change their numbers.
    /// </summary>
    public enum AppFormType
    {
        Form_UAID = 0,
        Form_ShowUAID = 1,
        Form_UPID = 2,
        Form_Locate = 3,
        Form_Conversions = 4,
        Form_OtherFunctions = 5,
        FormStartGPS = 6,
        Form1 = 7
    };

	public struct XYPos
	{
		public int Xpos;
		public int YPos;
	}

	public struct pointstr
	{
		public string lat;
		public string lng;
	}
}

#region EightBytes_type  

public struct EightBytes
{			
	public byte byte0;
	public byte byte1;
	public byte byte2;
	public byte byte3;
	public byte byte4;
	public byte byte5;
	public byte byte6;
	public byte byte7;
};
#endregion

/// <summary>
/// double wrapper class to enable use in ArrayLists and such
/// </summary>
public struct OneDouble
{
	public double Double1;
}

#region types for Shapelib functions

#region enums

/// <summary>
/// These are the shape type codes stored in shapefiles. The gaps are codes the format leaves
/// unused, so do not renumber.
/// </summary>
internal enum ShapeType //shpType [SHP_TYPE_SIZE]
{
	Null_Shape		= 0,
	point			= 1,
	PolyLine		= 3,
	Polygon			= 5,
	MultiPoint		= 8,
	PointZ			= 11,
	PolyLineZ		= 13,
	PolygonZ		= 15,
	MultiPointZ		= 18,
	PointM			= 21,
	PolyLineM		= 23,
	PolygonM		= 25,
	MultiPointM		= 28,
	MultiPatch		= 31,
}          // Type of shape (SHPT_xxx)


/// <summary>
/// A zeroed Globals reads as hectare, because hectare is 0.
/// </summary>
public enum AreaUnitType
{
    hectare = 0,
    acres = 1,
    SqMtr = 2,
    SqFt = 3,
    SqKm = 4,
    SqMi = 5
}


#endregion enums

#region structs

public struct Globals
{
	public AreaUnitType AreaUnit;
}

#region SHPHeader info
// These are the values found in the main SHP file header record
// (some are unsigned integers, some need to be separated into bytes).
// For information only
//   FileCode					= Word.
//   Unused [5]					= Word.
//   FileLength (Word length)	= Int.
//   Version					= Int.
//   Shape						= Int.
//   Box containing all shapes	= Double.
//   Range of Z and M			= Double.

/// structure to store all the header info for a SHP file
public struct shp_MainHeader_type
{
	public int FileCode;	// == 9994 - file type code
	/// <summary>
	/// A header alone is 100 bytes, which is 50 here.
	/// </summary>
	public int FileLength;  // in 16-bit "words" - file length, including header
	public int Version; 
	public int Shape;	    // shape type - all in file must be same
	public double Xmin;
	public double Ymin;
	public double Xmax;
	public double Ymax;
	public double Zmin; 
	public double Zmax;
	public double Mmin; 
	public double Mmax; 
};

#endregion SHPHeader info

#region SHPRecord info

/// <summary>
/// store info of a shape read from the current record of a SHP file
/// </summary>
public struct shp_RecordHeader_type
{
	public int Record_Num;
	/// <summary>
	/// This is in 16-bit words and excludes the 8-byte record header.
	/// </summary>
	public int Record_ContentLen;
}	
#endregion SHPRecord info	


#endregion structs



/// <summary>
/// structure to store a 2D (X and Y) bounding box
/// </summary>
public struct BoxType
{
	public double Xmin;
	public double Ymin;
	public double Xmax;
	public double Ymax;
	public double Area;
};

public struct TractSelectorType
{
	public BoxType bounds;
	public int number;
}

#endregion


#region PointData
public struct PointData
{
    public double lat;
    public double lng;
    public double northing;
    public double easting;
    public int x_pos;
    public int y_pos;
    public int type;
    public int NrPoints; // only used in gpsdata_xxx structures
}

/// <summary>
/// Implicit values are none = 0, real = 1, artificial = 2, artificial_end = 3. A zeroed int reads
/// as none.
/// </summary>
enum PointDataType { none, real, artificial, artificial_end };
#endregion

#region GPS_PosType
public struct GPS_PosType
{
    /// <summary>
    /// The ushort type caps the count at 65535.
    /// </summary>
    public ushort NrPoints;
    public double lat;
    public double lng;
    public double northing;
    public double easting;
}
#endregion

#region GPS_MaxMinType

public struct GPS_MaxMinType
{
    public ushort key;
    public double eastingMin;
    public double eastingMax;
    public double northingMin;
    public double northingMax;

    public double eastingMinDrawRef;
    public double northingMinDrawRef;
    public double total_area;
    public double total_distance;
    public double east_prev;
    public double north_prev;
    public double last_easting;
    public double last_northing;
    public double scale;

    /// <summary>
    /// These are ushort, so they cannot go negative and range from 0 to 65535.
    /// </summary>
    public ushort PrevX;
    public ushort PrevY;

    public ushort XOffset;
    public ushort YOffset;

    public double acreage;
};

#endregion



#region Lots of stuff that is questionable/related to strange UAID stuff

internal enum GeoFormatType { Radians, DDD, DMM, DMS, UTM };

public struct pointLatLng
{
	public double lat;
	public double lng;
}

public struct UAID_Params
{
	public string Code;
	public string LatMin;
	public string LatMax;
	public string LngMin;
	public string LngMax;
	public string Area;

}

#endregion
