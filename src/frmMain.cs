/*
 * Runs a Windows Forms test window around a single MBTDLL instance that is created in the
 * constructor and used by every button handler. The constructor also routes the instance's error
 * events into the history box. Connect uses the IP address kept in m_IpAddress. Each read or write
 * handler parses the address, quantity or value text boxes and calls a Read or Write overload,
 * which C# picks from the buffer's type. A return of 0 is logged as success, and any other value
 * is logged as a raw error code. Dispose detaches the event and destroys the instance before
 * disposing the designer components.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace VC7App1
{
	/// <summary>
	/// Main form of the application.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox gbxConnection;
		private System.Windows.Forms.TextBox edtIpAddress;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.Button btnDisconnect;
		private System.Windows.Forms.GroupBox gbxRead;
		private System.Windows.Forms.Label lblReadQuantity;
		private System.Windows.Forms.Label lblReadAddress;
		private System.Windows.Forms.Label lblIpAddress;
		private System.Windows.Forms.Button btnReadString;
		private System.Windows.Forms.GroupBox gbxWrite;
		private System.Windows.Forms.Label lblWriteAddress;
		private System.Windows.Forms.Label lblWriteValue;
		private System.Windows.Forms.Button btnWriteString;
		private System.Windows.Forms.GroupBox gbxHistory;
		private System.Windows.Forms.TextBox edtReadAddress;
		private System.Windows.Forms.TextBox edtReadQuantity;
		private System.Windows.Forms.TextBox edtWriteAddress;
		private System.Windows.Forms.TextBox edtWriteValue;
		private System.Windows.Forms.TextBox edtHistory;
		/// <summary>
		/// Shared by all handlers from construction until Dispose calls Destroy on it, so it must
		/// stay non-null for the form's whole life.
		/// </summary>
		private WAGO.IO.Modbus.MBTDLL obj_MBT = null;
		private System.Windows.Forms.Button btnReadBool;
		private System.Windows.Forms.Button btnReadWord;
		private System.Windows.Forms.Button btnWriteBool;
		private System.Windows.Forms.Button btnWriteWord;
		private System.Windows.Forms.Button btnReadReal;
		private System.Windows.Forms.Button btnWriteReal;
		/// <summary>
		/// InitializeComponent assigns the default IP text before it hooks TextChanged, so the
		/// constructor copies the initial value here explicitly. Later edits reach this field
		/// through edtIpAddress_TextChanged.
		/// </summary>
		private string m_IpAddress = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The instance must exist before the next line subscribes to its event, and before any
			// button can be clicked.
			obj_MBT = new WAGO.IO.Modbus.MBTDLL();
			// connect your C# code to the method OnMBTErrorDo
			// in our case we just display what come from the dll
			obj_MBT.OnMBTError += new WAGO.IO.Modbus.MBTDLL.MBTErrorEventHandler(OnMBTErrorDo);

			// displayed on the edit field IpAddress
			m_IpAddress = edtIpAddress.Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// deregister the delegate OnMBTErrorDo from the dll. This is allways necessary
			// to prevent an access violation.
			obj_MBT.OnMBTError -= new WAGO.IO.Modbus.MBTDLL.MBTErrorEventHandler(OnMBTErrorDo);
			// Runs on both the disposing and finalizing paths, after the handler is detached. Only
			// the designer components depend on disposing.
			obj_MBT.Destroy();
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbxConnection = new System.Windows.Forms.GroupBox();
			this.lblIpAddress = new System.Windows.Forms.Label();
			this.btnDisconnect = new System.Windows.Forms.Button();
			this.btnConnect = new System.Windows.Forms.Button();
			this.edtIpAddress = new System.Windows.Forms.TextBox();
			this.gbxRead = new System.Windows.Forms.GroupBox();
			this.btnReadReal = new System.Windows.Forms.Button();
			this.btnReadString = new System.Windows.Forms.Button();
			this.btnReadBool = new System.Windows.Forms.Button();
			this.lblReadAddress = new System.Windows.Forms.Label();
			this.lblReadQuantity = new System.Windows.Forms.Label();
			this.edtReadQuantity = new System.Windows.Forms.TextBox();
			this.edtReadAddress = new System.Windows.Forms.TextBox();
			this.btnReadWord = new System.Windows.Forms.Button();
			this.gbxWrite = new System.Windows.Forms.GroupBox();
			this.btnWriteReal = new System.Windows.Forms.Button();
			this.btnWriteWord = new System.Windows.Forms.Button();
			this.btnWriteBool = new System.Windows.Forms.Button();
			this.btnWriteString = new System.Windows.Forms.Button();
			this.lblWriteValue = new System.Windows.Forms.Label();
			this.lblWriteAddress = new System.Windows.Forms.Label();
			this.edtWriteValue = new System.Windows.Forms.TextBox();
			this.edtWriteAddress = new System.Windows.Forms.TextBox();
			this.gbxHistory = new System.Windows.Forms.GroupBox();
			this.edtHistory = new System.Windows.Forms.TextBox();
			this.gbxConnection.SuspendLayout();
			this.gbxRead.SuspendLayout();
			this.gbxWrite.SuspendLayout();
			this.gbxHistory.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbxConnection
			// 
			this.gbxConnection.Controls.Add(this.lblIpAddress);
			this.gbxConnection.Controls.Add(this.btnDisconnect);
			this.gbxConnection.Controls.Add(this.btnConnect);
			this.gbxConnection.Controls.Add(this.edtIpAddress);
			this.gbxConnection.Location = new System.Drawing.Point(8, 8);
			this.gbxConnection.Name = "gbxConnection";
			this.gbxConnection.Size = new System.Drawing.Size(352, 72);
			this.gbxConnection.TabIndex = 0;
			this.gbxConnection.TabStop = false;
			this.gbxConnection.Text = "Connection";
			// 
			// lblIpAddress
			// 
			this.lblIpAddress.Location = new System.Drawing.Point(16, 24);
			this.lblIpAddress.Name = "lblIpAddress";
			this.lblIpAddress.Size = new System.Drawing.Size(80, 16);
			this.lblIpAddress.TabIndex = 3;
			this.lblIpAddress.Text = "IP-Address";
			// 
			// btnDisconnect
			// 
			this.btnDisconnect.Location = new System.Drawing.Point(264, 32);
			this.btnDisconnect.Name = "btnDisconnect";
			this.btnDisconnect.Size = new System.Drawing.Size(72, 24);
			this.btnDisconnect.TabIndex = 2;
			this.btnDisconnect.Text = "Disconnect";
			this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
			// 
			// btnConnect
			// 
			this.btnConnect.Location = new System.Drawing.Point(168, 32);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(72, 24);
			this.btnConnect.TabIndex = 1;
			this.btnConnect.Text = "Connect";
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// edtIpAddress
			// 
			this.edtIpAddress.Location = new System.Drawing.Point(16, 40);
			this.edtIpAddress.Name = "edtIpAddress";
			this.edtIpAddress.Size = new System.Drawing.Size(96, 20);
			this.edtIpAddress.TabIndex = 0;
			this.edtIpAddress.Text = "192.168.1.12";
			this.edtIpAddress.TextChanged += new System.EventHandler(this.edtIpAddress_TextChanged);
			// 
			// gbxRead
			// 
			this.gbxRead.Controls.Add(this.btnReadReal);
			this.gbxRead.Controls.Add(this.btnReadString);
			this.gbxRead.Controls.Add(this.btnReadBool);
			this.gbxRead.Controls.Add(this.lblReadAddress);
			this.gbxRead.Controls.Add(this.lblReadQuantity);
			this.gbxRead.Controls.Add(this.edtReadQuantity);
			this.gbxRead.Controls.Add(this.edtReadAddress);
			this.gbxRead.Controls.Add(this.btnReadWord);
			this.gbxRead.Location = new System.Drawing.Point(8, 88);
			this.gbxRead.Name = "gbxRead";
			this.gbxRead.Size = new System.Drawing.Size(352, 114);
			this.gbxRead.TabIndex = 4;
			this.gbxRead.TabStop = false;
			this.gbxRead.Text = "Read";
			// 
			// btnReadReal
			// 
			this.btnReadReal.Location = new System.Drawing.Point(232, 61);
			this.btnReadReal.Name = "btnReadReal";
			this.btnReadReal.Size = new System.Drawing.Size(96, 24);
			this.btnReadReal.TabIndex = 10;
			this.btnReadReal.Text = "ReadReal";
			this.btnReadReal.Click += new System.EventHandler(this.btnReadReal_Click);
			// 
			// btnReadString
			// 
			this.btnReadString.Location = new System.Drawing.Point(232, 85);
			this.btnReadString.Name = "btnReadString";
			this.btnReadString.Size = new System.Drawing.Size(96, 24);
			this.btnReadString.TabIndex = 9;
			this.btnReadString.Text = "ReadString";
			this.btnReadString.Click += new System.EventHandler(this.btnReadString_Click);
			// 
			// btnReadBool
			// 
			this.btnReadBool.Location = new System.Drawing.Point(232, 13);
			this.btnReadBool.Name = "btnReadBool";
			this.btnReadBool.Size = new System.Drawing.Size(96, 24);
			this.btnReadBool.TabIndex = 8;
			this.btnReadBool.Text = "ReadBool";
			this.btnReadBool.Click += new System.EventHandler(this.btnReadBool_Click);
			// 
			// lblReadAddress
			// 
			this.lblReadAddress.Location = new System.Drawing.Point(16, 32);
			this.lblReadAddress.Name = "lblReadAddress";
			this.lblReadAddress.Size = new System.Drawing.Size(48, 16);
			this.lblReadAddress.TabIndex = 7;
			this.lblReadAddress.Text = "Address";
			// 
			// lblReadQuantity
			// 
			this.lblReadQuantity.Location = new System.Drawing.Point(112, 32);
			this.lblReadQuantity.Name = "lblReadQuantity";
			this.lblReadQuantity.Size = new System.Drawing.Size(56, 16);
			this.lblReadQuantity.TabIndex = 6;
			this.lblReadQuantity.Text = "Quantity";
			// 
			// edtReadQuantity
			// 
			this.edtReadQuantity.Location = new System.Drawing.Point(112, 48);
			this.edtReadQuantity.Name = "edtReadQuantity";
			this.edtReadQuantity.Size = new System.Drawing.Size(72, 20);
			this.edtReadQuantity.TabIndex = 5;
			this.edtReadQuantity.Text = "20";
			// 
			// edtReadAddress
			// 
			this.edtReadAddress.Location = new System.Drawing.Point(16, 48);
			this.edtReadAddress.Name = "edtReadAddress";
			this.edtReadAddress.Size = new System.Drawing.Size(80, 20);
			this.edtReadAddress.TabIndex = 4;
			this.edtReadAddress.Text = "12288";
			// 
			// btnReadWord
			// 
			this.btnReadWord.Location = new System.Drawing.Point(232, 37);
			this.btnReadWord.Name = "btnReadWord";
			this.btnReadWord.Size = new System.Drawing.Size(96, 24);
			this.btnReadWord.TabIndex = 3;
			this.btnReadWord.Text = "ReadWord";
			this.btnReadWord.Click += new System.EventHandler(this.btnReadWord_Click);
			// 
			// gbxWrite
			// 
			this.gbxWrite.Controls.Add(this.btnWriteReal);
			this.gbxWrite.Controls.Add(this.btnWriteWord);
			this.gbxWrite.Controls.Add(this.btnWriteBool);
			this.gbxWrite.Controls.Add(this.btnWriteString);
			this.gbxWrite.Controls.Add(this.lblWriteValue);
			this.gbxWrite.Controls.Add(this.lblWriteAddress);
			this.gbxWrite.Controls.Add(this.edtWriteValue);
			this.gbxWrite.Controls.Add(this.edtWriteAddress);
			this.gbxWrite.Location = new System.Drawing.Point(8, 208);
			this.gbxWrite.Name = "gbxWrite";
			this.gbxWrite.Size = new System.Drawing.Size(352, 114);
			this.gbxWrite.TabIndex = 5;
			this.gbxWrite.TabStop = false;
			this.gbxWrite.Text = "Write";
			// 
			// btnWriteReal
			// 
			this.btnWriteReal.Location = new System.Drawing.Point(232, 60);
			this.btnWriteReal.Name = "btnWriteReal";
			this.btnWriteReal.Size = new System.Drawing.Size(96, 24);
			this.btnWriteReal.TabIndex = 13;
			this.btnWriteReal.Text = "WriteReal";
			this.btnWriteReal.Click += new System.EventHandler(this.btnWriteReal_Click);
			// 
			// btnWriteWord
			// 
			this.btnWriteWord.Location = new System.Drawing.Point(232, 36);
			this.btnWriteWord.Name = "btnWriteWord";
			this.btnWriteWord.Size = new System.Drawing.Size(96, 24);
			this.btnWriteWord.TabIndex = 12;
			this.btnWriteWord.Text = "WriteWord";
			this.btnWriteWord.Click += new System.EventHandler(this.btnWriteWord_Click);
			// 
			// btnWriteBool
			// 
			this.btnWriteBool.Location = new System.Drawing.Point(232, 12);
			this.btnWriteBool.Name = "btnWriteBool";
			this.btnWriteBool.Size = new System.Drawing.Size(96, 24);
			this.btnWriteBool.TabIndex = 11;
			this.btnWriteBool.Text = "WriteBool";
			this.btnWriteBool.Click += new System.EventHandler(this.btnWriteBool_Click);
			// 
			// btnWriteString
			// 
			this.btnWriteString.Location = new System.Drawing.Point(232, 84);
			this.btnWriteString.Name = "btnWriteString";
			this.btnWriteString.Size = new System.Drawing.Size(96, 24);
			this.btnWriteString.TabIndex = 10;
			this.btnWriteString.Text = "WriteString";
			this.btnWriteString.Click += new System.EventHandler(this.btnWriteString_Click);
			// 
			// lblWriteValue
			// 
			this.lblWriteValue.Location = new System.Drawing.Point(112, 24);
			this.lblWriteValue.Name = "lblWriteValue";
			this.lblWriteValue.Size = new System.Drawing.Size(56, 16);
			this.lblWriteValue.TabIndex = 9;
			this.lblWriteValue.Text = "Value";
			// 
			// lblWriteAddress
			// 
			this.lblWriteAddress.Location = new System.Drawing.Point(16, 24);
			this.lblWriteAddress.Name = "lblWriteAddress";
			this.lblWriteAddress.Size = new System.Drawing.Size(48, 16);
			this.lblWriteAddress.TabIndex = 8;
			this.lblWriteAddress.Text = "Address";
			// 
			// edtWriteValue
			// 
			this.edtWriteValue.Location = new System.Drawing.Point(112, 40);
			this.edtWriteValue.Name = "edtWriteValue";
			this.edtWriteValue.Size = new System.Drawing.Size(72, 20);
			this.edtWriteValue.TabIndex = 1;
			this.edtWriteValue.Text = "Hallo world!";
			// 
			// edtWriteAddress
			// 
			this.edtWriteAddress.Location = new System.Drawing.Point(16, 40);
			this.edtWriteAddress.Name = "edtWriteAddress";
			this.edtWriteAddress.Size = new System.Drawing.Size(80, 20);
			this.edtWriteAddress.TabIndex = 0;
			this.edtWriteAddress.Text = "12288";
			this.edtWriteAddress.TextChanged += new System.EventHandler(this.edtWriteAddress_TextChanged);
			// 
			// gbxHistory
			// 
			this.gbxHistory.Controls.Add(this.edtHistory);
			this.gbxHistory.Location = new System.Drawing.Point(8, 328);
			this.gbxHistory.Name = "gbxHistory";
			this.gbxHistory.Size = new System.Drawing.Size(352, 152);
			this.gbxHistory.TabIndex = 6;
			this.gbxHistory.TabStop = false;
			this.gbxHistory.Text = "History";
			// 
			// edtHistory
			// 
			this.edtHistory.Location = new System.Drawing.Point(8, 16);
			this.edtHistory.Multiline = true;
			this.edtHistory.Name = "edtHistory";
			this.edtHistory.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.edtHistory.Size = new System.Drawing.Size(336, 128);
			this.edtHistory.TabIndex = 0;
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 485);
			this.Controls.Add(this.gbxHistory);
			this.Controls.Add(this.gbxWrite);
			this.Controls.Add(this.gbxRead);
			this.Controls.Add(this.gbxConnection);
			this.Name = "frmMain";
			this.Text = "VC7App1";
			this.gbxConnection.ResumeLayout(false);
			this.gbxConnection.PerformLayout();
			this.gbxRead.ResumeLayout(false);
			this.gbxRead.PerformLayout();
			this.gbxWrite.ResumeLayout(false);
			this.gbxWrite.PerformLayout();
			this.gbxHistory.ResumeLayout(false);
			this.gbxHistory.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new frmMain());
		}

		/// <summary>
		/// Called with the library's numeric error code; GetErrorDesc turns it into text, which is
		/// prefixed with EVENT so it stands apart from the handlers' own return-code messages.
		/// </summary>
		private void OnMBTErrorDo(int ErrorCode)
		{
			edtHistory.AppendText("EVENT: "+ obj_MBT.GetErrorDesc(ErrorCode) + "\r\n");
		}

		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			// 502 is the standard Modbus TCP port. Any nonzero return is logged as the raw number.
			int ret = obj_MBT.Connect(m_IpAddress, 502, false, 200);
			if(ret == 0)
				edtHistory.AppendText("Connected to : "+m_IpAddress+"\r\n");
			else
				edtHistory.AppendText("ERROR - Connect returns: "+ret+"\r\n");
		}

		private void btnDisconnect_Click(object sender, System.EventArgs e)
		{
			// The result of Disconnect is not inspected, so the message is logged whatever
			// happened.
			obj_MBT.Disconnect();
            edtHistory.AppendText("DisConnect from : " + m_IpAddress + "\r\n");
		}

		private void edtIpAddress_TextChanged(object sender, System.EventArgs e)
		{
			// copy the IpAddress in a local variable to use it by Connect
			m_IpAddress = edtIpAddress.Text;
		}

		/// <summary>
		/// The quantity text sets the buffer length and therefore how many values are requested.
		/// Convert.ToUInt16 throws on non-numeric text or values outside 0 to 65535, for example
		/// "70000", and nothing in this handler catches it.
		/// </summary>
		private void btnReadBool_Click(object sender, System.EventArgs e)
		{
			// allocate a memory space for the return value
			bool[] rbuffer = new bool[Convert.ToUInt16(edtReadQuantity.Text)];
			ushort startaddr = Convert.ToUInt16(edtReadAddress.Text);
			bool  useuid = false;
			
			// The bool[] buffer selects the bit-reading overload and is passed by ref for the
			// results.
			int ret = obj_MBT.Read(startaddr, ref rbuffer, useuid);
			if(ret == 0)
			{
				edtHistory.AppendText("ReadBool: SUCCESSFUL \r\n");
				for(int i=0; i<rbuffer.Length; i++)
				{
					// startaddr + i is computed as int, so a start of 65535 prints its second
					// entry as 65536 rather than wrapping to 0.
					edtHistory.AppendText("Coil: "+(startaddr+i)+"    Value: "+rbuffer[i]+"\r\n");
				}
			}
			else
				edtHistory.AppendText("ERROR - Read returns: "+ret+"\r\n");

		}
		
		private void btnReadWord_Click(object sender, System.EventArgs e)
		{
			// allocate a memory space for the return value
			ushort[] rbuffer = new ushort[Convert.ToUInt16(edtReadQuantity.Text)];
			ushort startaddr = Convert.ToUInt16(edtReadAddress.Text);
			bool  useuid = false;
			
			int ret = obj_MBT.Read(startaddr, ref rbuffer, useuid);
			if(ret == 0)
			{
				edtHistory.AppendText("ReadWord: SUCCESSFUL \r\n");
				for(int i=0; i<rbuffer.Length; i++)
				{
					edtHistory.AppendText("Word: "+(startaddr+i)+"    Value: "+rbuffer[i]+"\r\n");
				}
			}
			else
				edtHistory.AppendText("ERROR - Read returns: "+ret+"\r\n");

		}
		
		private void btnReadReal_Click(object sender, System.EventArgs e)
		{
			// allocate a memory space for the return value
			float[] rbuffer = new float[Convert.ToUInt16(edtReadQuantity.Text)];
			ushort startaddr = Convert.ToUInt16(edtReadAddress.Text);
			bool  useuid = false;
			
			int ret = obj_MBT.Read(startaddr, ref rbuffer, useuid);
			if(ret == 0)
			{
				edtHistory.AppendText("ReadReal: SUCCESSFUL \r\n");
				for(int i=0; i<rbuffer.Length; i++)
				{
					// Each float spans two 16-bit registers, so the i-th value sits at startaddr +
					// 2i. For example, with a start of 12288 the values are listed at 12288, 12290
					// and 12292.
					edtHistory.AppendText("Real: "+(startaddr+(i*2))+"    Value: "+rbuffer[i]+"\r\n");
				}
			}
			else
				edtHistory.AppendText("ERROR - Read returns: "+ret+"\r\n");
		}

		private void btnReadString_Click(object sender, System.EventArgs e)
		{
			// allocate a memory space for the return value
			string rbuffer = "";
			ushort startaddr = Convert.ToUInt16(edtReadAddress.Text);
			ushort length = Convert.ToUInt16(edtReadQuantity.Text);
			bool  useuid = false;
			
			// Here the quantity field is passed as the string length, and the string overload
			// fills rbuffer by ref.
			int ret = obj_MBT.Read(startaddr, length, ref rbuffer, useuid);
			if(ret == 0)
			{
				edtHistory.AppendText("ReadString: SUCCESSFUL \r\n");
				edtHistory.AppendText("ReadString: "+rbuffer+"\r\n");
			}
			else
				edtHistory.AppendText("ERROR - Read returns: "+ret+"\r\n");

		}
		
		private void btnWriteBool_Click(object sender, System.EventArgs e)
		{
			// provide a memory for the value to write
			bool[] wbuffer = new bool[1];
			// Convert.ToBoolean accepts only "true" or "false", ignoring case. Any other text,
			// such as the default "Hallo world!", writes false instead. The address parse below
			// sits outside the try, so an invalid address still throws.
			try
			{ wbuffer[0] = Convert.ToBoolean(edtWriteValue.Text); }
			catch
			{ wbuffer[0] = false; }
			ushort startaddr = Convert.ToUInt16(edtWriteAddress.Text);

			int ret = obj_MBT.Write(startaddr, wbuffer);
			if(ret == 0)
			{
				edtHistory.AppendText("WriteBool: SUCCESSFUL \r\n");
				edtHistory.AppendText("WriteBool : "+wbuffer[0]+"\r\n");
			}
			else
				edtHistory.AppendText("ERROR - Write returns: "+ret+"\r\n");

		}
		
		private void btnWriteWord_Click(object sender, System.EventArgs e)
		{
			// provide a memory for the value to write
			ushort[] wbuffer = new ushort[1];
			// Non-numeric text, or text outside 0 to 65535 such as "70000", makes this write 0.
			try
			{ wbuffer[0] = Convert.ToUInt16(edtWriteValue.Text); }
			catch
			{ wbuffer[0] = 0; }
			ushort startaddr = Convert.ToUInt16(edtWriteAddress.Text);

			int ret = obj_MBT.Write(startaddr, wbuffer);
			if(ret == 0)
			{
				edtHistory.AppendText("WriteWord: SUCCESSFUL \r\n");
				edtHistory.AppendText("WriteWord : "+wbuffer[0]+"\r\n");
			}
			else
				edtHistory.AppendText("ERROR - Write returns: "+ret+"\r\n");
		}
		
		private void btnWriteReal_Click(object sender, System.EventArgs e)
		{
			// provide a memory for the value to write
			float[] wbuffer = new float[1];
			// Convert.ToSingle parses with the current culture, so the decimal separator follows
			// the system locale. Unparsable text writes 0.0.
			try
			{ wbuffer[0] = Convert.ToSingle(edtWriteValue.Text); }
			catch
			{ wbuffer[0] = 0.0F; }
			ushort startaddr = Convert.ToUInt16(edtWriteAddress.Text);
			
			int ret = obj_MBT.Write(startaddr, wbuffer);
			if(ret == 0)
			{
				edtHistory.AppendText("WriteReal: SUCCESSFUL \r\n");
				edtHistory.AppendText("WriteReal : "+wbuffer[0]+"\r\n");
			}
			else
				edtHistory.AppendText("ERROR - Write returns: "+ret+"\r\n");
		}

		private void btnWriteString_Click(object sender, System.EventArgs e)
		{
			// The text is passed exactly as typed; nothing here limits its length.
			string wbuffer = edtWriteValue.Text;
			ushort startaddr = Convert.ToUInt16(edtWriteAddress.Text);
			
			int ret = obj_MBT.Write(startaddr, wbuffer);
			if(ret == 0)
			{
				edtHistory.AppendText("WriteString: SUCCESSFUL \r\n");
				edtHistory.AppendText("WriteString : "+wbuffer+"\r\n");
			}
			else
				edtHistory.AppendText("ERROR - Write returns: "+ret+"\r\n");
		}

		/// <summary>
		/// Attached by the designer, but it does nothing, so changing the write address has no side
		/// effect.
		/// </summary>
		private void edtWriteAddress_TextChanged(object sender, System.EventArgs e)
		{
		
		}

	}
}
