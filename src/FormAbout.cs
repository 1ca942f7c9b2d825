namespace SurveyArea
{
	using System;
	using System.Text;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Summary description for FormAbout.
	/// </summary>
	public class FormAbout : System.Windows.Forms.Form
	{
		// Platform main dll
		[DllImport("Coredll")]
		public static extern UInt32 KernelIoControl(
			uint dwIoControlCode,
			IntPtr lpInBuf,
			uint nInBufSize,
			byte[] buf,
			uint nOutBufSize,
			[In, Out]
			uint lpBytesReturned);

		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tb_license;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label_UUID;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonApply;

		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Label label9;

		/// <summary>
		/// Set as a side effect of verify_license(string). If it is already true when the form
		/// loads, the form shows this device's key and locks both the Apply button and the key box.
		/// </summary>
		public bool licOK = false;

		public FormAbout()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}


		protected override void Dispose( bool disposing )
		{

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonApply = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.tb_license = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label_UUID = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(144, 144);
			this.buttonCancel.Size = new System.Drawing.Size(88, 20);
			this.buttonCancel.Text = "Demo Mode";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonApply
			// 
			this.buttonApply.Location = new System.Drawing.Point(8, 144);
			this.buttonApply.Text = "Apply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(80, 120);
			this.label7.Size = new System.Drawing.Size(136, 16);
			this.label7.Text = "www.solnorel.example";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(80, 104);
			this.label6.Size = new System.Drawing.Size(136, 20);
			this.label6.Text = "info@solnorel.example";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(80, 88);
			this.label3.Size = new System.Drawing.Size(104, 20);
			this.label3.Text = "Solnorel";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 96);
			this.label2.Size = new System.Drawing.Size(56, 20);
			this.label2.Text = "Contact";
			// 
			// tb_license
			// 
			this.tb_license.Location = new System.Drawing.Point(80, 64);
			this.tb_license.Size = new System.Drawing.Size(120, 20);
			this.tb_license.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 72);
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.Text = "License Key";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 48);
			this.label4.Size = new System.Drawing.Size(40, 16);
			this.label4.Text = "UUID";
			// 
			// label_UUID
			// 
			this.label_UUID.Location = new System.Drawing.Point(56, 48);
			this.label_UUID.Size = new System.Drawing.Size(176, 16);
			this.label_UUID.Text = "ID Size:";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(72, 0);
			this.label8.Size = new System.Drawing.Size(96, 16);
			this.label8.Text = "License details";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(0, 16);
			this.label9.Size = new System.Drawing.Size(232, 32);
			this.label9.Text = "Supply the UUID of your device as shown below when applying for a license.";
			// 
			// FormAbout
			// 
			this.BackColor = System.Drawing.Color.Yellow;
			this.ClientSize = new System.Drawing.Size(240, 214);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tb_license);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label_UUID);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label9);
			this.Menu = this.mainMenu1;
			this.Text = "About SurveyArea";
			this.Load += new System.EventHandler(this.FormAbout_Load);

		}

		/// <summary>
		/// Holds the platform ID byte count from the last UUID call, and stays -1 until UUID has
		/// read it.
		/// </summary>
		private int idSize = -1;

		private void FormAbout_Load(object sender, EventArgs e)
		{
			// The label shows bytes 0 to 7. The key check reads only bytes 1 to 5 and 7, all of
			// which appear in this text.
			label_UUID.Text = this.UUIDStr(false);

			if (licOK)
			{
				ShowLicense();
				buttonApply.Enabled = false;
				tb_license.Enabled = false;
			}
		}

		private void tabAbout_EnabledChanged(object sender, EventArgs e)
		{
			label_UUID.Text = this.UUIDStr(false);
			if (licOK)
			{
				ShowLicense();
				buttonApply.Enabled = false;
				tb_license.Enabled = false;
			}
		}

		/// <summary>
		/// Only the first line of license.txt in the current directory is read, and a missing file
		/// means unlicensed. An empty file makes ReadLine return null, which the overload rejects.
		/// </summary>
		public bool verify_license()
		{

			Class_General myGeneral = new Class_General();

			String CurrentDirectory = myGeneral.CurrentDirectory();

			string LicenceFile = CurrentDirectory + "\\license.txt";
			if (System.IO.File.Exists(LicenceFile) == false)
			{
				return false;
			}
			System.IO.StreamReader sr = new System.IO.StreamReader(LicenceFile);


			string licstr = sr.ReadLine();
			sr.Close();

			return verify_license(licstr);

		}
		/// <summary>
		/// A key is 8 characters: two base-36 groups of 4. Group 1 must equal (b3^b4)*(b1^b7) and
		/// group 2 must equal (b2^b5)*(b3^b4). Each product is at most 255*255 = 65025, below 36^4
		/// = 1679616, so four digits always suffice.
		/// </summary>
		private bool verify_license(string licstr)
		{
			ConvertBase myConvertBase = new ConvertBase();

			// This rejects a null or wrong-length key before Substring could throw.
			if (licstr == null || licstr.Length != 8)
			{
				return false;
			}

			string code1 = licstr.Substring(0, 4);
			string code2 = licstr.Substring(4, 4);

			long codeval1 = myConvertBase.ConvertBaseNToDec(code1, 36);
			long codeval2 = myConvertBase.ConvertBaseNToDec(code2, 36);

			byte[] Uarray = UUID(false);

			int b52 = Uarray[2] ^ Uarray[5];
			int b34 = Uarray[3] ^ Uarray[4];
			int b6 = Uarray[6];
			int b0 = Uarray[0];
			int b17 = Uarray[1] ^ Uarray[7];

			long result1 = b34 * b17;
			long result2 = b52 * b34;

			if ((codeval1 == result1) && (codeval2 == result2))
			{
				licOK = true;
			}
			else
			{
				licOK = false;
			}
			return licOK;

		}

		/// <summary>
		/// This must use the same byte pairs and group order as verify_license(string), or a
		/// computed key would fail its own check.
		/// </summary>
		public string calc_license()
		{
			byte[] Uarray = UUID(false);

			int b52 = Uarray[2] ^ Uarray[5];
			int b34 = Uarray[3] ^ Uarray[4];
			int b6 = Uarray[6];
			int b0 = Uarray[0];
			int b17 = Uarray[1] ^ Uarray[7];

			long result1 = b34 * b17;
			long result2 = b52 * b34;

			ConvertBase myConvertBase = new ConvertBase();

			return myConvertBase.ConvertDecToBaseN(result1, 36, 4) + myConvertBase.ConvertDecToBaseN(result2, 36, 4);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			if (this.verify_license(tb_license.Text.Trim()))
			{
				if (this.write_licence_file())
				{
					MessageBox.Show("License Accepted");
					this.Close();
				}
				else
				{
					MessageBox.Show("Error : Could not save license");
				}
			}
			else
			{
				MessageBox.Show("ERROR : LICENSE REJECTED!!!");
			}

		}

		/// <summary>
		/// Overwrites license.txt with the trimmed key and no newline, which ReadLine reads back
		/// whole. Any exception is returned as false.
		/// </summary>
		private bool write_licence_file()
		{
			Class_General myGeneral = new Class_General();

			String CurrentDirectory = myGeneral.CurrentDirectory();

			string LicenceFile = CurrentDirectory + "\\license.txt";
			try
			{
				System.IO.StreamWriter sw = new System.IO.StreamWriter(LicenceFile, false);

				sw.Write(tb_license.Text.Trim());
				sw.Close();
				return true;
			}
			catch
			{
				return false;
			}

		}

		private void ShowLicense()
		{

			byte[] Uarray = UUID(false);


			int b52 = Uarray[2] ^ Uarray[5];
			int b34 = Uarray[3] ^ Uarray[4];
			int b6 = Uarray[6];
			int b0 = Uarray[8];
			int b17 = Uarray[1] ^ Uarray[7];

			long result1 = b34 * b17;
			long result2 = b52 * b34;

			ConvertBase myConvertBase = new ConvertBase();

			tb_license.Text = myConvertBase.ConvertDecToBaseN(result1, 36, 4) + myConvertBase.ConvertDecToBaseN(result2, 36, 4);

			tb_license.Text = this.calc_license();


		}

		private void buttonCancel_Click(System.Object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void buttonApply_Click(System.Object sender, System.EventArgs e)
		{
			// The key is saved only after it verifies. The form closes only after the save
			// succeeds, so after a failed write the user stays here to retry.
			if (this.verify_license(tb_license.Text.Trim()))
			{
				if (this.write_licence_file())
				{
					MessageBox.Show("License Accepted");
					this.Close();
				}
				else
				{
					MessageBox.Show("Error : Could not save license");
				}
			}
			else
			{
				MessageBox.Show("ERROR : LICENSE REJECTED!!!");
			}

		}

		/// <summary>
		/// Always returns 16 bytes: 10 from the preset ID area, then up to 6 platform bytes at 10
		/// to 15. If the call or a copy throws, the error is shown and the partly filled array is
		/// returned, with unfilled bytes left at zero.
		/// </summary>
		public byte[] UUID(bool useFix)
		{
			/* Notes: The UUID conists of two parts: 10 bytes of fixed ID + 6 bytes of variant ID
			UUID:  FA0E0ECC-A16CB91A-56158585
				   SSSSSSPPPPCCCCCC

			S = product name
			P = Platform ID
			C = Based on Terminal's MAC ID
 
			At the momement the 6 Byte Variant seems to be bytes 6 to 12. 
			 
			If "useFix" is true, it will modify the 6 byte variant according to what I believe was intended.

			Unfortunately on our test units this gave a different result than without the fix. This may be due to the fact that the test devices are using non-standard WinCE.
			
			------------------------------------------- 
			For Windows Mobile: 
			If a Windows Mobile device has a GSM wireless device and the reseller has a partner ID, 
			then use the IMEI, else use the MAC address. 
			Only seems to apply to PPC2003, for PPC2000 use IMEI exclusively 
			 
			For unlocked Windows Mobile GSM devices we use the ephemeral ID (essentially 
			a unique binary blob generated by ROM updater, that is in PCB of device, no 
			persistence issues). This is hashed with some salt defined by the service 
			provider. 
			 
			For Windows CE unlock codes, we use the combination of the CEID (product and 
			platform ids), and the MAC address of the device IF wireless connectivity 
			exists and the partner providing the unlock code also sells wireless 
			connectivity services and has a partner unlock code. Otherwise we just use the 
			CEID. 
			 
			The MAC address is stored in permanent storage (we random some bits in the MAC)	
			*/
			
			byte[] sysID = new Byte[16];
			uint ioctl = 0x01010054; //IOCTL_HAL_GET_DEVICEID 

			uint outsize = 256;
			uint bytesreturned = 0;

			//Considering a serial number could be up to 32 chars, double that.
			Byte[] outbuff = new Byte[outsize];
			// Per instructions at http://msdn.microsoft.com/en-us/library/aa523814.aspx 
			outbuff[0] = (Byte)0;  //Not sure about this, but [0] for big-endian and [1] for small
			outbuff[1] = (Byte)1;	//[0] for big-endian and [1] for small
			int error = 0;

			try
			{
				KernelIoControl(ioctl, IntPtr.Zero, 0, outbuff, outsize, bytesreturned);

				// In the DEVICE_ID header, offset 4 holds the preset ID offset, 12 the platform ID
				// offset and 16 the platform ID length. The value read at 12 is where the copy
				// below starts.
				int dwPresetIDOffset = BitConverter.ToInt32(outbuff, 4);
				int dwPresetIDBytes = BitConverter.ToInt32(outbuff, 12);

				int dwPlatformIDBytes = BitConverter.ToInt32(outbuff, 16);

				// Exactly 10 bytes are copied, whatever length the preset ID reports.
				for (int i = 0; i < 10; i++)
				{
					sysID[i] = outbuff[i + dwPresetIDOffset];
				}

				idSize = dwPlatformIDBytes;

				if (useFix)
				{
					// With useFix the start moves past any platform bytes beyond 6, so the last 6
					// are kept. For example, 8 platform bytes move the start by 2.
					int sizeDiff = Math.Max(0, (dwPlatformIDBytes - 6));
					dwPresetIDBytes = dwPresetIDBytes + sizeDiff;
				}
				//save up to 6 bytes as per description
				// Not sure of this as in reality it gives you different uuid for different devices with the same cpu

				dwPlatformIDBytes = Math.Min(dwPlatformIDBytes, 6);
				
				// At most 6 bytes go into sysID[10] to sysID[15].
				for (int i = dwPresetIDBytes; i < ((dwPresetIDBytes) + (dwPlatformIDBytes)); i++)
				{
					sysID[i - dwPresetIDBytes + 10] = outbuff[i];
				}
			}
			catch (Exception uuid_error)
			{
				MessageBox.Show("Error:" + uuid_error.ToString(), error.ToString());

			}
			return sysID;
		}
		/// <summary>
		/// Output is uppercase hex in the form XXXX-XXXX-XXXX-XXXX from bytes 0 to 7. Bytes 8 to 15
		/// are not shown.
		/// </summary>
		public string UUIDStr(bool useFix)
		{
			string s = null;
			byte[] sysID = UUID(useFix);

			if (sysID != null)
			{
				string s4 = "{0:X2}{1:X2}-";
				string s2 = "{0:X2}{1:X2}";
				StringBuilder sb = new StringBuilder();
				sb.Append(string.Format(s4, sysID[0], sysID[1]));
				sb.Append(string.Format(s4, sysID[2], sysID[3]));
				sb.Append(string.Format(s4, sysID[4], sysID[5]));
				sb.Append(string.Format(s2, sysID[6], sysID[7]));
				s = sb.ToString();
			}
			return s;
		}
	}
}
