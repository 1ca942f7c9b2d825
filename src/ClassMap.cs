/*
 * Projects latitude/longitude points onto a small pixel map centred on a reference point, and
 * tracks when the whole map must be redrawn. DrawMap sets the centre on first use and turns a
 * scale number into grid_size and MapScale. CalcMapCoordinates then projects the newest point with
 * CalcXY. If that point lands near an edge, or the scale changed, it re-centres on the newest
 * point and reprojects the whole list in place. The list is updated in place and returned, and the
 * out flag tells the caller whether every point moved or only the last one.
 */
using System;
using System.Collections;

namespace SurveyArea
{
    public class ClassMap
    {
        /// <summary>
        /// Distance covered by one grid step. CalcScaleFromNr pairs it with MapScale so that one
        /// step spans 20 pixels.
        /// </summary>
        public int grid_size;

        int GScaleNr = 0;
        /// <summary>
        /// Sentinel extremes outside any real coordinate. LatMid and LngMid both being 0 means the
        /// centre has not been set yet.
        /// </summary>
        double LatMin = 500;
        double LatMax = -500;
        double LngMin = 500;
        double LngMax = -500;
        double LatMid = 0;
        double LngMid = 0;
        public int MapWidth = 240;
        public int MapHeight = 123;
        /// <summary>
        /// Pixels per unit of the distance returned by BearDist_between_two_points. CalcXY
        /// multiplies offsets by it.
        /// </summary>
        double MapScale = 0;

        /// <summary>
        /// Set when the scale number changes or the newest point nears an edge, and cleared once
        /// CalcMapCoordinates has reprojected every point. While it is set, FindBoundaries centres
        /// on the last point instead of the bounding box.
        /// </summary>
        public bool G_flag_redraw_all = false;

        public ClassMap() { }


        public System.Collections.ArrayList DrawMap(System.Collections.ArrayList AllPnts, PointData lastLatLng, int ScaleNr, out bool IsRedraw)
        {
            // A (0,0) position is treated as no new fix and replaced by the list's last element,
            // so the list must not be empty.
            if ((lastLatLng.lat == 0) && (lastLatLng.lng == 0))
            {
                lastLatLng = (PointData)AllPnts[AllPnts.Count - 1];
            }
            // Appended only so that the first FindBoundaries call includes it, and removed again
            // before projection.
            AllPnts.Add(lastLatLng);

            if ((LatMid == 0) && (LngMid == 0))
            {
                // Runs only while the centre is unset. After that, the centre moves only through a
                // full redraw.
                FindBoundaries(AllPnts);
            }

            // A changed ScaleNr flags a full redraw, and sets the scale before the points are
            // mapped.
            if (ScaleNr != GScaleNr)
            {
                GScaleNr = ScaleNr;
                G_flag_redraw_all = true;
            }            
            CalcScaleFromNr(GScaleNr);

            AllPnts.RemoveAt(AllPnts.Count - 1);
            // True when every point was reprojected, false when only the last one changed.
            IsRedraw = CalcMapCoordinates(AllPnts);

            return AllPnts;
        }


        /// <summary>
        /// Projects one point with the current centre and scale, without touching the list or the
        /// redraw flag.
        /// </summary>
        public PointData DrawOnePosition(PointData onepoint)
        {
           return CalcXY(onepoint);
        }

        void FindBoundaries(System.Collections.ArrayList AllPnts)
        {
            LatMin = 999;
            LatMax = -999;
            LngMin = 999;
            LngMax = -999;
            if (G_flag_redraw_all == false)
            {
                foreach (PointData thiselement in AllPnts)
                {
                    // Points with a zero latitude or longitude are skipped as missing fixes.
                    // Example: latitudes 10.0 and 10.2 give LatMid 10.1.
                    if ((thiselement.lat != 0) && (thiselement.lng != 0))
                    {
                        if (thiselement.lat < LatMin)
                        {
                            LatMin = thiselement.lat;
                        }
                        if (thiselement.lat > LatMax)
                        {
                            LatMax = thiselement.lat;
                        }
                        if (thiselement.lng < LngMin)
                        {
                            LngMin = thiselement.lng;
                        }
                        if (thiselement.lng > LngMax)
                        {
                            LngMax = thiselement.lng;
                        }
                    }
                }

                LatMid = LatMin + ((LatMax - LatMin) / 2);
                LngMid = LngMin + ((LngMax - LngMin) / 2);
            }
            else
            {
                // During a redraw the centre is the last list point, so the map follows the newest
                // position.
                PointData thiselement = (PointData)AllPnts[AllPnts.Count - 1];
                LatMid = thiselement.lat;
                LngMid = thiselement.lng;
            }

        }



