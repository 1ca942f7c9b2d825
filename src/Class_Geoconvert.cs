/*
 * Converts between WGS84 latitude/longitude and UTM grid coordinates using the USGS Bulletin 1532
 * series. It also computes great-circle distance, bearing and destination points on a sphere. The
 * two conversions share public fields. GeoToUTM reads Latitude and Longitude and fills Northing,
 * Easting, Zone and ZoneNr; UTMtoGeo reads Easting, Northing and Zone and writes Latitude and
 * Longitude. The input fields must be set before converting. The bearing and destination methods
 * use only their arguments and out parameters.
 */
using System;

namespace SurveyArea
{
    public class Class_Geoconvert
    {

        /// <summary>
        /// WGS84 semi-major axis in metres and first eccentricity squared, used by both conversion
        /// directions.
        /// </summary>
        private const double EquatorialRadius = 6378137;
        private const double eccentricitySquared = 0.00669438;
        private const double FOURTHPI = 0.7853981625;
        public const double deg2rad = 0.01745329252212;
        public const double rad2deg = 57.29577950595;


        public double Latitude;
        public double Longitude;

        /// <summary>
        /// Grid position in metres, including the 500000 m false easting and, south of the equator,
        /// the 10000000 m false northing.
        /// </summary>
        public double Northing;
        public double Easting;
        public string Zone;
        public UInt16 ZoneNr;


        public Class_Geoconvert()
        {

        }

        /// <summary>
        /// Zone 0 means no forced zone, so the zone comes from the longitude.
        /// </summary>
        public void GeoToUTM(double lat, double lng)
        {
            Latitude = lat;
            Longitude = lng;
            GeoToUTM(0);
        }

