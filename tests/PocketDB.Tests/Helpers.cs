using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.Sqlite;

// The forms share statics, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PocketDB.Tests
{
	static class Helpers
	{
		public const string sOrders =
			"CREATE TABLE Customers (Id INTEGER PRIMARY KEY, Name nvarchar(50));" +
			"INSERT INTO Customers (Name) VALUES ('Alice'), ('Bob');" +
			"CREATE TABLE Orders (Id INTEGER PRIMARY KEY, Item nvarchar(50), Qty int, Paid bit, OrderDate datetime, CustomerId int);" +
			"INSERT INTO Orders VALUES (1, 'Pens', 10, 1, '12/13/2026', 1), (2, 'Paper', 2, 0, '12/01/2026', 2);";

		// Each run's folders, cleared when the next run starts.
		static readonly string sTestsFolder = Path.Combine(Path.GetTempPath(), "PocketDB.Tests");

		// Message boxes that a step waits for.
		static int nAwaitedMessageBoxes;

		static Helpers()
		{
			if(Directory.Exists(sTestsFolder))
				Directory.Delete(sTestsFolder, true);
			// An exception in a timer step leaves the dialog's loop and fails the test.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
		}

		public static string NewFolder()
		{
			string sFolder = Path.Combine(sTestsFolder, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(sFolder);
			return sFolder;
		}

		/// <summary>
		/// Makes sName in sFolder, a SQLite file as the stand-in reads .sdf files, and returns its
		/// path written as frmOptions writes it, folder + "\" + name.
		/// </summary>
		public static string MakeDatabase(string sFolder, string sName, string sSQL)
		{
			using(SqliteConnection cn = new SqliteConnection("Data Source=" + Path.Combine(sFolder, sName)))
			{
				cn.Open();
				SqliteCommand cmd = cn.CreateCommand();
				cmd.CommandText = sSQL;
				cmd.ExecuteNonQuery();
			}
			return sFolder + "\\" + sName;
		}

		public static string Query(string sFile, string sSQL)
		{
			using(SqliteConnection cn = new SqliteConnection("Data Source=" + sFile.Replace('\\', '/')))
			{
				cn.Open();
				SqliteCommand cmd = cn.CreateCommand();
				cmd.CommandText = sSQL;
				return Convert.ToString(cmd.ExecuteScalar());
			}
		}

		/// <summary>
		/// A new main window on sFile, its settings as on a first run but for the last table
		/// used; Show() starts it.
		/// </summary>
		public static frmMain NewMain(string sFile, string sTableName = "")
		{
			frmMain frm = new frmMain();
			frmMain.sDatabaseFolder = frmMain.sQryFilesLocation = sFile.Substring(0, sFile.LastIndexOf('\\'));
			frmMain.sDatabaseFile = sFile;
			frmMain.sTableName = sTableName;
			frmMain.sSQL = "";
			frmMain.nRowsPerPage = 10;
			frmMain.bAutoRunLastQuery = frmMain.bAutoLastRec = frmMain.bAutoDate = false;
			// A message box that no step waits for, such as an engine error, fails the test
			// instead of waiting for an answer.
			Timer tmr = new Timer();
			tmr.Interval = 50;
			tmr.Tick += delegate
			{
				Form mb = OpenForm("MessageBoxForm");
				if(mb != null && nAwaitedMessageBoxes == 0)
				{
					mb.Close();
					throw new InvalidOperationException("A message box showed that no step waits for.");
				}
			};
			frm.Disposed += delegate { tmr.Dispose(); };
			tmr.Start();
			return frm;
		}

		public static T Find<T>(Form frm, string sName) where T : Control
		{
			return (T)frm.Controls.Find(sName, true)[0];
		}

		public static void Click(Form frm, string sMenuText)
		{
			frm.Menu.MenuItems.Cast<MenuItem>()
				.SelectMany(mnu => new[] { mnu }.Concat(mnu.MenuItems.Cast<MenuItem>()))
				.First(mnu => mnu.Text == sMenuText).PerformClick();
		}

		/// <summary>
		/// Runs act once on the first form of that type that shows, such as a modal dialog that
		/// the next step opens.
		/// </summary>
		public static void WhenShown(string sFormType, Action<Form> act)
		{
			if(sFormType == "MessageBoxForm")
				nAwaitedMessageBoxes++;
			Timer tmr = new Timer();
			tmr.Interval = 50;
			tmr.Tick += delegate
			{
				Form frm = OpenForm(sFormType);
				if(frm != null)
				{
					tmr.Stop();
					if(sFormType == "MessageBoxForm")
						nAwaitedMessageBoxes--;
					act(frm);
				}
			};
			tmr.Start();
		}

		static Form OpenForm(string sFormType)
		{
			return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == sFormType && f.Visible);
		}
	}
}