        void CalcScaleFromNr(int ScaleNr)
        {
            switch (ScaleNr)
            {
                case 1: grid_size = 1; break;
                case 2: grid_size = 2; break;
                case 3: grid_size = 5; break;
                case 4: grid_size = 10; break;
                case 5: grid_size = 20; break;
                case 6: grid_size = 50; break;
                case 7: grid_size = 100; break;
                case 8: grid_size = 200; break;
                case 9: grid_size = 500; break;
                case 10: grid_size = 1000; break;
                case 11: grid_size = 2000; break;
                case 12: grid_size = 5000; break;
                case 13: grid_size = 10000; break;
                case 14: grid_size = 50000; break;
                case 15: grid_size = 100000; break;
                default: grid_size = 20; break;
            }  // switch

            // Example: ScaleNr 4 gives grid_size 10 and MapScale 2.0. An unlisted number falls
            // back to 20 and 1.0.
            MapScale = 1.0 / (grid_size / 20.0);

        }



        /// <summary>
        /// Fits the bounding box into the map less a 10-pixel margin. It takes the smaller of the
        /// horizontal and vertical scales so that both extents fit.
        /// </summary>
        void CalcScale()
        {
            double utb, ubl, dutb, dubl;
            double ys = 0;
            double xs = 0;
            double rd = 0;

            Class_Geoconvert Geo = new Class_Geoconvert();
            // Measures the east-west width along the middle latitude, then the north-south height
            // along the middle longitude. The second out value is the distance.
            Geo.BearDist_between_two_points(LngMin, LatMid, LngMax, LatMid, out rd, out ys);


            utb = ys;


            Geo.BearDist_between_two_points(LngMid, LatMin, LngMid, LatMax, out rd, out ys);
            ubl = ys;

            dutb = (this.MapWidth - 10) / utb;
            dubl = (this.MapHeight - 10) / ubl;

            if (dutb > dubl)
            {
                this.MapScale = dubl;
            }
            else {
                this.MapScale = dutb;
            }

            // Rounds the distance per pixel to a 1-2-5 step and sets grid_size to 20 pixels' worth
            // of it, while MapScale keeps the unrounded value. Example: MapScale 0.25 gives 4,
            // which rounds to 5, so grid_size = 20 / 0.2 = 100.
            double c = Round(1 / MapScale);
            c = 1 / c;
            c = Convert.ToInt32(20 / c);

            this.grid_size = Convert.ToInt32(c);

        }


        bool CalcMapCoordinates(System.Collections.ArrayList AllPnts)
        {

            // An empty list has nothing to project and is reported as a full redraw.
            if (AllPnts.Count == 0)
            {
                return true;
            }

            // important this needs to be run after all data has been imported

            PointData newestPoint = (PointData)AllPnts[AllPnts.Count-1];
            newestPoint = CalcXY(newestPoint);


            // With the default 240x123 map, a redraw is forced when x falls outside 5..235 or y
            // falls outside 20..103.
            if ((newestPoint.x_pos > (MapWidth - 5)) | (newestPoint.x_pos < (5)) | (newestPoint.y_pos > (MapHeight - 20)) | (newestPoint.y_pos < (20)))
            {
                this.G_flag_redraw_all = true;
            }

            // Without a redraw, only the newest element is swapped for its projected copy. Earlier
            // elements keep the x_pos and y_pos from previous calls, so the caller must pass back
            // the list it was given.
            if (this.G_flag_redraw_all == false)
            {

                // plot only one
                AllPnts.RemoveAt(AllPnts.Count - 1);
                AllPnts.Add(newestPoint);
            }
            else
            {
                
                // The flag is still set, so this re-centres on the newest point before every
                // element is replaced by a projected copy at the same index.
                FindBoundaries(AllPnts);
                int cnt= AllPnts.Count;
                for (int i = 0; i < cnt; i++)
                {
                    PointData thispoint = (PointData)AllPnts[i];
                    PointData newpoint = CalcXY(thispoint);
                    AllPnts.RemoveAt(i);
                    AllPnts.Insert(i, newpoint);
                }
                this.G_flag_redraw_all = false;
                return true;
            }

            return this.G_flag_redraw_all;
        }


