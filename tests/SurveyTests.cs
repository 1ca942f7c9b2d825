/*
 * Tests the survey arithmetic and drawing: area through Form1 and through Area, the unit factors,
 * UTM zones and conversion, bearings and distances, map positions at several scales, and the
 * arrow's shape. Most tests use one square of about 10 000 m², so results can be checked against
 * round numbers. SquarePoints and SurveyedSquare build new objects on each call, so no test sees
 * positions that another test's mapping wrote.
 */
using System;
using System.Collections;
using SurveyArea;
using Xunit;

public class SurveyTests
{
    // A square of about 100 m by 100 m near 52 N, 5 E, walked anticlockwise.
    static readonly double[,] Square = { { 52.0, 5.0 }, { 52.0, 5.00146 }, { 52.000899, 5.00146 }, { 52.000899, 5.0 } };

    static ArrayList SquarePoints()
    {
        ArrayList points = new ArrayList();
        for (int i = 0; i < 4; i++)
        {
            points.Add(Point(Square[i, 0], Square[i, 1]));
        }
        return points;
    }

    static PointData Point(double lat, double lng)
    {
        PointData point = new PointData();
        point.lat = lat;
        point.lng = lng;
        return point;
    }

    static Form1 SurveyedSquare()
    {
        Form1 form = new Form1();
        for (int i = 0; i < 4; i++)
        {
            form.AddPoint(Square[i, 0], Square[i, 1]);
        }
        return form;
    }

    [Fact]
    public void AddedPointsGiveTheAreaInTheChosenUnitAndCancelAddsNothing()
    {
        Form1 form = SurveyedSquare();
        // 0, 0 is the cancel marker, so the count stays at 4.
        form.AddPoint(0, 0);

        Assert.Equal(4, form.AllPoints.Count);
        // The default unit turns about 10 000 m² into about 1, the factor 0.0001 that comes first
        // in EachUnitHasItsFactorFromSquareMetres.
        Assert.InRange(form.AreaValue, 0.99, 1.01);
    }

    [Fact]
    public void UnitChangeRecalculatesTheArea()
    {
        Form1 form = SurveyedSquare();

        form.ChangeUnit(AreaUnitType.SqMtr);
        Assert.InRange(form.AreaValue, 9900, 10100);
        double squareMetres = form.AreaValue;

        form.ChangeUnit(AreaUnitType.acres);
        // For example, 10 000 m² × 0.000247 = 2.47 acres.
        Assert.Equal(squareMetres * 0.000247, form.AreaValue, 9);
    }

    [Fact]
    public void ZoomRemapsEveryPointAtTheNewScale()
    {
        Form1 form = SurveyedSquare();
        int[] width = new int[2];
        int[] height = new int[2];
        for (int step = 0; step < 2; step++)
        {
            PointData[] p = (PointData[])form.AllPoints.ToArray(typeof(PointData));
            // y grows downward, so the northward side from point 1 to point 2 gives a negative
            // height, about -100 px at 1 px a metre.
            width[step] = p[1].x_pos - p[0].x_pos;
            height[step] = p[2].y_pos - p[1].y_pos;
            // From a 20 m to a 5 m grid: four times as many pixels a metre.
            form.Zoom(-2);
        }

        Assert.InRange(width[0], 99, 101);
        Assert.InRange(height[0], -101, -99);
        // The ±4 px allows for each position being rounded to whole pixels.
        Assert.InRange(width[1], 4 * width[0] - 4, 4 * width[0] + 4);
        Assert.InRange(height[1], 4 * height[0] - 4, 4 * height[0] + 4);

        // Steps far past either end are clamped to 1 and 15.
        form.Zoom(-20);
        Assert.Equal(1, form.ScaleNr);
        form.Zoom(20);
        Assert.Equal(15, form.ScaleNr);
    }

