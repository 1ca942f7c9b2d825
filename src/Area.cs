/*
 * Computes the area enclosed by a series of latitude/longitude points by converting each one to
 * UTM eastings and northings and summing shoelace cross terms. CalculateArea fixes one UTM zone
 * from the centre of the points' bounding box. It then feeds either every point or only the newest
 * one through ProcessPoint or ProcessPointLastPoint into Calc_Total, which adds that point's cross
 * term and segment length to MaxGPSpos. Calc_Acreage then adds the closing term back to the first
 * point, halves the sum and converts it to the chosen unit.
 */
using System;

namespace SurveyArea
{
    public class Area
    {
        /// <summary>
        /// Running state shared across calls: the first vertex (last_easting/last_northing), the
        /// previous vertex (east_prev/north_prev), the shoelace sum and the summed segment lengths.
        /// A complete recalculation replaces it, and incremental calls build on it.
        /// </summary>
        public GPS_MaxMinType MaxGPSpos;
        private AreaUnitType AreaUnit;

        public Globals settings = new Globals();
        PointData PrevPoint = new PointData();
        /// <summary>
        /// UTM zone used for every conversion. 0 means not yet chosen, so the zone is computed on
        /// the first CalculateArea call and then kept.
        /// </summary>
        UInt16 GZone=0;
        /// <summary>
        /// Count of points fed into Calc_Total since the last complete recalculation. When it
        /// equals StartAtNumber, the sums are reset and that point becomes the first vertex.
        /// </summary>
        UInt16 GNrPoints = 0;

        private Class_Geoconvert Geo = new Class_Geoconvert();
        UAID_Params retval = new UAID_Params();


        public Area()
        {
        }


        private double Calc_Acreage(PointData ThisGPSpos)
        {
            // Geo still holds the UTM position of the last processed point, which equals
            // east_prev/north_prev here. This evaluates to last.E*first.N - first.E*last.N, the
            // closing term from the last vertex back to the first. Example: the square
            // (0,0),(100,0),(100,100),(0,100) sums to 20000 before closing, its closing term is 0,
            // and the acreage is 20000/2 = 10000 square metres.
            Double Xa = MaxGPSpos.last_easting - MaxGPSpos.east_prev;
            Double Ya = MaxGPSpos.last_northing - MaxGPSpos.north_prev;
            Double Lineca = Math.Sqrt(Xa * Xa + Ya * Ya);

            Double lastpart = Ya * Geo.Easting - Xa * Geo.Northing;

            MaxGPSpos.acreage = (MaxGPSpos.total_area + lastpart) / 2;

            Double RetVal =  AreaConversion(this.AreaUnit , this.MaxGPSpos.acreage);
            return RetVal;
        }

        private void Calc_Total(PointData ThisGPSpos,UInt16 StartAtNumber)
        {
            Double Xa = Geo.Easting - MaxGPSpos.east_prev;
            Double Ya = Geo.Northing - MaxGPSpos.north_prev;
            Double Lineca = Math.Sqrt(Xa * Xa + Ya * Ya);

            Double lastpart;

            // The first point has no previous segment, so the sums start at zero and its position
            // is stored as the vertex that Calc_Acreage closes back to.
            if (GNrPoints == StartAtNumber)
            {
                this.MaxGPSpos.total_area = 0;
                this.MaxGPSpos.total_distance = 0;
                this.MaxGPSpos.last_easting = Geo.Easting;
                this.MaxGPSpos.last_northing = Geo.Northing;
                Xa = 0;
                Ya = 0;
                lastpart = 0;
                Lineca=0;
            }
            else
            {
                // With Xa and Ya taken against the previous point, this reduces to prev.E*N -
                // E*prev.N, the shoelace term for the segment prev to this. Example: (100,0) then
                // (100,100) gives 100*100 - 100*0 = 10000.
                lastpart = Ya * Geo.Easting - Xa * Geo.Northing;
            }


            MaxGPSpos.total_area = MaxGPSpos.total_area + lastpart;


            MaxGPSpos.total_distance = MaxGPSpos.total_distance + Lineca;

            // Stored last so that the next point's segment and cross term are measured from this
            // one.
            MaxGPSpos.east_prev = Geo.Easting;
            MaxGPSpos.north_prev = Geo.Northing;
            
        }


