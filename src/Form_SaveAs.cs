/*
 * Asks for a file name, a storage location and a folder on that location, and hands back the
 * joined full path in SaveFname. On load, the location list is filled from
 * StorageCard.GetStorageCards and its first entry is selected. That selection fires the location
 * change handler, which refills the folder list from StorageCard.GetFoldersOnCard for the chosen
 * location. OK builds the path from the three choices, and the folder change handler does nothing.
 */
namespace SurveyArea
{
    using System;
    using System.Windows.Forms;
    using System.Collections;

    public class Form_SaveAs : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_Filename;
        private System.Windows.Forms.ComboBox combo_Location;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox combo_Folder;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button button_SaveOK;
        private System.Windows.Forms.Button button_SaveCancel;

        /// <summary>
        /// The caller presets the suggested name. After close this holds the full path, or "" after
        /// Cancel or the close box.
        /// </summary>
        public string SaveFname = "";

        public Form_SaveAs()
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_Filename = new System.Windows.Forms.TextBox();
            this.combo_Location = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.combo_Folder = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.button_SaveOK = new System.Windows.Forms.Button();
            this.button_SaveCancel = new System.Windows.Forms.Button();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Size = new System.Drawing.Size(64, 20);
            this.label1.Text = "Save As";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 48);
            this.label2.Size = new System.Drawing.Size(40, 20);
            this.label2.Text = "Name";
            // 
            // textBox_Filename
            // 
            this.textBox_Filename.Location = new System.Drawing.Point(64, 40);
            this.textBox_Filename.Size = new System.Drawing.Size(168, 20);
            this.textBox_Filename.Text = "";
            // 
            // combo_Location
            // 
            this.combo_Location.Location = new System.Drawing.Point(64, 72);
            this.combo_Location.Size = new System.Drawing.Size(168, 21);
            this.combo_Location.SelectedIndexChanged += new System.EventHandler(this.combo_Location_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 80);
            this.label3.Size = new System.Drawing.Size(48, 16);
            this.label3.Text = "Location";
            // 
            // combo_Folder
            // 
            this.combo_Folder.Location = new System.Drawing.Point(64, 104);
            this.combo_Folder.Size = new System.Drawing.Size(168, 21);
            this.combo_Folder.SelectedIndexChanged += new System.EventHandler(this.combo_Folder_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 112);
            this.label4.Size = new System.Drawing.Size(48, 16);
            this.label4.Text = "Folder";
            // 
            // button_SaveOK
            // 
            this.button_SaveOK.Location = new System.Drawing.Point(112, 136);
            this.button_SaveOK.Size = new System.Drawing.Size(56, 20);
            this.button_SaveOK.Text = "OK";
            this.button_SaveOK.Click += new System.EventHandler(this.button_SaveOK_Click);
            // 
            // button_SaveCancel
            // 
            this.button_SaveCancel.Location = new System.Drawing.Point(176, 136);
            this.button_SaveCancel.Size = new System.Drawing.Size(56, 20);
            this.button_SaveCancel.Text = "Cancel";
            this.button_SaveCancel.Click += new System.EventHandler(this.button_SaveCancel_Click);
            // 
            // Form_SaveAs
            // 
            this.ClientSize = new System.Drawing.Size(240, 214);
            this.Controls.Add(this.button_SaveCancel);
            this.Controls.Add(this.button_SaveOK);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.combo_Folder);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.combo_Location);
            this.Controls.Add(this.textBox_Filename);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Text = "SurveyArea";
            this.Load += new System.EventHandler(this.Form_SaveAs_Load);
        }

        private void Form_SaveAs_Load(object sender, System.EventArgs e)
        {
            

            textBox_Filename.Text = SaveFname;
            // Only OK sets a name again, so closing the window saves nothing, as Cancel does.
            SaveFname = "";



            ArrayList mylist = StorageCard.GetStorageCards();


            foreach (string s in mylist)
            {
                combo_Location.Items.Add(s);
            }


            // Setting the index raises SelectedIndexChanged, so the folder list is filled before
            // the form is first shown. GetStorageCards always adds the current directory and the
            // root, so index 0 exists.
            combo_Location.SelectedIndex = 0;
            this.Refresh();
        }

        private void combo_Folder_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        private void combo_Location_SelectedIndexChanged(object sender, System.EventArgs e)
        {


            ArrayList mylist = StorageCard.GetFoldersOnCard(combo_Location.SelectedItem.ToString());

            // The list is cleared first, so switching locations replaces the folders instead of
            // appending to them.
            combo_Folder.Items.Clear();
            foreach (string s in mylist)
            {
                combo_Folder.Items.Add(s);
            }

            // GetFoldersOnCard always puts "\" first, so index 0 is valid even when the location
            // has no subfolders.
            combo_Folder.SelectedIndex = 0;
            this.Refresh();

        }

        private void button_SaveOK_Click(object sender, System.EventArgs e)
        {
            // Location "\Storage Card", folder "\Data" and name "f1" give "\Storage Card\Data\f1";
            // the root "\" and its folder "\" give "\f1". The name is used as typed, with no
            // extension added.
            SaveFname =  combo_Location.SelectedItem.ToString().TrimEnd('\\') + combo_Folder.SelectedItem.ToString().TrimEnd('\\') + "\\" + textBox_Filename.Text;
            this.Close();
        }

        private void button_SaveCancel_Click(object sender, System.EventArgs e)
        {
            SaveFname = "";
            this.Close();
        }

    }
}
