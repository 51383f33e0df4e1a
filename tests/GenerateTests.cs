/*
 * Drives FormMain end to end the way a user would and then checks the database it filled. It
 * covers three back ends: MySQL through an ODBC DSN, SQL Server through a Python TDS stub that
 * keeps its data in SQLite files, and Oracle through a connection string naming an SQLite file.
 * Each test sets the radio buttons and counts, presses Generate, and keeps the log text.
 * AssertFilled then checks four things: each dimension table matches its XML lookup list in order,
 * customer names come from the first- and last-name lists, each fact table has the asked row
 * count, and each fact key points at an existing dimension row.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Mono.Data.Sqlite;
using Xunit;

namespace DataGenerate.Tests
{
	public class GenerateTests
	{
		/// <summary>
		/// Each entry is Table:xmlfile. For example, City:cities compares the CityName column,
		/// ordered by ID, with the name attributes in cities.xml.
		/// </summary>
		static readonly string[] Dimensions = { "City:cities", "AgeGroup:agegroups", "HomeOwner:homeowners", "IncomeGroup:incomegroups",
			"PaymentScore:paymentscores", "PurchaseScore:purchasescores", "PurchaseType:purchasetypes", "Promotion:promotions",
			"Store:stores", "Product:products_retail", "Company:companies" };
		static readonly string XmlDir = Path.Combine(Path.GetDirectoryName(typeof(FormMain).Assembly.Location), "xml");
		/// <summary>
		/// Five levels above the xml folder; used to find stubs/ and db/.
		/// </summary>
		static readonly string Repo = Path.GetFullPath(Path.Combine(XmlDir, "../../../../.."));

		static GenerateTests() {
			// Under dotnet test the process is the test host, so Application.StartupPath is the
			// test host's folder: the lookup lists are linked in there, as they lie beside the exe.
			Process.Start("ln", "-sfn " + XmlDir + " " + Path.Combine(Application.StartupPath, "xml")).WaitForExit();
		}

		// Sets the form as a user does, presses Generate and returns the log.
		static string Generate(string server, string industry, string connect, int names, int facts) {
			using (FormMain form = new FormMain()) {
				form.Show();
				FormTests.Get<RadioButton>(form, server).Checked = true;
				FormTests.Get<RadioButton>(form, industry).Checked = true;
				FormTests.Get<NumericUpDown>(form, "tboNumNames").Value = names;
				FormTests.Get<NumericUpDown>(form, "tbDataAmount").Value = facts;
				// Null keeps the connection string that the server radio button wrote.
				if (connect != null) FormTests.Get<TextBox>(form, "tbConnect").Text = connect;
				// PerformClick does nothing on a button that cannot be selected, so its tab is
				// shown first.
				FormTests.Get<TabControl>(form, "tabControl1").SelectedIndex = 2;
				FormTests.Get<Button>(form, "btnGenFactCustomer").PerformClick();
				// Reading the log right after the click relies on generation finishing inside the
				// click handler.
				return FormTests.Get<TextBox>(form, "textError").Text;
			}
		}

		static string[] Names(string xmlFile) {
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(XmlDir, xmlFile + ".xml"));
			// Takes the name attribute of every child of the root in document order. Order matters
			// because it is compared against rows ordered by ID.
			XmlNodeList nodes = doc.DocumentElement.SelectNodes("*/@name");
			string[] names = new string[nodes.Count];
			for (int i = 0; i < names.Length; i++) names[i] = nodes[i].Value;
			return names;
		}

		static object Scalar(IDbConnection conn, string sql) {
			using (IDbCommand cmd = conn.CreateCommand()) {
				cmd.CommandText = sql;
				return cmd.ExecuteScalar();
			}
		}

		// Every table holds the asked rows, and every key of a fact row names a dimension row.
		static void AssertFilled(string log, IDbConnection conn, int names, int facts) {
			Assert.DoesNotContain("Error", log);
			Assert.EndsWith("*** All Done ***", log);
			foreach (string dim in Dimensions) {
				string[] parts = dim.Split(':');
				Assert.Equal(string.Join("|", Names(parts[1])), string.Join("|", Column(conn, "SELECT " + parts[0] + "Name FROM " + parts[0] + " ORDER BY ID")));
			}
			string[] customers = Column(conn, "SELECT CustomerName FROM Customer");
			Assert.Equal(names, customers.Length);
			foreach (string customer in customers) {
				// A customer name must be exactly first and last joined by a space. A name without
				// a space throws an IndexOutOfRangeException here and fails the test.
				Assert.Contains(customer.Split(' ')[0], Names("fnames"));
				Assert.Contains(customer.Split(' ')[1], Names("lnames"));
			}
			// Each key column is named after the dimension table it references. The query counts
			// fact rows whose key is missing from that table's ID column, and the count must be
			// zero.
			string[] keys = { "FactCustomer:Company,Customer,IncomeGroup,AgeGroup,City,PurchaseType,PaymentScore,HomeOwner",
				"FactRetailSales:Product,Company,Customer,Store,Promotion", "FactSolicitation:Customer,AgeGroup,IncomeGroup,PurchaseType" };
			foreach (string fact in keys) {
				string[] parts = fact.Split(':');
				Assert.Equal(facts, Convert.ToInt32(Scalar(conn, "SELECT COUNT(*) FROM " + parts[0])));
				foreach (string key in parts[1].Split(','))
					Assert.Equal(0, Convert.ToInt32(Scalar(conn, "SELECT COUNT(*) FROM " + parts[0] + " WHERE " + key + " NOT IN (SELECT ID FROM " + key + ")")));
			}
			// This FactCustomer column is named PurcaseScore, unlike its PurchaseScore table, so
			// the loop above cannot derive it from the key list.
			Assert.Equal(0, Convert.ToInt32(Scalar(conn, "SELECT COUNT(*) FROM FactCustomer WHERE PurcaseScore NOT IN (SELECT ID FROM PurchaseScore)")));
		}

		/// <summary>
		/// Converts the first column of each row to text, so numbers and dates compare as strings.
		/// A query with no rows gives an empty array.
		/// </summary>
		static string[] Column(IDbConnection conn, string sql) {
			using (IDbCommand cmd = conn.CreateCommand()) {
				cmd.CommandText = sql;
				using (IDataReader reader = cmd.ExecuteReader()) {
					System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
					while (reader.Read()) values.Add(Convert.ToString(reader.GetValue(0)));
					return values.ToArray();
				}
			}
		}

		static OdbcConnection MySql() {
			OdbcConnection conn = new OdbcConnection("Dsn=MySQL DataConn;database=jalnefencrm;uid=root");
			conn.Open();
			return conn;
		}

		// de-DE writes a comma as its decimal separator.
		[Theory]
		[InlineData("en-US")]
		[InlineData("de-DE")]
		public void MySqlFillsEveryTable(string culture) {
			CultureInfo before = Thread.CurrentThread.CurrentCulture;
			// The culture is swapped only around Generate and restored in finally. The database
			// checks therefore run under the test's own culture.
			Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
			string log;
			try { log = Generate("rbMysql", "rbRetail", null, 3, 25); }
			finally { Thread.CurrentThread.CurrentCulture = before; }
			using (OdbcConnection conn = MySql()) {
				AssertFilled(log, conn, 3, 25);
				// Every retail sale date must fall in the years 2000 to 2004.
				Assert.Equal(0, Convert.ToInt32(Scalar(conn, "SELECT COUNT(*) FROM FactRetailSales WHERE YEAR(DateKey) NOT BETWEEN 2000 AND 2004")));
			}
		}

		[Theory]
		[InlineData("rbGroceries", "products_groceries")]
		[InlineData("rbHomeImprove", "products_homeimprov")]
		[InlineData("rbHotel", "products_hotel")]
		[InlineData("rbOffEquip", "products_offequip")]
		[InlineData("rbBanking", "products_banking")]
		public void IndustryDecidesProducts(string industry, string xmlFile) {
			// With zero facts, only the product list chosen by the industry radio button is
			// checked against its XML file.
			string log = Generate("rbMysql", industry, null, 2, 0);
			Assert.Contains("** Table: Product done!", log);
			using (OdbcConnection conn = MySql())
				Assert.Equal(Names(xmlFile), Column(conn, "SELECT ProductName FROM Product ORDER BY ID"));
		}

		[Fact]
		public void BadConnectionLogsEachTableAndEnds() {
			// An unknown DSN should give one error line for each of the 11 dimension tables, then
			// customer and fact errors, and the run must still end with All Done.
			string log = Generate("rbMysql", "rbRetail", "Dsn=No Such Dsn", 2, 2);
			Assert.Equal(11, Regex.Matches(log, @"\*\* Table: \w+, Error: ").Count);
			Assert.Contains("** Error: Customer Table ", log);
			Assert.Contains("** Error Fact Tables ", log);
			Assert.EndsWith("*** All Done ***", log);
		}
	
		static SqliteConnection Sqlite(string file) {
			SqliteConnection conn = new SqliteConnection("Data Source=" + file);
			conn.Open();
			return conn;
		}

		[Fact]
		public void SqlServerFillsEveryTable() {
			string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			// Binding to port 0 makes the system pick a free port. The listener is stopped so the
			// stub can bind that port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			// The stub is given the port, a fresh data folder and the SQL Server schema script.
			using (Process server = Process.Start("python3", string.Join(" ", Path.Combine(Repo, "stubs/tds_server.py"), port, data, Path.Combine(Repo, "db/sqlserver.sql")))) {
				try {
					// Retries the connection every 100 ms. On the 51st failure the filter no
					// longer matches, so the SocketException escapes and fails the test.
					for (int i = 0; ; i++) {
						try { new TcpClient("127.0.0.1", port).Close(); break; }
						catch (SocketException) when (i < 50) { System.Threading.Thread.Sleep(100); }
					}
					// Host,port is the SQL Server syntax for a non-default port.
					string log = Generate("rbSqlServer5", "rbRetail", "Data Source=127.0.0.1," + port + ";Initial Catalog=jalnefencrm;User ID=sa;Password=any", 3, 25);
					using (SqliteConnection conn = Sqlite(Path.Combine(data, "jalnefencrm.db")))
						AssertFilled(log, conn, 3, 25);
				}
				finally {
					// Kills the stub even when an assertion fails, so it does not outlive the
					// test.
					server.Kill();
				}
			}
		}
	
		[Fact]
		public void OracleFillsEveryTableWithRealDates() {
			// The schema is loaded into a temporary SQLite file. The Oracle connection string
			// below names the same file, and the results are read back with SQLite.
			string file = Path.GetTempFileName();
			using (SqliteConnection conn = Sqlite(file))
			using (SqliteCommand schema = new SqliteCommand(File.ReadAllText(Path.Combine(Repo, "db/oracle.sql")), conn))
				schema.ExecuteNonQuery();
			// Mono's OracleClient pool fails in its finalizer when the process ends, so it is off.
			string log = Generate("rbOracle9i", "rbRetail", "Data Source=" + file + ";User ID=scott;Password=tiger;Unicode=True;Pooling=false", 3, 25);
			using (SqliteConnection conn = Sqlite(file)) {
				AssertFilled(log, conn, 3, 25);
				// date() returns NULL or a normalised YYYY-MM-DD string, so any DateKey that is
				// not plain date text is counted. The first four characters must also fall between
				// 2000 and 2004.
				Assert.Equal(new[] { "0" }, Column(conn, "SELECT COUNT(*) FROM FactRetailSales WHERE date(DateKey) IS NOT DateKey OR substr(DateKey, 1, 4) NOT BETWEEN '2000' AND '2004'"));
			}
		}
	}
}