        /// <summary>
        /// A nonzero ForceZone projects onto that zone, though the Norway and Svalbard rules below
        /// still override it. Always returns true.
        /// </summary>
        public bool GeoToUTM(UInt16 ForceZone)
        {
            // converts lat/long to UTM coords.  Equations from USGS Bulletin 1532 
            // East Longitudes are positive, West longitudes are negative.  
            // North latitudes are positive, South latitudes are negative
            // Lat and Long are in decimal degrees
            Int16 LongOrigin;
            double eccPrimeSquared;
            double N, T, C, A, M;
            double LongTemp;
            double LatRad;
            double LongRad;
            double LongOriginRad;

            double k0 = 0.99960000000000004; // ' use this value as this will match other formulas use to convert UTM to MGA coordinates.

            //' Constants for WGS84

            double B3;

            B3 = Math.Pow(eccentricitySquared, 3);



            //Make sure the longitude is between -180.00 .. 179.9
            LongTemp = (Longitude + 180) - (int)((Longitude + 180) / 360) * 360 - 180; // -180.00 .. 179.9;


            // LongTemp is already wrapped here: Longitude 190 gives 370 - 1*360 - 180 = 10.
            LatRad = deg2rad * Latitude;
            LongRad = deg2rad * LongTemp;


            //'CHECK ZONE 

            UInt16 tmpZ;
            // Six-degree zones numbered from 1 at -180: LongTemp 10 gives 190/6 + 1 = 32.67,
            // floored to zone 32.
            double ZoneFromLong = ((LongTemp + 180) / 6 + 1);

            if (ForceZone == 0)
            {

                try
                {
                    // Convert.ToUInt16 throws OverflowException when the floored value is negative
                    // or above 65535, and zone 0 is used instead.
                    tmpZ = Convert.ToUInt16(Math.Floor(ZoneFromLong));
                }
                catch
                {
                    tmpZ = 0;
                }
            }
            else
            {
                tmpZ = ForceZone;
            }

            // This runs after ForceZone, so it replaces a forced zone too. At latitude 60,
            // longitude 5 gives zone 31 (185/6 + 1 = 31.83), and this rule changes it to 32.
            if (Latitude >= 56.0 && Latitude < 64.0 && LongTemp >= 3.0 && LongTemp < 12.0)
                tmpZ = 32;

            //   ''Special zones for Svalbard 
            if (Latitude >= 72.0 && Latitude < 84.0)
            {
                if (LongTemp >= 0.0 && LongTemp < 9.0)
                {
                    tmpZ = 31;
                }
                else if (LongTemp >= 9.0 && LongTemp < 21.0)
                {
                    tmpZ = 33;
                }
                else if (LongTemp >= 21.0 && LongTemp < 33.0)
                {
                    tmpZ = 35;
                }
                else if (LongTemp >= 33.0 && LongTemp < 42.0)
                {
                    tmpZ = 37;
                }
            }
            ZoneNr = tmpZ;

            // Central meridian of the zone: zone 32 gives 31*6 - 180 + 3 = 9, and zone 0 gives
            // -183.
            LongOrigin = Convert.ToInt16((tmpZ - 1) * 6 - 180 + 3);   //'+3 puts origin in middle of zone

            LongOriginRad = deg2rad * LongOrigin;

            eccPrimeSquared = eccentricitySquared / (1 - eccentricitySquared);

            // N is the prime vertical radius of curvature. T is tan² of the latitude, C is e'²
            // times cos² of the latitude, and A is the longitude offset from the central meridian
            // times cos of the latitude.
            N = (EquatorialRadius) / Math.Sqrt(1 - eccentricitySquared * (Math.Pow(Math.Sin(LatRad), 2)));
            T = Math.Pow(Math.Tan(LatRad), 2);
            C = eccPrimeSquared * (Math.Pow(Math.Cos(LatRad), 2));
            A = Math.Cos(LatRad) * (LongRad - LongOriginRad);


            M = (1 - eccentricitySquared / 4.0 - 3.0 * Math.Pow(eccentricitySquared, 2) / 64.0 - 5.0 * B3 / 256.0) * LatRad;
            M = M - (3.0 * eccentricitySquared / 8.0 + 3.0 * Math.Pow(eccentricitySquared, 2) / 32.0 + 45.0 * B3 / 1024.0) * Math.Sin(2 * LatRad);
            M = M + (15.0 * Math.Pow(eccentricitySquared, 2) / 256.0 + 45.0 * B3 / 1024.0) * Math.Sin(4.0 * LatRad);
            M = M - (35.0 * Math.Pow(eccentricitySquared, 3) / 3072.0) * Math.Sin(6.0 * LatRad);
            M = (EquatorialRadius) * M;

            // On the central meridian A is 0, so every term vanishes and Easting is exactly
            // 500000.
            Easting = A + (1 - T + C) * Math.Pow(A, 3) / 6.0;
            Easting = Easting + (5.0 - 18.0 * T + Math.Pow(T, 2) + 72.0 * C - 58.0 * eccPrimeSquared) * Math.Pow(A, 5) / 120.0;
            Easting = k0 * N * Easting + 500000.0;

            // At latitude 0 both M and the tangent are 0, so a point on the equator gets Northing
            // 0.
            Northing = M + N * Math.Tan(LatRad) * ((Math.Pow(A, 2) / 2.0) + (5.0 - T + 9.0 * C + 4.0 * Math.Pow(C, 2)) * Math.Pow(A, 4) / 24.0);
            Northing = Northing + N * Math.Tan(LatRad) * (61.0 - 58.0 * T + Math.Pow(T, 2) + 600.0 * C - 330.0 * eccPrimeSquared) * Math.Pow(A, 6) / 720.0;
            Northing = k0 * Northing;

            // UTMtoGeo subtracts this offset again when the band letter is below N.
            if (Latitude < 0)
                Northing = Northing + 10000000;

            // For example, zone 32 at latitude 60 gives "32v".
            Zone = tmpZ.ToString() + UTMLetterDesignator(Latitude);
            return true;
        }

