/*
 * Drives the real frmMain as the program joins it to the MBTDLL replacement: each test shows a
 * window, types a loopback address into its IP box, types into the other text boxes, clicks the
 * buttons and reads what the History box logged.
 */
using System.Windows.Forms;
using VC7App1;
using Xunit;

namespace VC7App1.Tests
{
	public class frmMainTests
	{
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