    [Fact]
    public void AreaOfSquareAddedPointByPointEqualsFullRecalculation()
    {
        Area stepwise = new Area();
        ArrayList points = new ArrayList();
        double area = 0;
        foreach (PointData point in SquarePoints())
        {
            points.Add(point);
            // false adds only the newest point to the running sums, and after the fourth call they
            // cover the closed square.
            area = stepwise.CalculateArea(points, AreaUnitType.SqMtr, false);
        }

        Assert.InRange(area, 9900, 10100);
        Assert.Equal(area, new Area().CalculateArea(SquarePoints(), AreaUnitType.SqMtr, true), 6);

        // Walking the other way gives the same area.
        ArrayList reversed = SquarePoints();
        reversed.Reverse();
        // The reversed walk gives the same positive area, so the direction of travel does not
        // change the sign.
        Assert.Equal(area, new Area().CalculateArea(reversed, AreaUnitType.SqMtr, true), 6);
    }

    [Fact]
    public void EachUnitHasItsFactorFromSquareMetres()
    {
        double squareMetres = new Area().CalculateArea(SquarePoints(), AreaUnitType.SqMtr, true);
        // The factors are in AreaUnitType order 0 to 5; index 2, square metres, is 1.
        double[] factors = { 0.0001, 0.000247, 1, 10.7639, 0.000001, 0.0000003861 };

        for (int unit = 0; unit < 6; unit++)
        {
            double value = new Area().CalculateArea(SquarePoints(), (AreaUnitType)unit, true);
            Assert.Equal(squareMetres * factors[unit], value, 9);
        }
    }

    [Fact]
    public void CalculateZoneTakesTheCentreOfThePoints()
    {
        ArrayList points = new ArrayList();
        points.Add(Point(50, 5.5));
        // A centre of 5.5 E gives (5.5 + 180) / 6 = 30.9, whose floor plus one is 31.
        Assert.Equal(31, new Area().CalculateZone(points));

        // Centre 6.05 E lies in the next zone.
        points.Add(Point(50.1, 6.6));
        // (6.05 + 180) / 6 = 31.008, so the floor plus one gives 32.
        Assert.Equal(32, new Area().CalculateZone(points));

        // No points: the centre is 0,0.
        Assert.Equal(31, new Area().CalculateZone(new ArrayList()));
    }

    [Fact]
    public void GeoToUtmAndBackNorthAndSouth()
    {
        Class_Geoconvert geo = new Class_Geoconvert();

        // On zone 31's central meridian, 3 E, at the equator, the easting is the false easting 500
        // 000 and the northing is 0.
        geo.GeoToUTM(0.0, 3.0);
        Assert.Equal(500000, geo.Easting, 3);
        Assert.Equal(0, geo.Northing, 3);

        geo.GeoToUTM(50.0, 10.0);
        // Zone joins the number with a lower-case latitude band letter.
        Assert.Equal("32u", geo.Zone);
        Assert.Equal(32, geo.ZoneNr);
        geo.UTMtoGeo();
        Assert.Equal(50.0, geo.Latitude, 6);
        Assert.Equal(10.0, geo.Longitude, 6);

        geo.Latitude = -33.9;
        geo.Longitude = 18.4;
        // Here the position is set through the properties before the one-argument GeoToUTM; south
        // of the equator the northing carries the 10 000 000 m false northing, so about 3.75
        // million m south lands near 6.25 million.
        geo.GeoToUTM(0);
        Assert.Equal("34h", geo.Zone);
        Assert.InRange(geo.Northing, 6000000, 10000000);
        geo.UTMtoGeo();
        Assert.Equal(-33.9, geo.Latitude, 6);
        Assert.Equal(18.4, geo.Longitude, 6);

        // Norway's wide zone 32.
        geo.GeoToUTM(60.0, 5.0);
        // By the six-degree rule 5 E would be zone 31, but the V band west of Norway is widened
        // into zone 32.
        Assert.Equal("32v", geo.Zone);
    }