        /// <summary>
        /// Zone must be set before this is called; a null Zone throws NullReferenceException at its
        /// Length check. Always returns true.
        /// </summary>
        public bool UTMtoGeo()
        {
   
            double k0, e1, Phi1Rad, N1, T1, R1, D, M, C1;
            double LatRad;
            double LatDeg;
            double LongRad;
            double LongDeg;
            double LongOrigin;
            double eccPrimeSquared;


            k0 = 0.9996;
            // e1 is derived from e² and drives the Phi1Rad series below.
            e1 = (1.0 - Math.Sqrt(1.0 - eccentricitySquared)) / (1.0 + Math.Sqrt(1.0 - eccentricitySquared));



            // Removing the false easting makes x the signed distance from the central meridian.
            double x = Easting - 500000;
            double y = Northing;

            Int16 ZoneNo;
            string ZoneLetter;

            // A three-character Zone such as "32v" is read as two digits and a letter. Any other
            // length is read as one digit and a letter, such as "9u", so Zone needs at least two
            // characters.
            if (Zone.Length == 3)
            {

                ZoneNo = Convert.ToInt16(Zone.Substring(0, 2));
                ZoneLetter = Zone.Substring(2, 1);
            }
            else
            {
                ZoneNo = Convert.ToInt16(Zone.Substring(0, 1));
                ZoneLetter = Zone.Substring(1, 1);
            }

            // southern hemisphere: remove the false northing
            if (char.ToUpper(ZoneLetter[0]) < 'N')
                y = y - 10000000.0;

            // A "z" band letter sorts after N, so it is treated as northern.
            LongOrigin = (ZoneNo - 1) * 6 - 180 + 3;

            eccPrimeSquared = eccentricitySquared / (1 - eccentricitySquared);
            // R1 first holds the rectifying latitude mu in radians; the Phi1Rad series then
            // corrects it to the footpoint latitude.
            M = y / k0;
            R1 = M / (EquatorialRadius * (1.0 - eccentricitySquared / 4.0 - 3.0 * eccentricitySquared * eccentricitySquared / 64.0 - 5.0 * eccentricitySquared * eccentricitySquared * eccentricitySquared / 256.0));

            //' mu  mu 1st estimate
            Phi1Rad = R1 + (3.0 * e1 / 2.0 - 27.0 * e1 * e1 * e1 / 32.0) * Math.Sin(2 * R1);
            Phi1Rad = Phi1Rad + (21.0 * e1 * e1 / 16.0 - 55.0 * e1 * e1 * e1 * e1 / 32.0) * Math.Sin(4 * R1);
            Phi1Rad = Phi1Rad + (151.0 * e1 * e1 * e1 / 96.0) * Math.Sin(6.0 * R1);

            N1 = EquatorialRadius / Math.Sqrt(1 - eccentricitySquared * Math.Sin(Phi1Rad) * Math.Sin(Phi1Rad));
            T1 = Math.Tan(Phi1Rad) * Math.Tan(Phi1Rad);
            C1 = eccPrimeSquared * Math.Cos(Phi1Rad) * Math.Cos(Phi1Rad);
            // R1 is overwritten here, after the Phi1Rad series has used its earlier value.
            R1 = (EquatorialRadius * (1 - eccentricitySquared)) / (Math.Pow(1 - eccentricitySquared * Math.Sin(Phi1Rad) * Math.Sin(Phi1Rad), 1.5));

            D = x / (N1 * k0);


            //'Calculate Latitude and Longitude
            LatRad = Phi1Rad - (N1 * Math.Tan(Phi1Rad) / R1) * (D * D / 2.0 - (5.0 + 3.0 * T1 + 10.0 * C1 - 4.0 * C1 * C1 - 9.0 * eccPrimeSquared) * D * D * D * D / 24.0 + (61.0 + 90.0 * T1 + 298.0 * C1 + 45.0 * T1 * T1 - 252.0 * eccPrimeSquared - 3.0 * C1 * C1) * D * D * D * D * D * D / 720.0);
            LatDeg = LatRad * rad2deg;

            LongRad = (D - (1.0 + 2.0 * T1 + C1) * D * D * D / 6.0 + (5.0 - 2.0 * C1 + 28.0 * T1 - 3.0 * C1 * C1 + 8.0 * eccPrimeSquared + 24.0 * T1 * T1) * D * D * D * D * D / 120.0) / Math.Cos(Phi1Rad);
            // The longitude is not wrapped. Example: Easting 500000, Northing 0 and Zone "31n"
            // give x = y = 0 and every series term 0, so the result is latitude 0, longitude 3.
            LongDeg = LongOrigin + LongRad * rad2deg;



            Latitude = LatDeg;
            Longitude = LongDeg;




            return true;


        }
        /// <summary>
        /// The returned bearing is in degrees, clockwise from north.
        /// </summary>
        public void BearDist_between_two_points(double lng1, double lati1, double lng2, double lati2, out double Bearing, out double DistanceMtr)
        {
            // Bearing is in degrees
            // Distance is in metres
            double d;
            double Bearingrad;


            double Lon1rad = deg2rad * lng1;
            double Lat1rad = deg2rad * lati1;
            double Lon2rad = deg2rad * lng2;
            double Lat2rad = deg2rad * lati2;
            // The 1e-9 nudge keeps d above zero, so Sin(d) in the bearing denominator is never
            // zero for identical points.
            if (Math.Abs(Lon1rad - Lon2rad) < 0.000000001)
                Lon2rad = Lon2rad + 0.000000001;

            if (Math.Abs(Lat1rad - Lat2rad) < 0.000000001)
                Lat2rad = Lat2rad + 0.000000001;

            d = 2
              * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin((Lat1rad - Lat2rad)
                              / 2), 2)
                  + Math.Cos(Lat1rad) * Math.Cos(Lat2rad)
                          * Math.Pow(Math.Sin((Lon1rad - Lon2rad)
                                  / 2), 2)));
            // d is converted to arc-minutes, one arc-minute counting as a 1852 m nautical mile;
            // one degree of latitude gives 111120 m.
            DistanceMtr = 1852 * d * 180 * 60 / Math.PI;


            // Acos only returns 0 to pi, so the sign of the longitude difference chooses the side.
            // Due east at the equator gives 2pi - pi/2, which becomes 360 - 270 = 90. Due west
            // gives pi/2, which becomes 270.
            if (Math.Sin(Lon2rad - Lon1rad) < 0)
            {
                Bearingrad = Math.Acos((Math.Sin(Lat2rad) - Math.Sin(Lat1rad)
                        * Math.Cos(d))
                        / (Math.Sin(d) * Math.Cos(Lat1rad)));
            }
            else
            {
                Bearingrad = (2 * Math.PI) - Math.Acos((Math.Sin(Lat2rad) - Math.Sin(Lat1rad)
                        * Math.Cos(d))
                        / (Math.Sin(d) * Math.Cos(Lat1rad)));

            }
            // Rounding can push the Acos argument just outside -1..1 and give NaN. The angle is
            // then taken as 0, which yields a bearing of 360.
            if (double.IsNaN(Bearingrad))
                Bearingrad = 0;

            Bearing = (360 - (rad2deg * (Bearingrad)));
        }
        /// <summary>
        /// KmDist is divided by 1852 below, as metres per nautical mile.
        /// </summary>
        public void LatLon_from_BearDist(double long1, double lati1, double KmDist, double Bear, out double lat2, out double long2)
        {
            double Lat1rad;
            double Lon1rad;
            double Lat2rad;
            double Lon2rad;
            double Bearrad;
            double dRad;

            Lon1rad = deg2rad * long1;
            Lat1rad = deg2rad * lati1;

            // Turning the bearing counter-clockwise is why the longitude step below subtracts the
            // angle.
            Bearrad = deg2rad * (360f - Bear) ;  //' Bearing

            // For example, 111120 m gives pi * 111120 / 1852 / 180 / 60 = pi/180, one degree.
            dRad = Math.PI * (KmDist);    // -x Metres
            dRad = dRad / 1852;               //' Nautical miles
            dRad = dRad / 180;
            dRad = dRad / 60;                 //'Radians

            // From (0, 0) with bearing 0, Bearrad is 2pi, so one degree of distance gives latitude
            // 1.
            Lat2rad = Math.Asin(Math.Sin(Lat1rad) * Math.Cos(dRad) +
                Math.Cos(Lat1rad) * Math.Sin(dRad) * Math.Cos(Bearrad));

            Bearrad = Math.Atan2(Math.Sin(Bearrad) * Math.Sin(dRad) * Math.Cos(Lat1rad),
                Math.Cos(dRad) - Math.Sin(Lat1rad) * Math.Sin(Lat2rad));

            // Bearrad now holds the longitude change, and mod wraps the result into -pi up to pi.
            Lon2rad = mod(Lon1rad - Bearrad + Math.PI, 2 * Math.PI) - Math.PI;

         
           lat2 = rad2deg*Lat2rad;
           long2 = rad2deg*Lon2rad;

        }

        /// <summary>
        /// Uses truncating division, then lifts a negative result into 0..x. For example, y = -1
        /// and x = 2pi give -1 + 2pi = 5.28.
        /// </summary>
        private double mod(double y, double x)
        {
            double res;
            res = y - x * ((int)(y / x));
            if (res < 0) res += x;
            return res;
        }

        public double ConvertDeg2Rad(double deg)
        {
            return (deg2rad * deg);
        }
        public double ConvertRad2Deg(double rad)
        {
            return (rad * rad2deg);
        }


        /// <summary>
        /// Uses 8-degree bands from C at -80 up to X, whose band includes 84.
        /// </summary>
        private string UTMLetterDesignator(double Lat)
        {
            // This routine determines the correct UTM letter designator for the given latitude
            // returns Z if latitude is outside the UTM limits of 84N to 80S
            string LetterDesignator;

            if (84.0 >= Lat && Lat >= 72.0)
                LetterDesignator = "X";
            else if (72.0 > Lat && Lat >= 64.0)
                LetterDesignator = "W";
            else if (64.0 > Lat && Lat >= 56.0)
                LetterDesignator = "V";
            else if (56.0 > Lat && Lat >= 48.0)
                LetterDesignator = "U";
            else if (48.0 > Lat && Lat >= 40.0)
                LetterDesignator = "T";
            else if (40 > Lat && Lat >= 32.0)
                LetterDesignator = "S";
            else if (32.0 > Lat && Lat >= 24.0)
                LetterDesignator = "R";
            else if (24.0 > Lat && Lat >= 16.0)
                LetterDesignator = "Q";
            else if (16.0 > Lat && Lat >= 8.0)
                LetterDesignator = "P";
            else if (8.0 > Lat && Lat >= 0.0)
                LetterDesignator = "N";
            else if (0.0 > Lat && Lat >= -8.0)
                LetterDesignator = "M";
            else if (-8.0 > Lat && Lat >= -16.0)
                LetterDesignator = "L";
            else if (-16.0 > Lat && Lat >= -24.0)
                LetterDesignator = "K";
            else if (-24.0 > Lat && Lat >= -32.0)
                LetterDesignator = "J";
            else if (-32.0 > Lat && Lat >= -40.0)
                LetterDesignator = "H";
            else if (-40.0 > Lat && Lat >= -48.0)
                LetterDesignator = "G";
            else if (-48.0 > Lat && Lat >= -56.0)
                LetterDesignator = "F";
            else if (-56.0 > Lat && Lat >= -64.0)
                LetterDesignator = "E";
            else if (-64.0 > Lat && Lat >= -72.0)
                LetterDesignator = "D";
            else if (-72.0 > Lat && Lat >= -80.0)
                LetterDesignator = "C";
            else
                LetterDesignator = "Z"; // 'This is here as an error flag to show that the Latitude is outside the UTM limits
            // UTMtoGeo upper-cases the letter before its hemisphere test.
            LetterDesignator = LetterDesignator.ToLower();

            return LetterDesignator;
        }

    }
}
