/*
 * Drives the real frmMain as the program joins it to the MBTDLL replacement: each test shows a
 * window, types a loopback address into its IP box, types into the other text boxes, clicks the
 * buttons and reads what the History box logged. The controller stand-in serves 127.0.0.1; the
 * tests are kept in one class so that only one window talks to it at a time.
 */
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace VC7App1.Tests
{
	/// <summary>
	/// Starts the controller stand-in once, on a background thread, and waits until it takes
	/// connections.
	/// </summary>
	public class Device
	{
		public Device()
		{
			Thread server = new Thread(ModbusDevice.Program.Main);
			server.IsBackground = true;
			server.Start();
			for(int i=0; i<50; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", 502).Close();
					return;
				}
				catch(SocketException)
				{
					Thread.Sleep(100);
				}
			}
		}
	}

	public class frmMainTests : IClassFixture<Device>
	{
		[Fact]
		public void ConnectAndDisconnectLogTheAddressAndAReadAfterDisconnectFails()
		{
			using(frmMain form = Open("127.0.0.1"))
			{
				Assert.Equal("Connected to : 127.0.0.1\r\n", Click(form, "btnConnect"));
				Assert.Equal("DisConnect from : 127.0.0.1\r\n", Click(form, "btnDisconnect"));
				string log = Click(form, "btnReadWord");
				Assert.StartsWith("EVENT: ", log);
				Assert.Contains("ERROR - Read returns: ", log);
			}
		}

		[Fact]
		public void WriteBoolThenReadBoolShowsThatCoilSetAndTheNextClear()
		{
			using(frmMain form = Connected())
			{
				Type(form, "edtWriteAddress", "100");
				Type(form, "edtWriteValue", "true");
				Assert.Contains("WriteBool : True", Click(form, "btnWriteBool"));
				Type(form, "edtReadAddress", "100");
				Type(form, "edtReadQuantity", "2");
				Assert.Equal("ReadBool: SUCCESSFUL \r\nCoil: 100    Value: True\r\nCoil: 101    Value: False\r\n",
					Click(form, "btnReadBool"));
			}
		}

		[Fact]
		public void WriteWordThenReadWordReadsItBackAndAWordOutOfRangeWritesZero()
		{
			using(frmMain form = Connected())
			{
				Type(form, "edtWriteAddress", "200");
				Type(form, "edtReadAddress", "200");
				Type(form, "edtReadQuantity", "1");
				Type(form, "edtWriteValue", "4711");
				Click(form, "btnWriteWord");
				Assert.Contains("Word: 200    Value: 4711\r\n", Click(form, "btnReadWord"));
				Type(form, "edtWriteValue", "70000");
				Assert.Contains("WriteWord : 0\r\n", Click(form, "btnWriteWord"));
				Assert.Contains("Word: 200    Value: 0\r\n", Click(form, "btnReadWord"));
			}
		}

		[Fact]
		public void WriteRealThenReadRealListsEachValueTwoRegistersApart()
		{
			using(frmMain form = Connected())
			{
				// Convert.ToSingle follows the current culture, so the reals are typed in its format
				Type(form, "edtWriteAddress", "302");
				Type(form, "edtWriteValue", 1.25F.ToString());
				Click(form, "btnWriteReal");
				Type(form, "edtWriteAddress", "300");
				Type(form, "edtWriteValue", (-2.5F).ToString());
				Click(form, "btnWriteReal");
				Type(form, "edtReadAddress", "300");
				Type(form, "edtReadQuantity", "2");
				Assert.Equal("ReadReal: SUCCESSFUL \r\nReal: 300    Value: " + (-2.5F) + "\r\nReal: 302    Value: " + 1.25F + "\r\n",
					Click(form, "btnReadReal"));
			}
		}

		[Fact]
		public void WriteStringThenReadStringReadsItBackAndAShorterOneAlone()
		{
			using(frmMain form = Connected())
			{
				Type(form, "edtWriteAddress", "400");
				Type(form, "edtReadAddress", "400");
				Type(form, "edtReadQuantity", "20");
				Type(form, "edtWriteValue", "Hallo world!");
				Click(form, "btnWriteString");
				Assert.Contains("ReadString: Hallo world!\r\n", Click(form, "btnReadString"));
				Type(form, "edtWriteValue", "Hi");
				Click(form, "btnWriteString");
				Assert.Contains("ReadString: Hi\r\n", Click(form, "btnReadString"));
			}
		}

		[Fact]
		public void AModbusExceptionReplyIsLoggedAsEventAndErrorNumber()
		{
			using(frmMain form = Connected())
			{
				Type(form, "edtReadAddress", "65530");
				Type(form, "edtReadQuantity", "20");
				Assert.Equal("EVENT: Illegal data address\r\nERROR - Read returns: 112345680\r\n", Click(form, "btnReadWord"));
			}
		}

		[Fact]
		public void ClosingTheWindowFreesTheConnectionForTheNext()
		{
			Connected().Dispose();
			using(frmMain form = Connected())
			{
				Assert.StartsWith("ReadWord: SUCCESSFUL", Click(form, "btnReadWord"));
			}
		}

		[Fact]
		public void ConnectToAnAddressWhereNothingListensLogsTheErrorEventAndNumber()
		{
			using(frmMain form = Open("127.0.0.2"))
			{
				string log = Click(form, "btnConnect");
				Assert.Contains("EVENT: Connection refused\r\n", log);
				Assert.Contains("ERROR - Connect returns: 111\r\n", log);
			}
		}

		/// <summary>
		/// Shows a new window with ip typed into its IP box.
		/// </summary>
		private static frmMain Open(string ip)
		{
			frmMain form = new frmMain();
			form.Show();
			Type(form, "edtIpAddress", ip);
			return form;
		}

		/// <summary>
		/// Shows a new window connected to the stand-in.
		/// </summary>
		private static frmMain Connected()
		{
			frmMain form = Open("127.0.0.1");
			Assert.Equal("Connected to : 127.0.0.1\r\n", Click(form, "btnConnect"));
			return form;
		}

		private static void Type(Form form, string name, string text)
		{
			form.Controls.Find(name, true)[0].Text = text;
		}

		/// <summary>
		/// Clicks the named button and returns what the click logged in History.
		/// </summary>
		private static string Click(Form form, string name)
		{
			Control history = form.Controls.Find("edtHistory", true)[0];
			int before = history.Text.Length;
			((Button)form.Controls.Find(name, true)[0]).PerformClick();
			return history.Text.Substring(before);
		}
	}
}
