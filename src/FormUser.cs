/*
 * Lets the user type a longitude and latitude in decimal degrees. The caller presets Dbl_Longitude
 * and Dbl_Latitude, the Load handler shows them, and after the form closes the caller reads the
 * same two public fields back. Add Point parses both boxes into the fields and closes only when
 * both parse. Cancel sets both fields to 0 before closing, so 0,0 is what a caller sees after a
 * cancel.
 */
namespace SurveyArea
{
    using System;
    using System.Windows.Forms;

	public class FormUser : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label3b;
        private System.Windows.Forms.TextBox TB_Long_Deg;
        private System.Windows.Forms.Label label3a;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonAddPoint;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MainMenu mainMenu2;
        private System.Windows.Forms.TextBox TB_Lat_Deg;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label21;
        public double Dbl_Longitude = 0.0;
        public double Dbl_Latitude = 0.0;


        public FormUser()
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

        private void InitializeComponent()
        {
            this.label21 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.TB_Lat_Deg = new System.Windows.Forms.TextBox();
            this.label3b = new System.Windows.Forms.Label();
            this.TB_Long_Deg = new System.Windows.Forms.TextBox();
            this.label3a = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonAddPoint = new System.Windows.Forms.Button();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mainMenu2 = new System.Windows.Forms.MainMenu();
            this.label1 = new System.Windows.Forms.Label();
            // 
            // label21
            // 
            this.label21.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label21.Location = new System.Drawing.Point(64, 0);
            this.label21.Size = new System.Drawing.Size(120, 24);
            this.label21.Text = "Manual entry";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Yellow;
            this.panel2.Controls.Add(this.TB_Lat_Deg);
            this.panel2.Controls.Add(this.label3b);
            this.panel2.Controls.Add(this.TB_Long_Deg);
            this.panel2.Controls.Add(this.label3a);
            this.panel2.Location = new System.Drawing.Point(8, 24);
            this.panel2.Size = new System.Drawing.Size(220, 72);
            // 
            // TB_Lat_Deg
            // 
            this.TB_Lat_Deg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.TB_Lat_Deg.Location = new System.Drawing.Point(56, 40);
            this.TB_Lat_Deg.Size = new System.Drawing.Size(152, 20);
            this.TB_Lat_Deg.Text = "";
            // 
            // label3b
            // 
            this.label3b.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label3b.Location = new System.Drawing.Point(8, 40);
            this.label3b.Size = new System.Drawing.Size(32, 20);
            this.label3b.Text = "Lat";
            // 
            // TB_Long_Deg
            // 
            this.TB_Long_Deg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.TB_Long_Deg.Location = new System.Drawing.Point(56, 8);
            this.TB_Long_Deg.Size = new System.Drawing.Size(152, 20);
            this.TB_Long_Deg.Text = "";
            // 
            // label3a
            // 
            this.label3a.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label3a.Location = new System.Drawing.Point(8, 8);
            this.label3a.Size = new System.Drawing.Size(32, 20);
            this.label3a.Text = "Lng";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(8, 136);
            this.buttonCancel.Size = new System.Drawing.Size(80, 32);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonAddPoint
            // 
            this.buttonAddPoint.Location = new System.Drawing.Point(152, 136);
            this.buttonAddPoint.Size = new System.Drawing.Size(80, 32);
            this.buttonAddPoint.Text = "Add Point";
            this.buttonAddPoint.Click += new System.EventHandler(this.buttonAddPoint_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(48, 104);
            this.label1.Size = new System.Drawing.Size(136, 32);
            this.label1.Text = "Use minus (-) for western or southern hemisphere";
            // 
            // FormUser
            // 
            this.BackColor = System.Drawing.Color.Yellow;
            this.ClientSize = new System.Drawing.Size(240, 214);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonAddPoint);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label21);
            this.Menu = this.mainMenu2;
            this.Text = "SurveyArea User Input";
            this.Load += new System.EventHandler(this.FormUser_Load);
        }

        private void FormUser_Load(object sender, System.EventArgs e)
        {
            // Seven fixed decimals with a forced leading digit: 1.5 shows as "1.5000000" and 0.25
            // as "0.2500000".
            TB_Long_Deg.Text = Dbl_Longitude.ToString("#0.0000000");
            TB_Lat_Deg.Text = Dbl_Latitude.ToString("#0.0000000");

        }

        private bool ValidateFields()
        {
            bool valid_data = true;

            try
            {
                Dbl_Longitude = Convert.ToDouble(TB_Long_Deg.Text);
            }
            catch
            {
                valid_data = false;
            }
            try
            {
                Dbl_Latitude = Convert.ToDouble(TB_Lat_Deg.Text);
            }
            catch
            {
                valid_data = false;
            }

            return valid_data;
        }


        private void buttonAddPoint_Click(object sender, System.EventArgs e)
        {
            if (ValidateFields() == false)
            {
                MessageBox.Show("Invalid input data", "Error");
            }
            else
            {
                this.Close();
            }
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // Closing through the window's close box skips this reset and leaves whatever values
            // the fields last held.
            Dbl_Longitude = 0;
            Dbl_Latitude = 0;

            this.Close();
        }

    }
}