    [Fact]
    public void BearingDistanceAndBack()
    {
        Class_Geoconvert geo = new Class_Geoconvert();
        double bearing, distance, lat, lng;

        // One arc-minute is 1852 m.
        geo.BearDist_between_two_points(0, 0, 1.0 / 60, 0, out bearing, out distance);
        Assert.Equal(90, bearing, 3);
        Assert.Equal(1852, distance, 1);

        geo.BearDist_between_two_points(0, 0, 0, -1.0 / 60, out bearing, out distance);
        Assert.Equal(180, bearing, 3);

        // Starting at 5 E, 52 N, 1852 m at bearing 0 adds one arc-minute of latitude and leaves
        // the longitude unchanged.
        geo.LatLon_from_BearDist(5, 52, 1852, 0, out lat, out lng);
        Assert.Equal(52 + 1.0 / 60, lat, 6);
        Assert.Equal(5, lng, 6);
        geo.LatLon_from_BearDist(0, 0, 1852, 90, out lat, out lng);
        Assert.Equal(0, lat, 6);
        Assert.Equal(1.0 / 60, lng, 6);

        Assert.Equal(Math.PI, geo.ConvertDeg2Rad(180), 9);
        Assert.Equal(180, geo.ConvertRad2Deg(Math.PI), 6);
    }

    [Fact]
    public void DrawMapRedrawsAllOnZoomAndDrawOnePositionMapsFromTheCentre()
    {
        ClassMap map = new ClassMap();
        bool redraw;
        // On the first call there is no centre yet, so every point is mapped and redraw is true;
        // scale 5 gives a 20 m grid.
        ArrayList points = map.DrawMap(SquarePoints(), new PointData(), 5, out redraw);
        Assert.True(redraw);
        Assert.Equal(20, map.grid_size);

        // Redrawn, the map is centred on the newest point.
        PointData newest = (PointData)points[3];
        Assert.Equal(map.MapWidth / 2, newest.x_pos);
        Assert.Equal(map.MapHeight / 2, newest.y_pos);

        // 50 m east of the centre at 1 px a metre.
        double lat, lng;
        new Class_Geoconvert().LatLon_from_BearDist(newest.lng, newest.lat, 50, 90, out lat, out lng);
        // About 50 px right of the centre at 1 px a metre; the point is due east, so y stays on
        // the centre row of the newest point.
        PointData east = map.DrawOnePosition(Point(lat, lng));
        Assert.InRange(east.x_pos, 169, 171);
        Assert.Equal(61, east.y_pos);

        // A point near the centre at the same scale maps alone.
        points.Add(Point(lat, lng));
        map.DrawMap(points, new PointData(), 5, out redraw);
        // At the same scale, a point near the centre is mapped alone, so redraw is false.
        Assert.False(redraw);

        map.DrawMap(points, new PointData(), 3, out redraw);
        // A change of scale forces a full remap, and scale 3 is a 5 m grid.
        Assert.True(redraw);
        Assert.Equal(5, map.grid_size);

        // At the finest scale, 20 px a metre, the map recentres on a point 2 km north and the
        // first point lies 2100 m, 42000 px, south of it.
        points.Add(Point(newest.lat + 0.018, newest.lng));
        map.DrawMap(points, new PointData(), 1, out redraw);
        Assert.InRange(((PointData)points[0]).y_pos - map.MapHeight / 2, 41900, 42100);
    }

    [Fact]
    public void ArrowIsSevenClosedSegmentsWithItsTipAtThePoint()
    {
        // Angle 0 with the tip at (100, 50): seven segments, each ending where the next begins,
        // and the body lies at or below the tip because y grows downward.
        ArrayList up = new Class_Arrow().CalcArrow(0, 100, 50);
        Assert.Equal(7, up.Count);
        for (int i = 0; i < 7; i++)
        {
            Class_Arrow.LineType line = (Class_Arrow.LineType)up[i];
            Class_Arrow.LineType next = (Class_Arrow.LineType)up[(i + 1) % 7];
            Assert.Equal(line.end, next.start);
            Assert.True(line.end.y >= 50);
        }
        Assert.Equal(100, ((Class_Arrow.LineType)up[0]).start.x);
        Assert.Equal(50, ((Class_Arrow.LineType)up[0]).start.y);

        // Turned to the east, the body lies west of the tip.
        foreach (Class_Arrow.LineType line in new Class_Arrow().CalcArrow(Math.PI / 2, 100, 50))
        {
            Assert.True(line.end.x <= 100);
        }
    }
}