		/// <summary>
		/// Rounds a positive value up to the next 1, 2 or 5 step of its power of ten. Example:
		/// 0.037 scales to 3.7 with pwr -2, its ceiling 4 maps to 5, giving 0.05. 120 becomes 1.2
		/// with pwr 2, ceiling 2, giving 200.
		/// </summary>
		double Round(double thisscale)
        {
            double retval;
            double scale = thisscale;
            double pwr = 0;

            do
            {
                if (scale > 10)
                {
                    scale = scale / 10;
                    pwr++;
                }
            } while (scale >10) ;

            do
            {
                if (scale < 1)
                {
                    scale = scale * 10;
                    pwr--;
                }
            } while (scale < 1);
            

			int scaleWork=Convert.ToInt32(Math.Ceiling(scale));   
			double scaleOut=0;

		switch(scaleWork){
			case 0: scaleOut=1; break;
			case 1: scaleOut=1; break;
			case 2: scaleOut=2; break;
			case 3: scaleOut=5; break;
			case 4: scaleOut=5; break;
			case 5: scaleOut=5; break;
			case 6: scaleOut=10; break;
			case 7: scaleOut=10; break;
			case 8: scaleOut=10; break;
			case 9: scaleOut=10; break;
			}
		
			retval=scaleOut*Math.Pow(10,pwr);
			
			return retval;
        }


        	/// <summary>
        	/// Starts from the centre pixel and copies lat, lng and NrPoints into a new PointData
        	/// that receives the pixel position.
        	/// </summary>
        	PointData CalcXY(PointData ThisPoint)
		{
            Int32 x = this.MapWidth / 2;
            Int32 y = this.MapHeight / 2;

			PointData LatLng=new PointData();
            LatLng.lat = ThisPoint.lat;
            LatLng.lng = ThisPoint.lng;
            LatLng.NrPoints = ThisPoint.NrPoints;
			           
            double dist, bear, eastOffset, northOffset;
            Class_Geoconvert Geo = new Class_Geoconvert();

            while (true)
            {
                // If the bearing comes back NaN, the latitude is raised by 0.0000001 and the call
                // repeated until a number is returned.
                Geo.BearDist_between_two_points(LngMid, LatMid, ThisPoint.lng, ThisPoint.lat, out bear, out dist);
            if (double.IsNaN(bear) == false)
                {
                    break;
                }
                ThisPoint.lat = ThisPoint.lat + 0.0000001;
            }
            // The bearing is treated as measured from north. Sin gives the east offset on x, and
            // cos gives the north offset, which is subtracted from y because screen y grows
            // downward. Example: scale 1, distance 50, bearing 90 gives (170, 61). Convert.ToInt32
            // rounds; at the finest scale, 20 px a metre, a point 2 km away lies 40000 px off.
            bear = Geo.ConvertDeg2Rad(bear);
			eastOffset=dist*Math.Sin(bear);
			northOffset=dist*Math.Cos(bear);
			LatLng.x_pos=(x+Convert.ToInt32(this.MapScale* eastOffset));
			LatLng.y_pos = (y - Convert.ToInt32(this.MapScale * northOffset));

			return LatLng;
		}






    }
}