        private Double AreaConversion(AreaUnitType ThisAreaUnit, Double This_Total)
        {        
            // Abs makes the result independent of the winding direction of the points. The factors
            // convert from square metres: 10000 gives 1 hectare or 2.47 acres. A unit with no case
            // is returned in square metres.
            double p_total = Math.Abs(This_Total);

            switch (ThisAreaUnit)
            {
                case AreaUnitType.acres:
                    {
                        p_total = p_total * 0.000247; // going from square mtr to acres
                        break;
                    }
                case AreaUnitType.hectare:
                    {
                        p_total = p_total * 0.0001;
                        break;
                    }
                case AreaUnitType.SqFt:
                    {
                        p_total = p_total * 10.7639;
                        break;
                    }
                case AreaUnitType.SqMi:
                    {
                        p_total = p_total * 0.0000003861; // one square meter  = 0.0000003861800847 Square Miles
                        break;
                    }
                case AreaUnitType.SqMtr:
                    {
                        p_total = p_total * 1;
                        break;
                    }
                case AreaUnitType.SqKm:
                    {
                        p_total = p_total * 0.000001; // one square meter  = 0.000001 Square Kilometers
                        break;
                    }
            }            
            return p_total;            

        }

        private void ProcessPointLastPoint(PointData ThisPoint, UInt16 ZoneNr)
        {
            Geo.Latitude = ThisPoint.lat;
            Geo.Longitude = ThisPoint.lng;            

            Geo.GeoToUTM(ZoneNr);

            Calc_Total(ThisPoint, 0);
            GNrPoints++;
        }
        
        private void ProcessPoint(PointData ThisPoint, UInt16 ZoneNr)
        {
            Geo.Latitude = ThisPoint.lat;
            Geo.Longitude = ThisPoint.lng;
            Geo.GeoToUTM(ZoneNr);

           Calc_Total(ThisPoint, 0);

            GNrPoints++;
        }

        public UInt16 CalculateZone(System.Collections.ArrayList allpoints)
        {
            
            // The start values lie outside any real latitude or longitude, so the first point
            // replaces them. With an empty list, both midpoints work out to 500 + (-1000/2) = 0.
            Double minlat = 500;
            Double maxlat = -500;
            Double minlon = 500;
            Double maxlon = -500;
            Double midlat = 0;
            Double midlon = 0;

            foreach (PointData mypoint in allpoints)
            {
                if (mypoint.lat < minlat) { minlat = mypoint.lat; }
                if (mypoint.lat > maxlat) { maxlat = mypoint.lat; }

                if (mypoint.lng < minlon) { minlon = mypoint.lng; }
                if (mypoint.lng > maxlon) { maxlon = mypoint.lng; }
            }

            midlat = minlat + ((maxlat - minlat) / 2);
            midlon = minlon + ((maxlon - minlon) / 2);

            Geo.Latitude = midlat;
            Geo.Longitude = midlon;

            // Called with zone 0, and the zone the converter settles on is read back from ZoneNr.
            Geo.GeoToUTM(0);
            return(Geo.ZoneNr);

        }


        public Double CalculateArea(System.Collections.ArrayList allpoints,AreaUnitType ThisAreaUnit, bool CompleteRecalc)
        {
            // The zone is fixed from the first list seen, and later lists are still projected in
            // it.
            if (GZone == 0)
            {
                GZone = CalculateZone(allpoints);
            }

            if (CompleteRecalc == true)
            {

                // Fresh sums and count, then every point in order, so the first list element
                // becomes the closing vertex.
                MaxGPSpos = new GPS_MaxMinType();
                GNrPoints = 0;
                foreach (PointData mypoint in allpoints)
                {                    
                    ProcessPoint(mypoint, GZone);
                }
            
            }
            else {
                // Adds only the newest element to the sums from earlier calls, so the earlier
                // points must already have passed through here in the same order. The list must
                // hold at least one point.
                ProcessPointLastPoint((PointData)allpoints[allpoints.Count -1], GZone);
            }

            // Set before Calc_Acreage, which reads it for the conversion.
            this.AreaUnit = ThisAreaUnit;


            Double RetVal = 0;
            // An empty list returns 0 without calling Calc_Acreage.
            if (allpoints.Count > 0)
            {
                RetVal = Calc_Acreage((PointData)allpoints[0]);
            }
            return RetVal;
        }

    }
}
