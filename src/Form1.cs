/*
 * Runs the survey window: points arrive one at a time through the FormUser dialog or all at once
 * from a shapefile, and every change ends in ShowSurvey, which recomputes screen positions,
 * refreshes the labels and queues a repaint of the map panel. AllPoints, AreaValue, myArea and
 * myMap are shared by all handlers. Area and ClassMap keep state between calls, so opening a file
 * gives the survey new instances of both. The area is summed point by point as points are added
 * and recomputed in full when the unit changes or a file opens. The menu handlers only gather
 * input and pass it to public methods, which can also be called without any dialog.
 */
namespace SurveyArea
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The main window: the survey's points, their area in the chosen unit and the map.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemFile;
        private System.Windows.Forms.MenuItem menuItemOpen;
        private System.Windows.Forms.MenuItem menuItemSaveAs;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuItemSurvey;
        private System.Windows.Forms.MenuItem menuItemAddPoint;
        private System.Windows.Forms.MenuItem menuItemZoomIn;
        private System.Windows.Forms.MenuItem menuItemZoomOut;
        private System.Windows.Forms.Label label_Area;
        private System.Windows.Forms.ComboBox comboBox_Unit;
        private System.Windows.Forms.Label label_Grid;
        private System.Windows.Forms.Panel panelMap;

        /// <summary>
        /// The survey's points in the order they were added, and the area they enclose in
        /// settings.AreaUnit.
        /// </summary>
        public ArrayList AllPoints = new ArrayList();
        /// <summary>
        /// Set only by AddPoint and ChangeUnit; OpenSurvey zeroes it before ChangeUnit fills it
        /// again.
        /// </summary>
        public double AreaValue = 0;
        public Globals settings = new Globals();
        /// <summary>
        /// ClassMap's scale number, 1 to 15; 5 is a 20 m grid.
        /// </summary>
        public int ScaleNr = 5;

        /// <summary>
        /// Holds state from one call to the next, so one instance belongs to one survey; OpenSurvey
        /// replaces it.
        /// </summary>
        private Area myArea = new Area();
        /// <summary>
        /// Its MapWidth and MapHeight size panelMap, and the centre and grid_size it keeps decide
        /// both the point positions and what the paint handler draws.
        /// </summary>
        private ClassMap myMap = new ClassMap();

        public Form1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Field initialisers have already run, which matters here: settings.AreaUnit gives the
        /// combo its first selection and myMap gives the panel its size. SelectedIndex is set
        /// before SelectedIndexChanged is hooked up, so ChangeUnit does not run while the form is
        /// being built.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.menuItemOpen = new System.Windows.Forms.MenuItem();
            this.menuItemSaveAs = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemSurvey = new System.Windows.Forms.MenuItem();
            this.menuItemAddPoint = new System.Windows.Forms.MenuItem();
            this.menuItemZoomIn = new System.Windows.Forms.MenuItem();
            this.menuItemZoomOut = new System.Windows.Forms.MenuItem();
            this.label_Area = new System.Windows.Forms.Label();
            this.comboBox_Unit = new System.Windows.Forms.ComboBox();
            this.label_Grid = new System.Windows.Forms.Label();
            this.panelMap = new System.Windows.Forms.Panel();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemFile);
            this.mainMenu1.MenuItems.Add(this.menuItemSurvey);
            // 
            // menuItemFile
            // 
            this.menuItemFile.MenuItems.Add(this.menuItemOpen);
            this.menuItemFile.MenuItems.Add(this.menuItemSaveAs);
            this.menuItemFile.MenuItems.Add(this.menuItemAbout);
            this.menuItemFile.Text = "File";
            // 
            // menuItemOpen
            // 
            this.menuItemOpen.Text = "Open";
            this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
            // 
            // menuItemSaveAs
            // 
            this.menuItemSaveAs.Text = "Save As";
            this.menuItemSaveAs.Click += new System.EventHandler(this.menuItemSaveAs_Click);
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Text = "About";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            // 
            // menuItemSurvey
            // 
            this.menuItemSurvey.MenuItems.Add(this.menuItemAddPoint);
            this.menuItemSurvey.MenuItems.Add(this.menuItemZoomIn);
            this.menuItemSurvey.MenuItems.Add(this.menuItemZoomOut);
            this.menuItemSurvey.Text = "Survey";
            // 
            // menuItemAddPoint
            // 
            this.menuItemAddPoint.Text = "Add Point";
            this.menuItemAddPoint.Click += new System.EventHandler(this.menuItemAddPoint_Click);
            // 
            // menuItemZoomIn
            // 
            this.menuItemZoomIn.Text = "Zoom In";
            this.menuItemZoomIn.Click += new System.EventHandler(this.menuItemZoomIn_Click);
            // 
            // menuItemZoomOut
            // 
            this.menuItemZoomOut.Text = "Zoom Out";
            this.menuItemZoomOut.Click += new System.EventHandler(this.menuItemZoomOut_Click);
            // 
            // label_Area
            // 
            this.label_Area.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label_Area.Location = new System.Drawing.Point(0, 0);
            this.label_Area.Size = new System.Drawing.Size(240, 20);
            this.label_Area.Text = "No points";
            // 
            // comboBox_Unit
            // 
            this.comboBox_Unit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Unit.Items.AddRange(Enum.GetNames(typeof(AreaUnitType)));
            this.comboBox_Unit.Location = new System.Drawing.Point(0, 24);
            this.comboBox_Unit.Size = new System.Drawing.Size(100, 21);
            this.comboBox_Unit.SelectedIndex = (int)this.settings.AreaUnit;
            this.comboBox_Unit.SelectedIndexChanged += new System.EventHandler(this.comboBox_Unit_SelectedIndexChanged);
            // 
            // label_Grid
            // 
            this.label_Grid.Location = new System.Drawing.Point(112, 28);
            this.label_Grid.Size = new System.Drawing.Size(128, 16);
            this.label_Grid.Text = "";
            // 
            // panelMap
            // 
            this.panelMap.BackColor = System.Drawing.Color.White;
            this.panelMap.Location = new System.Drawing.Point(0, 48);
            this.panelMap.Size = new System.Drawing.Size(this.myMap.MapWidth, this.myMap.MapHeight);
            this.panelMap.Paint += new System.Windows.Forms.PaintEventHandler(this.panelMap_Paint);
            // 
            // Form1
            // 
            this.BackColor = System.Drawing.Color.Yellow;
            this.ClientSize = new System.Drawing.Size(240, 214);
            this.Controls.Add(this.panelMap);
            this.Controls.Add(this.label_Grid);
            this.Controls.Add(this.comboBox_Unit);
            this.Controls.Add(this.label_Area);
            this.Menu = this.mainMenu1;
            this.Text = "SurveyArea";
            this.Load += new System.EventHandler(this.Form1_Load);
        }

        /// <summary>
        /// Load is raised only when the form is first shown, so a Form1 that is built but never
        /// shown skips this check.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Unlicensed, the licence form opens; "Demo Mode" closes it and the program goes on.
            FormAbout myFormAbout = new FormAbout();
            if (myFormAbout.verify_license() == false)
            {
                myFormAbout.ShowDialog();
            }
        }

        /// <summary>
        /// Unlike Load, this always opens the form, after filling licOK from a fresh check.
        /// </summary>
        private void menuItemAbout_Click(object sender, System.EventArgs e)
        {
            FormAbout myFormAbout = new FormAbout();
            myFormAbout.licOK = myFormAbout.verify_license();
            myFormAbout.ShowDialog();
        }

        /// <summary>
        /// ShowDialog blocks until FormUser closes; its coordinates are then read however it was
        /// closed, and AddPoint drops the cancel case.
        /// </summary>
        private void menuItemAddPoint_Click(object sender, System.EventArgs e)
        {
            FormUser myFormUser = new FormUser();
            myFormUser.ShowDialog();
            this.AddPoint(myFormUser.Dbl_Latitude, myFormUser.Dbl_Longitude);
        }

        /// <summary>
        /// Both 0 is what FormUser leaves after Cancel, and adds nothing.
        /// </summary>
        public void AddPoint(double lat, double lng)
        {
            // This also drops a point entered at exactly 0, 0.
            if ((lat == 0) && (lng == 0))
            {
                return;
            }
            PointData newpoint = new PointData();
            newpoint.lat = lat;
            newpoint.lng = lng;
            // Points keep their entry order, and the outline runs through them in that order and
            // closes from the last back to the first.
            this.AllPoints.Add(newpoint);

            // Only the newest point is added to the area's running sums.
            this.AreaValue = this.myArea.CalculateArea(this.AllPoints, this.settings.AreaUnit, false);
            this.ShowSurvey();
        }

        private void comboBox_Unit_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The index is cast straight to AreaUnitType, so index and value agree only while the
            // enum's values run 0, 1, 2 and so on without gaps, the order Enum.GetNames lists them
            // in.
            this.ChangeUnit((AreaUnitType)this.comboBox_Unit.SelectedIndex);
        }

        /// <summary>
        /// ShowSurvey runs even with no points, so the label shows the new unit at once.
        /// </summary>
        public void ChangeUnit(AreaUnitType unit)
        {
            this.settings.AreaUnit = unit;
            // Area fixes its zone on its first call, so it is not called before there is a point.
            if (this.AllPoints.Count > 0)
            {
                // true makes Area recompute from every point in the new unit, unlike AddPoint's
                // false; for example, a square of about 10 000 m² switched to acres gives about 10
                // 000 × 0.000247 = 2.47.
                this.AreaValue = this.myArea.CalculateArea(this.AllPoints, this.settings.AreaUnit, true);
            }
            this.ShowSurvey();
        }

        private void menuItemZoomIn_Click(object sender, System.EventArgs e)
        {
            // A smaller ScaleNr is a finer grid: scale 5 is a 20 m grid and scale 3 a 5 m grid.
            this.Zoom(-1);
        }

        private void menuItemZoomOut_Click(object sender, System.EventArgs e)
        {
            this.Zoom(1);
        }

        /// <summary>
        /// Steps ScaleNr by step, kept between 1 and 15.
        /// </summary>
        public void Zoom(int step)
        {
            // For example, ScaleNr 2 with step -5 gives -3, which Math.Max raises to 1.
            this.ScaleNr = Math.Max(1, Math.Min(15, this.ScaleNr + step));
            // ShowSurvey makes DrawMap remap every point at the new scale.
            this.ShowSurvey();
        }

        private void menuItemSaveAs_Click(object sender, System.EventArgs e)
        {
            Form_SaveAs myFormSaveAs = new Form_SaveAs();
            myFormSaveAs.SaveFname = "survey.shp";
            myFormSaveAs.ShowDialog();
            // Whatever SaveFname holds after the dialog closes is passed on; with the root
            // location chosen, "field.shp" comes back as "\field.shp".
            this.SaveSurvey(myFormSaveAs.SaveFname);
        }

        /// <summary>
        /// "" is a cancelled save and writes nothing. The .shx and .dbf go beside the .shp.
        /// </summary>
        public void SaveSurvey(string fname)
        {
            if (fname == "")
            {
                return;
            }
            // WriteSHPfile_Polygon derives the other two names from ".shp".
            if (fname.ToLower().EndsWith(".shp") == false)
            {
                // "field" becomes "field.shp", while "Field.SHP" is kept as it is because the test
                // is made on the lower-case name.
                fname = fname + ".shp";
            }
            ArrayList records = new ArrayList();
            // The writer takes a list of records, each a list of points, so the whole survey is
            // written as one record.
            records.Add(this.AllPoints);
            Esri_shape myShape = new Esri_shape();
            myShape.WriteSHPfile_Polygon(fname, records);
        }

        private void menuItemOpen_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog myOpenFileDialog = new OpenFileDialog();
            myOpenFileDialog.Filter = "Shapefiles (*.shp)|*.shp";
            // A cancelled dialog leaves the survey untouched.
            if (myOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.OpenSurvey(myOpenFileDialog.FileName);
            }
        }

        /// <summary>
        /// The first part of the first record becomes the survey. An empty or unsupported file
        /// leaves the survey as it was.
        /// </summary>
        public void OpenSurvey(string fname)
        {
            Esri_shape myShape = new Esri_shape();
            ArrayList records = myShape.ReadSHPfile(fname);
            // ReadSHPfile gives an empty list for a missing file, so that case also returns here.
            if ((records.Count == 0) || (((ArrayList)records[0]).Count == 0))
            {
                return;
            }

            // The old list is replaced only after the checks pass, so a file that fails them
            // leaves the survey whole.
            this.AllPoints = new ArrayList();
            // Read records nest one level deeper than written ones: records[0] is a list of parts,
            // and its part 0 is a list of pointLatLng, copied here into PointData.
            foreach (pointLatLng onepoint in (ArrayList)((ArrayList)records[0])[0])
            {
                PointData newpoint = new PointData();
                newpoint.lat = onepoint.lat;
                newpoint.lng = onepoint.lng;
                this.AllPoints.Add(newpoint);
            }

            // Area fixes its zone and ClassMap its centre on first use, so both start afresh.
            this.myArea = new Area();
            this.myMap = new ClassMap();
            this.AreaValue = 0;
            // ChangeUnit recomputes the area in full with the fresh Area and redraws with the
            // fresh ClassMap.
            this.ChangeUnit(this.settings.AreaUnit);
        }

        /// <summary>
        /// Maps the points, when there are any, and shows the area and the grid.
        /// </summary>
        private void ShowSurvey()
        {
            bool redraw;
            if (this.AllPoints.Count > 0)
            {
                // DrawMap writes x_pos and y_pos into the points and returns the list, which
                // replaces AllPoints; redraw reports whether every point was remapped or only the
                // newest.
                this.AllPoints = this.myMap.DrawMap(this.AllPoints, new PointData(), this.ScaleNr, out redraw);
            }
            // For example, 9987.4 in SqMtr with four points reads "9987.40 SqMtr (4 points)".
            this.label_Area.Text = this.AreaValue.ToString("0.00") + " " + this.settings.AreaUnit.ToString() + " (" + this.AllPoints.Count.ToString() + " points)";
            this.label_Grid.Text = "Grid " + this.myMap.grid_size.ToString() + " m";
            // Invalidate only queues a repaint; panelMap_Paint then draws from the x_pos and y_pos
            // set above.
            this.panelMap.Invalidate();
        }

        private void panelMap_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Pen gridPen = new Pen(Color.LightGray);
            Pen linePen = new Pen(Color.Blue);
            Pen arrowPen = new Pen(Color.Red);

            // One grid cell is 20 pixels, grid_size metres.
            for (int x = 0; x < this.myMap.MapWidth; x += 20)
            {
                g.DrawLine(gridPen, x, 0, x, this.myMap.MapHeight);
            }
            for (int y = 0; y < this.myMap.MapHeight; y += 20)
            {
                g.DrawLine(gridPen, 0, y, this.myMap.MapWidth, y);
            }

            int cnt = this.AllPoints.Count;
            if (cnt == 0)
            {
                return;
            }

            // The points in order, then back to the first.
            for (int i = 0; i < cnt; i++)
            {
                PointData from = (PointData)this.AllPoints[i];
                // (i + 1) % cnt wraps the last index to 0 and closes the outline; with one point
                // this draws a zero-length line from the point to itself.
                PointData to = (PointData)this.AllPoints[(i + 1) % cnt];
                g.DrawLine(linePen, from.x_pos, from.y_pos, to.x_pos, to.y_pos);
            }

            // The arrow's tip is the newest point, turned by the bearing from the point before it.
            PointData last = (PointData)this.AllPoints[cnt - 1];
            double angle = 0;
            // With one point there is no bearing, so angle stays 0 and the arrow points up the
            // screen.
            if (cnt > 1)
            {
                PointData prev = (PointData)this.AllPoints[cnt - 2];
                double bear, dist;
                Class_Geoconvert Geo = new Class_Geoconvert();
                // Takes longitude before latitude, from the earlier point to the newest, and
                // returns the bearing in degrees; CalcArrow wants radians, so π/2 turns the arrow
                // east.
                Geo.BearDist_between_two_points(prev.lng, prev.lat, last.lng, last.lat, out bear, out dist);
                angle = Geo.ConvertDeg2Rad(bear);
            }
            Class_Arrow myArrow = new Class_Arrow();
            // CalcArrow returns seven joined segments whose first starts at the given point, the
            // arrow's tip.
            foreach (Class_Arrow.LineType line in myArrow.CalcArrow(angle, last.x_pos, last.y_pos))
            {
                g.DrawLine(arrowPen, line.start.x, line.start.y, line.end.x, line.end.y);
            }
        }
    }
}
