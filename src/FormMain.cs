/*
 * Windows form that fills a database on SQL Server, Oracle or MySQL (through ODBC) with generated
 * test data. Clicking Generate copies the connection string from the text box. generateDims then
 * empties each ID–name lookup table and reloads it from XML files under the application's xml
 * folder, storing each table's row count in a cnt field. generateFacts then empties three fact
 * tables and inserts rows whose keys are drawn from 1 to those counts. Every table write opens a
 * new connection for the selected server and closes it afterwards, reporting progress and errors
 * through pbar and textError.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.Odbc;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace DataGenerate
{
	public class FormMain : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.GroupBox gbProducts;
		private System.Windows.Forms.RadioButton rbHomeImprove;
		private System.Windows.Forms.RadioButton rbOffEquip;
		private System.Windows.Forms.RadioButton rbBanking;
		private System.Windows.Forms.RadioButton rbHotel;
		private System.Windows.Forms.RadioButton rbGroceries;
		private System.Windows.Forms.RadioButton rbRetail;
		private System.Windows.Forms.GroupBox gbDatabase;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton rbOracle9i;
		private System.Windows.Forms.RadioButton rbSqlServer5;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.ProgressBar pbar;
		private System.Windows.Forms.Button btnGenFactCustomer;
		private System.Windows.Forms.TextBox textError;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.TextBox tbConnect;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown tbDataAmount;
		private System.Windows.Forms.NumericUpDown tboNumNames;
		/// <summary>
		/// Shared name pools: generateNames fills them through loadXML and picks from them by
		/// random index.
		/// </summary>
		protected System.Collections.ArrayList firstNames = new ArrayList();
		protected System.Collections.ArrayList lastNames = new ArrayList();
		/// <summary>
		/// Row counts written by generateDims and read by generateFacts as the upper bound of each
		/// random key. They start at 0 and keep the values from the last run until the next one.
		/// </summary>
		protected int cntCity;
		protected int cntAgeGroup;
		protected int cntHomeOwner;
		protected int cntIncomeGrp;
		protected int cntPayScore;
		protected int cntPurchScore;
		protected int cntPurchType;
		protected int cntPromotion;
		protected int cntStore;
		protected int cntProduct;
		protected int cntCompany;
		protected int cntCustomer;
		/// <summary>
		/// Overwritten with tbConnect.Text at the start of every Generate click, so this initial
		/// value is used only until then.
		/// </summary>
		protected string connString = "server=dbhost1.example\\sqlexpress;Integrated Security=True;database=jalnefencrm;";
		/// <summary>
		/// One connection field per provider. Each table write replaces the field with a new
		/// object, and the error handlers close any field that is not null.
		/// </summary>
		private System.Data.SqlClient.SqlConnection sconn;
		private System.Data.OracleClient.OracleConnection oconn;
		private System.Data.Odbc.OdbcConnection mconn;
		private System.Windows.Forms.RadioButton rbMysql;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Both group boxes hold mutually exclusive radio buttons, with SQL Server and Retail
		/// checked by default. All three server buttons share rbServer_CheckedChanged. tbDataAmount
		/// allows 0 to 1,000,000 with a default of 10,000, and tboNumNames allows 0 to 10,000 with
		/// a default of 500.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.btnHelp = new System.Windows.Forms.Button();
			this.tbConnect = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.gbProducts = new System.Windows.Forms.GroupBox();
			this.rbHomeImprove = new System.Windows.Forms.RadioButton();
			this.rbOffEquip = new System.Windows.Forms.RadioButton();
			this.rbBanking = new System.Windows.Forms.RadioButton();
			this.rbHotel = new System.Windows.Forms.RadioButton();
			this.rbGroceries = new System.Windows.Forms.RadioButton();
			this.rbRetail = new System.Windows.Forms.RadioButton();
			this.gbDatabase = new System.Windows.Forms.GroupBox();
			this.rbMysql = new System.Windows.Forms.RadioButton();
			this.tboNumNames = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.tbDataAmount = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.rbOracle9i = new System.Windows.Forms.RadioButton();
			this.rbSqlServer5 = new System.Windows.Forms.RadioButton();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pbar = new System.Windows.Forms.ProgressBar();
			this.btnGenFactCustomer = new System.Windows.Forms.Button();
			this.textError = new System.Windows.Forms.TextBox();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.tabPage2.SuspendLayout();
			this.gbProducts.SuspendLayout();
			this.gbDatabase.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tboNumNames)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbDataAmount)).BeginInit();
			this.tabPage3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "gl09.bmp");
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Location = new System.Drawing.Point(12, 7);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(543, 470);
			this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
			this.tabControl1.TabIndex = 19;
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.Color.White;
			this.tabPage1.Controls.Add(this.pictureBox1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(535, 444);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "CRM";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(11, 19);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(513, 415);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.btnHelp);
			this.tabPage2.Controls.Add(this.tbConnect);
			this.tabPage2.Controls.Add(this.label1);
			this.tabPage2.Controls.Add(this.gbProducts);
			this.tabPage2.Controls.Add(this.gbDatabase);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(535, 444);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Parameters";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(454, 301);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(33, 19);
			this.btnHelp.TabIndex = 25;
			this.btnHelp.Text = "?";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// tbConnect
			// 
			this.tbConnect.Location = new System.Drawing.Point(28, 301);
			this.tbConnect.Multiline = true;
			this.tbConnect.Name = "tbConnect";
			this.tbConnect.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbConnect.Size = new System.Drawing.Size(407, 72);
			this.tbConnect.TabIndex = 24;
			this.tbConnect.Text = "server=dbhost1.example\\sqlexpress;Integrated Security=True;database=jalnefencrm;";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(25, 280);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(140, 13);
			this.label1.TabIndex = 23;
			this.label1.Text = "Database Connection String";
			// 
			// gbProducts
			// 
			this.gbProducts.Controls.Add(this.rbHomeImprove);
			this.gbProducts.Controls.Add(this.rbOffEquip);
			this.gbProducts.Controls.Add(this.rbBanking);
			this.gbProducts.Controls.Add(this.rbHotel);
			this.gbProducts.Controls.Add(this.rbGroceries);
			this.gbProducts.Controls.Add(this.rbRetail);
			this.gbProducts.Location = new System.Drawing.Point(307, 31);
			this.gbProducts.Name = "gbProducts";
			this.gbProducts.Size = new System.Drawing.Size(180, 233);
			this.gbProducts.TabIndex = 19;
			this.gbProducts.TabStop = false;
			this.gbProducts.Text = "Industry";
			// 
			// rbHomeImprove
			// 
			this.rbHomeImprove.AutoSize = true;
			this.rbHomeImprove.Location = new System.Drawing.Point(11, 141);
			this.rbHomeImprove.Name = "rbHomeImprove";
			this.rbHomeImprove.Size = new System.Drawing.Size(117, 17);
			this.rbHomeImprove.TabIndex = 5;
			this.rbHomeImprove.Text = "Home Improvement";
			this.rbHomeImprove.UseVisualStyleBackColor = true;
			// 
			// rbOffEquip
			// 
			this.rbOffEquip.AutoSize = true;
			this.rbOffEquip.Location = new System.Drawing.Point(11, 118);
			this.rbOffEquip.Name = "rbOffEquip";
			this.rbOffEquip.Size = new System.Drawing.Size(106, 17);
			this.rbOffEquip.TabIndex = 4;
			this.rbOffEquip.Text = "Office Equipment";
			this.rbOffEquip.UseVisualStyleBackColor = true;
			// 
			// rbBanking
			// 
			this.rbBanking.AutoSize = true;
			this.rbBanking.Location = new System.Drawing.Point(11, 95);
			this.rbBanking.Name = "rbBanking";
			this.rbBanking.Size = new System.Drawing.Size(64, 17);
			this.rbBanking.TabIndex = 3;
			this.rbBanking.Text = "Banking";
			this.rbBanking.UseVisualStyleBackColor = true;
			// 
			// rbHotel
			// 
			this.rbHotel.AutoSize = true;
			this.rbHotel.Location = new System.Drawing.Point(11, 72);
			this.rbHotel.Name = "rbHotel";
			this.rbHotel.Size = new System.Drawing.Size(50, 17);
			this.rbHotel.TabIndex = 2;
			this.rbHotel.Text = "Hotel";
			this.rbHotel.UseVisualStyleBackColor = true;
			// 
			// rbGroceries
			// 
			this.rbGroceries.AutoSize = true;
			this.rbGroceries.Location = new System.Drawing.Point(11, 49);
			this.rbGroceries.Name = "rbGroceries";
			this.rbGroceries.Size = new System.Drawing.Size(70, 17);
			this.rbGroceries.TabIndex = 1;
			this.rbGroceries.Text = "Groceries";
			this.rbGroceries.UseVisualStyleBackColor = true;
			// 
			// rbRetail
			// 
			this.rbRetail.AutoSize = true;
			this.rbRetail.Checked = true;
			this.rbRetail.Location = new System.Drawing.Point(11, 25);
			this.rbRetail.Name = "rbRetail";
			this.rbRetail.Size = new System.Drawing.Size(52, 17);
			this.rbRetail.TabIndex = 0;
			this.rbRetail.TabStop = true;
			this.rbRetail.Text = "Retail";
			this.rbRetail.UseVisualStyleBackColor = true;
			// 
			// gbDatabase
			// 
			this.gbDatabase.Controls.Add(this.rbMysql);
			this.gbDatabase.Controls.Add(this.tboNumNames);
			this.gbDatabase.Controls.Add(this.label3);
			this.gbDatabase.Controls.Add(this.tbDataAmount);
			this.gbDatabase.Controls.Add(this.label2);
			this.gbDatabase.Controls.Add(this.rbOracle9i);
			this.gbDatabase.Controls.Add(this.rbSqlServer5);
			this.gbDatabase.Location = new System.Drawing.Point(28, 31);
			this.gbDatabase.Name = "gbDatabase";
			this.gbDatabase.Size = new System.Drawing.Size(242, 233);
			this.gbDatabase.TabIndex = 18;
			this.gbDatabase.TabStop = false;
			this.gbDatabase.Text = "Database Server";
			// 
			// rbMysql
			// 
			this.rbMysql.AutoSize = true;
			this.rbMysql.Location = new System.Drawing.Point(7, 75);
			this.rbMysql.Name = "rbMysql";
			this.rbMysql.Size = new System.Drawing.Size(60, 17);
			this.rbMysql.TabIndex = 20;
			this.rbMysql.TabStop = true;
			this.rbMysql.Text = "MySQL";
			this.rbMysql.UseVisualStyleBackColor = true;
			this.rbMysql.CheckedChanged += new System.EventHandler(this.rbServer_CheckedChanged);
			// 
			// tboNumNames
			// 
			this.tboNumNames.Location = new System.Drawing.Point(106, 198);
			this.tboNumNames.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.tboNumNames.Name = "tboNumNames";
			this.tboNumNames.Size = new System.Drawing.Size(120, 20);
			this.tboNumNames.TabIndex = 19;
			this.tboNumNames.ThousandsSeparator = true;
			this.tboNumNames.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(7, 182);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(214, 13);
			this.label3.TabIndex = 17;
			this.label3.Text = "Number of customer names to be generated";
			// 
			// tbDataAmount
			// 
			this.tbDataAmount.Location = new System.Drawing.Point(106, 138);
			this.tbDataAmount.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			this.tbDataAmount.Name = "tbDataAmount";
			this.tbDataAmount.Size = new System.Drawing.Size(120, 20);
			this.tbDataAmount.TabIndex = 7;
			this.tbDataAmount.ThousandsSeparator = true;
			this.tbDataAmount.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(7, 118);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(219, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Num of Fact Table Records to be generated.";
			// 
			// rbOracle9i
			// 
			this.rbOracle9i.AutoSize = true;
			this.rbOracle9i.Location = new System.Drawing.Point(6, 49);
			this.rbOracle9i.Name = "rbOracle9i";
			this.rbOracle9i.Size = new System.Drawing.Size(91, 17);
			this.rbOracle9i.TabIndex = 2;
			this.rbOracle9i.Text = "Oracle 9i, 10g";
			this.rbOracle9i.UseVisualStyleBackColor = true;
			this.rbOracle9i.CheckedChanged += new System.EventHandler(this.rbServer_CheckedChanged);
			// 
			// rbSqlServer5
			// 
			this.rbSqlServer5.AutoSize = true;
			this.rbSqlServer5.Checked = true;
			this.rbSqlServer5.Location = new System.Drawing.Point(6, 25);
			this.rbSqlServer5.Name = "rbSqlServer5";
			this.rbSqlServer5.Size = new System.Drawing.Size(107, 17);
			this.rbSqlServer5.TabIndex = 0;
			this.rbSqlServer5.TabStop = true;
			this.rbSqlServer5.Text = "SQL Server 2005";
			this.rbSqlServer5.UseVisualStyleBackColor = true;
			this.rbSqlServer5.CheckedChanged += new System.EventHandler(this.rbServer_CheckedChanged);
			// 
			// tabPage3
			// 
			this.tabPage3.BackColor = System.Drawing.Color.White;
			this.tabPage3.Controls.Add(this.pictureBox2);
			this.tabPage3.Controls.Add(this.pbar);
			this.tabPage3.Controls.Add(this.btnGenFactCustomer);
			this.tabPage3.Controls.Add(this.textError);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(535, 444);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Generate";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(283, 302);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(249, 135);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox2.TabIndex = 25;
			this.pictureBox2.TabStop = false;
			// 
			// pbar
			// 
			this.pbar.Location = new System.Drawing.Point(18, 12);
			this.pbar.Name = "pbar";
			this.pbar.Size = new System.Drawing.Size(388, 18);
			this.pbar.TabIndex = 24;
			// 
			// btnGenFactCustomer
			// 
			this.btnGenFactCustomer.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.btnGenFactCustomer.ImageKey = "gl09.bmp";
			this.btnGenFactCustomer.ImageList = this.imageList1;
			this.btnGenFactCustomer.Location = new System.Drawing.Point(444, 12);
			this.btnGenFactCustomer.Name = "btnGenFactCustomer";
			this.btnGenFactCustomer.Size = new System.Drawing.Size(72, 30);
			this.btnGenFactCustomer.TabIndex = 23;
			this.btnGenFactCustomer.Text = "Generate";
			this.btnGenFactCustomer.UseVisualStyleBackColor = true;
			this.btnGenFactCustomer.Click += new System.EventHandler(this.btnGenFactCustomer_Click);
			// 
			// textError
			// 
			this.textError.Location = new System.Drawing.Point(18, 36);
			this.textError.Multiline = true;
			this.textError.Name = "textError";
			this.textError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textError.Size = new System.Drawing.Size(388, 151);
			this.textError.TabIndex = 21;
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(562, 478);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FormMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JalneFen Data Generator";
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.gbProducts.ResumeLayout(false);
			this.gbProducts.PerformLayout();
			this.gbDatabase.ResumeLayout(false);
			this.gbDatabase.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.tboNumNames)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbDataAmount)).EndInit();
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);

		}

		public FormMain() {
			InitializeComponent();
		}

		/// <summary>
		/// These three helpers only construct the connection object. The caller opens it and closes
		/// it again.
		/// </summary>
		private void getOraConnection(string strcon) {
			oconn = new OracleConnection(strcon);
		}

		private void getSqlConnection(string strcon) {
			sconn = new SqlConnection(strcon);
		}

		private void getMysqlConnection(string strcon) {
			mconn = new OdbcConnection(strcon);
		}

		// placeholder for the name value in an INSERT statement
		private string nameMarker() {
			if (rbMysql.Checked) return "?";
			if (rbOracle9i.Checked) return ":pname";
			return "@pname";
		}

		// bind the name value to the command
		private void setNameParameter(IDbCommand cmd, string value) {
			cmd.Parameters.Clear();
			IDbDataParameter parm = cmd.CreateParameter();
			parm.ParameterName = rbOracle9i.Checked ? "pname" : "@pname";
			parm.Value = value ?? "";
			cmd.Parameters.Add(parm);
		}

		// generate fact tables
		private void generateFacts() {
			pbar.Value = 0;

			try {
				IDbCommand mycom = null;
				OdbcCommand mycom1 = null;

				// Only one button in gbDatabase can be checked, so exactly one connection is
				// opened. SQL Server and Oracle share the IDbCommand path, while MySQL uses the
				// OdbcCommand.
				if (rbSqlServer5.Checked) {
					getSqlConnection(connString);
					sconn.Open();
					mycom = sconn.CreateCommand();
				}
				if (rbOracle9i.Checked) {
					getOraConnection(connString);
					oconn.Open();
					mycom = oconn.CreateCommand();
				}
				if (rbMysql.Checked) {
					getMysqlConnection(connString);
					mconn.Open();
					mycom1 = mconn.CreateCommand();
				}

				// The fixed seed makes every run with the same settings and lookup counts produce
				// the same rows. Reordering or adding any r.Next call changes every value drawn
				// after it.
				Random r = new Random(0);
				string fcCmd = "INSERT INTO FactCustomer (Company,Customer,IncomeGroup,AgeGroup,City,PurchaseType,PurcaseScore,PaymentScore,HomeOwner,Amount,Discount) VALUES";
				string fcCmdTruncate = "truncate table FactCustomer";

				string frsCmd = "INSERT INTO FactRetailSales(DateKey,Product,Company,Customer,Store,Promotion,Quantity,Amount) VALUES ";
				string frsCmdTruncate = "truncate table FactRetailSales";

				string fsCmd = "INSERT INTO FactSolicitation (FDate,Customer,AgeGroup,IncomeGroup,PurchaseType,SpendAmount) VALUES ";
				string fsCmdTruncate = "truncate table FactSolicitation";

				// All three fact tables are emptied before any insert. Each loop pass then adds
				// one row to each table, so all three receive tbDataAmount rows when nothing
				// fails.
				if (!rbMysql.Checked) {
					mycom.CommandText = fcCmdTruncate;
					mycom.ExecuteNonQuery();
					textError.AppendText("** FactCustomer Truncated\r\n");

					mycom.CommandText = frsCmdTruncate;
					mycom.ExecuteNonQuery();
					textError.AppendText("** FactRetail Truncated\r\n");

					mycom.CommandText = fsCmdTruncate;
					mycom.ExecuteNonQuery();
					textError.AppendText("** FactSolicitation Truncated\r\n");

					// Random keys below use r.Next(1, n + 1), which returns 1 to n; each n is the
					// row count that generateDims stored. n = 0 and n = 1 always give 1.
					int cnt = (int)tbDataAmount.Value;
					for (int i = 0; i < cnt; i++) {
						// Percentage for the bar, from 0 to 99. For example, cnt = 10000 and i =
						// 2500 give 25. When cnt is 0 the loop body never runs, so the division is
						// never reached.
						int step = i * 100 / cnt;
						pbar.Value = step;

						lock (r) {
							int c1, c2, c3, c4, c5, c6, c7, c8, c9;
							string sc1, sc2, sc3, sc4, sc5, sc6, sc7, sc8, sc9, sc10, sc11, sc12, sc13, sc14, sc15, syear, fcCmdValue, frsCmdValue, fsCmdValue;
							string bdate = null;
							double a1, a2;
							string S1, S2;

							// c1 is reused. The upper bounds are exclusive, so sc13 (the quantity)
							// is 1 to 11, sc14 (the day) is 1 to 27 and sc15 (the month) is 1 to
							// 11. A day of 27 or less is valid in every month.
							c1 = r.Next(1, cntCity + 1); sc1 = c1.ToString(); c2 = r.Next(1, cntCompany + 1); sc2 = c2.ToString();
							c3 = r.Next(1, cntAgeGroup + 1); sc3 = c3.ToString(); c4 = r.Next(1, cntHomeOwner + 1); sc4 = c4.ToString(); c5 = r.Next(1, cntIncomeGrp + 1); sc5 = c5.ToString(); c6 = r.Next(1, cntPayScore + 1);
							sc6 = c6.ToString(); c7 = r.Next(1, cntPurchScore + 1); sc7 = c7.ToString(); c8 = r.Next(1, cntPurchType + 1); sc8 = c8.ToString(); c9 = r.Next(1, cntPromotion + 1); sc9 = c9.ToString(); c1 = r.Next(1, cntStore + 1); sc10 = c1.ToString(); c1 = r.Next(1, cntProduct + 1); sc11 = c1.ToString(); c1 = r.Next(1, cntCustomer + 1); sc12 = c1.ToString(); c1 = r.Next(1, 12); sc13 = c1.ToString(); c1 = r.Next(1, 28); sc14 = c1.ToString(); c1 = r.Next(1, 12); sc15 = c1.ToString();
							// The year is 2000 to 2004, because 2005 is excluded.
							c1 = r.Next(2000, 2005);
							syear = c1.ToString();

							// Oracle receives an explicit conversion such as to_date('7/15/2003',
							// 'mm/dd/yyyy'). SQL Server receives the quoted text '7/15/2003' and
							// parses it itself.
							if (rbOracle9i.Checked) {
								bdate = "to_date('" + sc15 + "/" + sc14 + "/" + syear + "', 'mm/dd/yyyy')";
							} else {
								bdate = "'" + sc15 + "/" + sc14 + "/" + syear + "'";
							}
							// a1 is an amount in [0, 1000) and a2 is a percentage in [0, 100), so
							// the discount is below the amount. For example, 500 and 20 give 100.
							// The invariant culture keeps '.' as the decimal point, so a
							// comma-decimal locale cannot split the number into two SQL values.
							a1 = r.NextDouble() * 1000;
							a2 = r.NextDouble() * 100;
							double disc = (a1 * a2 / 100);
							S1 = a1.ToString(CultureInfo.InvariantCulture);
							S2 = disc.ToString(CultureInfo.InvariantCulture);


							// FactCustomer table
							fcCmdValue = "(";
							// The value order must match the column list in fcCmd: company,
							// customer, income group, age group, city, purchase type, purchase
							// score, payment score, home owner, amount, then discount.
							fcCmdValue += sc2 + ", ";
							fcCmdValue += sc12 + ", ";
							fcCmdValue += sc5 + ", ";
							fcCmdValue += sc3 + ", ";
							fcCmdValue += sc1 + ", ";
							fcCmdValue += sc8 + ", ";
							fcCmdValue += sc7 + ", ";
							fcCmdValue += sc6 + ", ";
							fcCmdValue += sc4 + ", ";
							fcCmdValue += S1 + ", "; fcCmdValue += S2 + ") ";
							fcCmdValue = fcCmd + fcCmdValue;

							mycom.CommandText = fcCmdValue;
							mycom.ExecuteNonQuery();

							// FactRetailSales Table
							frsCmdValue = "(";
							// The same pass reuses the company, customer, date and amount, so the
							// three rows written per pass agree on those values. The order here is
							// date, product, company, customer, store, promotion, quantity,
							// amount.
							frsCmdValue += bdate + ", ";
							frsCmdValue += sc11 + ", ";
							frsCmdValue += sc2 + ", ";
							frsCmdValue += sc12 + ", ";
							frsCmdValue += sc10 + ", ";
							frsCmdValue += sc9 + ", ";
							frsCmdValue += sc13 + ", ";
							frsCmdValue += S1 + ") ";
							frsCmdValue = frsCmd + frsCmdValue;
							mycom.CommandText = frsCmdValue;
							mycom.ExecuteNonQuery();


							// FactSolicitation Table
							fsCmdValue = "(";
							// Date, customer, age group, income group, purchase type and amount,
							// in the same order as the columns in fsCmd.
							fsCmdValue += bdate + ", ";
							fsCmdValue += sc12 + ", ";
							fsCmdValue += sc3 + ", ";
							fsCmdValue += sc5 + ", ";
							fsCmdValue += sc8 + ", ";
							fsCmdValue += S1 + ") ";
							fsCmdValue = fsCmd + fsCmdValue;
							mycom.CommandText = fsCmdValue;
							mycom.ExecuteNonQuery();


						}
					}
				} else {
					// Mirrors the branch above through the OdbcCommand. Only the date literal
					// differs.
					mycom1.CommandText = fcCmdTruncate;
					mycom1.ExecuteNonQuery();
					textError.AppendText("** FactCustomer Truncated\r\n");

					mycom1.CommandText = frsCmdTruncate;
					mycom1.ExecuteNonQuery();
					textError.AppendText("** FactRetail Truncated\r\n");

					mycom1.CommandText = fsCmdTruncate;
					mycom1.ExecuteNonQuery();
					textError.AppendText("** FactSolicitation Truncated\r\n");

					int cnt = (int)tbDataAmount.Value;
					for (int i = 0; i < cnt; i++) {
						int step = i * 100 / cnt;
						pbar.Value = step;

						lock (r) {
							int c1, c2, c3, c4, c5, c6, c7, c8, c9;
							string sc1, sc2, sc3, sc4, sc5, sc6, sc7, sc8, sc9, sc10, sc11, sc12, sc13, sc14, sc15, syear, fcCmdValue, frsCmdValue, fsCmdValue;
							string bdate = null;
							double a1, a2;
							string S1, S2;

							c1 = r.Next(1, cntCity + 1); sc1 = c1.ToString(); c2 = r.Next(1, cntCompany + 1); sc2 = c2.ToString();
							c3 = r.Next(1, cntAgeGroup + 1); sc3 = c3.ToString(); c4 = r.Next(1, cntHomeOwner + 1); sc4 = c4.ToString(); c5 = r.Next(1, cntIncomeGrp + 1); sc5 = c5.ToString(); c6 = r.Next(1, cntPayScore + 1);
							sc6 = c6.ToString(); c7 = r.Next(1, cntPurchScore + 1); sc7 = c7.ToString(); c8 = r.Next(1, cntPurchType + 1); sc8 = c8.ToString(); c9 = r.Next(1, cntPromotion + 1); sc9 = c9.ToString(); c1 = r.Next(1, cntStore + 1); sc10 = c1.ToString(); c1 = r.Next(1, cntProduct + 1); sc11 = c1.ToString(); c1 = r.Next(1, cntCustomer + 1); sc12 = c1.ToString(); c1 = r.Next(1, 12); sc13 = c1.ToString(); c1 = r.Next(1, 28); sc14 = c1.ToString(); c1 = r.Next(1, 12); sc15 = c1.ToString();
							c1 = r.Next(2000, 2005);
							syear = c1.ToString();

							// Year-first literal, for example '2003-7-15'.
							bdate = "'" + syear + "-" + sc15 + "-" + sc14 + "'";
							a1 = r.NextDouble() * 1000;
							a2 = r.NextDouble() * 100;
							double disc = (a1 * a2 / 100);
							S1 = a1.ToString(CultureInfo.InvariantCulture);
							S2 = disc.ToString(CultureInfo.InvariantCulture);

							// FactCustomer table
							fcCmdValue = "(";
							fcCmdValue += sc2 + ", ";
							fcCmdValue += sc12 + ", ";
							fcCmdValue += sc5 + ", ";
							fcCmdValue += sc3 + ", ";
							fcCmdValue += sc1 + ", ";
							fcCmdValue += sc8 + ", ";
							fcCmdValue += sc7 + ", ";
							fcCmdValue += sc6 + ", ";
							fcCmdValue += sc4 + ", ";
							fcCmdValue += S1 + ", "; fcCmdValue += S2 + ") ";
							fcCmdValue = fcCmd + fcCmdValue;

							mycom1.CommandText = fcCmdValue;
							mycom1.ExecuteNonQuery();

							// FactRetailSales Table
							frsCmdValue = "(";
							frsCmdValue += bdate + ", ";
							frsCmdValue += sc11 + ", ";
							frsCmdValue += sc2 + ", ";
							frsCmdValue += sc12 + ", ";
							frsCmdValue += sc10 + ", ";
							frsCmdValue += sc9 + ", ";
							frsCmdValue += sc13 + ", ";
							frsCmdValue += S1 + ") ";
							frsCmdValue = frsCmd + frsCmdValue;
							mycom1.CommandText = frsCmdValue;
							mycom1.ExecuteNonQuery();

							// FactSolicitation Table
							fsCmdValue = "(";
							fsCmdValue += bdate + ", ";
							fsCmdValue += sc12 + ", ";
							fsCmdValue += sc3 + ", ";
							fsCmdValue += sc5 + ", ";
							fsCmdValue += sc8 + ", ";
							fsCmdValue += S1 + ") ";
							fsCmdValue = fsCmd + fsCmdValue;
							mycom1.CommandText = fsCmdValue;
							mycom1.ExecuteNonQuery();
						}
					}
				}

				// Only the connection opened above is closed here.
				if (rbSqlServer5.Checked) sconn.Close();
				if (rbOracle9i.Checked) oconn.Close();
				if (rbMysql.Checked) mconn.Close();
			}
			catch (Exception ex) {
				// Rows inserted before the failure remain in the tables. Each connection field
				// that is not null is closed, including one left from an earlier table write.
				textError.AppendText("** Error Fact Tables " + ex.Message + "\r\n");
				if (sconn != null) sconn.Close();
				if (oconn != null) oconn.Close();
				if (mconn != null) mconn.Close();
			}
			// The bar is set to 100 whether the run succeeded or failed.
			pbar.Value = 100;
		}

		// load xml data to arraylist
		private void loadXML(string fileName, ArrayList names, string rootElement, string itemElement) {
			// With the resolver set to null, external resources such as a DTD are not fetched.
			XmlTextReader reader = new XmlTextReader(fileName);
			reader.XmlResolver = null;

			// The first element must be rootElement, or an XmlException is thrown.
			reader.ReadStartElement(rootElement);

			while (reader.Read()) {
				// Only elements named itemElement that carry at least one attribute are taken.
				// Their name attributes are appended in file order, and duplicates are kept.
				if (reader.NodeType == XmlNodeType.Element && reader.Name == itemElement && reader.AttributeCount > 0) {
					string name = reader.GetAttribute("name").ToString();
					names.Add(name);
				}
			}
			reader.Close();
		}

		// generate Customer names, firstname + lastname
		// fnames.xml and lnames.xml xml files
		private int generateNames() {
			string startPath = Application.StartupPath + "\\xml\\";
			pbar.Value = 0;
			// These loads run outside the try below, so an exception from them goes to the caller
			// instead of textError. firstNames and lastNames are fields, and each call appends to
			// what is already in them.
			loadXML(startPath + "fnames.xml", firstNames, "firstnames", "firstname");
			loadXML(startPath + "lnames.xml", lastNames, "lastnames", "lastname");
			int fcnt = firstNames.Count;
			int lcnt = lastNames.Count;
			Random r = new Random(0);

			string customerCmd = "";
			string customerCmdTruncate = "truncate table Customer";

			// The bar jumps to 30 once both name files are loaded.
			pbar.Value = 30;

			int cnt = 0;
			try {
				IDbCommand mycommand = null;
				OdbcCommand mycommand1 = null;

				// These branches are chained with else-if, unlike generateFacts, but the result is
				// the same because only one server can be checked.
				if (rbSqlServer5.Checked) {
					getSqlConnection(connString);
					sconn.Open();
					mycommand = sconn.CreateCommand();
				}
				else if (rbOracle9i.Checked) {
					getOraConnection(connString);
					oconn.Open();
					mycommand = oconn.CreateCommand();
				}
				else if (rbMysql.Checked) {
					getMysqlConnection(connString);
					mconn.Open();
					mycommand1 = mconn.CreateCommand();
				}

				if (!rbMysql.Checked) {
					mycommand.CommandText = customerCmdTruncate;
					mycommand.ExecuteNonQuery();

					// cnt is set before the inserts, so it is returned in full even if an insert
					// fails partway. It stays 0 if opening or truncating fails. IDs run from 1 to
					// cnt, which matches the key range generateFacts draws for Customer.
					cnt = (int)tboNumNames.Value;

					for (int i = 0; i < cnt; i++) {
						lock (r) {
							// Any index of each list, 0 to count-1, can be picked. Each list needs
							// at least one entry, or the lookup throws.
							int rf = r.Next(0, fcnt);
							int rl = r.Next(0, lcnt);
							string fullname = firstNames[rf].ToString() + " " + lastNames[rl].ToString();
							// For example, the first row on SQL Server gets 'INSERT INTO Customer
							// (ID, CustomerName) VALUES (1, @pname) '. The name is bound as a
							// parameter, so an apostrophe in a name cannot break the statement.
							customerCmd = "INSERT INTO Customer (ID, CustomerName) VALUES (" + (i + 1).ToString() + ", " + nameMarker() + ") ";

							mycommand.CommandText = customerCmd;
							setNameParameter(mycommand, fullname);
							mycommand.ExecuteNonQuery();
						}
					}
				}
				else {
					// Same loop through the OdbcCommand, where the marker is '?'.
					mycommand1.CommandText = customerCmdTruncate;
					mycommand1.ExecuteNonQuery();

					cnt = (int)tboNumNames.Value;

					for (int i = 0; i < cnt; i++) {
						lock (r) {
							int rf = r.Next(0, fcnt);
							int rl = r.Next(0, lcnt);
							string fullname = firstNames[rf].ToString() + " " + lastNames[rl].ToString();
							customerCmd = "INSERT INTO Customer (ID, CustomerName) VALUES (" + (i + 1).ToString() + ", " + nameMarker() + ") ";

							mycommand1.CommandText = customerCmd;
							setNameParameter(mycommand1, fullname);
							mycommand1.ExecuteNonQuery();
						}
					}
				}
				if (rbSqlServer5.Checked) sconn.Close();
				if (rbOracle9i.Checked) oconn.Close();
				if (rbMysql.Checked) mconn.Close();
				textError.AppendText("*** Customer Name Generation Done *** \r\n");
				// Refresh repaints the box straight away, so the message appears before the work
				// that follows.
				textError.Refresh();
			}
			catch (System.Exception ex) {
				textError.AppendText("** Error: Customer Table " + ex.Message + "\r\n");
				if (sconn != null) sconn.Close();
				if (oconn != null) oconn.Close();
				if (mconn != null) mconn.Close();
				textError.Refresh();
			}
			pbar.Value = 100;
			return cnt;
		}

		/// <summary>
		/// Reads the shared file named xmlName.xml, which is not specific to an industry.
		/// </summary>
		private int writeInTable(string tableName, string xmlName) {
			return writeInTable(tableName, xmlName, true);
		}

		/// <summary>
		/// Truncates tableName and inserts one row per matching XML element, with sequential IDs
		/// from 1. Returns the number of IDs handed out. When commonFile is false, the file name gets a
		/// suffix for the selected industry, for example products_retail.xml.
		/// </summary>
		private int writeInTable(string tableName, string xmlName, bool commonFile) {
			string startPath = Application.StartupPath + "\\xml\\";
			pbar.Value = 0;
			int cnt = 0;
			string path = "";
			XmlTextReader reader = null;

			// For example, xmlName 'cities' reads xml\cities.xml.
			if (commonFile)
				path = startPath + xmlName + ".xml";
			else {
				// These ifs are separate but only one industry button can be checked. Retail is
				// the default.
				if (rbGroceries.Checked) path = startPath + xmlName + "_groceries.xml";
				if (rbHomeImprove.Checked) path = startPath + xmlName + "_homeimprov.xml";
				if (rbHotel.Checked) path = startPath + xmlName + "_hotel.xml";
				if (rbOffEquip.Checked) path = startPath + xmlName + "_offequip.xml";
				if (rbRetail.Checked) path = startPath + xmlName + "_retail.xml";
				if (rbBanking.Checked) path = startPath + xmlName + "_banking.xml";
			}

			try {
				IDbCommand mycommand = null;
				OdbcCommand mycommand1 = null;

				if (rbSqlServer5.Checked) {
					getSqlConnection(connString);
					sconn.Open();
					mycommand = sconn.CreateCommand();
				}
				else if (rbOracle9i.Checked) {
					getOraConnection(connString);
					oconn.Open();
					mycommand = oconn.CreateCommand();
				}
				else if (rbMysql.Checked) {
					getMysqlConnection(connString);
					mconn.Open();
					mycommand1 = mconn.CreateCommand();
				}

				if (!rbMysql.Checked)
				{
					// The table is emptied before the file is opened. A missing or unreadable file
					// therefore leaves the table empty, and the catch reports it.
					string truncateSt = "truncate table " + tableName;
					mycommand.CommandText = truncateSt;
					mycommand.ExecuteNonQuery();

					reader = new XmlTextReader(path);
					reader.XmlResolver = null;

					// The root element must carry the xmlName itself, for example <cities>.
					reader.ReadStartElement(xmlName);

					string cmd = "";

					while (reader.Read())
					{
						// Items must be named as the lowercased table name. For example, table
						// PaymentScore reads <paymentscore> elements.
						if (reader.NodeType == XmlNodeType.Element && reader.Name == tableName.ToLower() && reader.AttributeCount > 0)
						{
							// There is no column list, so the table's columns must be an ID
							// followed by a name. For example: 'INSERT into City VALUES (1,
							// @pname) '.
							cmd = "INSERT into " + tableName + " VALUES (" + (++cnt).ToString() + ", " + nameMarker() + ") ";

							mycommand.CommandText = cmd;
							setNameParameter(mycommand, reader.GetAttribute("name"));
							mycommand.ExecuteNonQuery();
						}
					}
					reader.Close();
				}
				else
				{
					string truncateSt = "truncate table " + tableName;
					mycommand1.CommandText = truncateSt;
					mycommand1.ExecuteNonQuery();

					reader = new XmlTextReader(path);
					reader.XmlResolver = null;

					reader.ReadStartElement(xmlName);

					string cmd = "";

					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element && reader.Name == tableName.ToLower() && reader.AttributeCount > 0)
						{
							cmd = "INSERT into " + tableName + " VALUES (" + (++cnt).ToString() + ", " + nameMarker() + ") ";

							mycommand1.CommandText = cmd;
							setNameParameter(mycommand1, reader.GetAttribute("name"));
							mycommand1.ExecuteNonQuery();
						}
					}
					reader.Close();
				}

				if (rbSqlServer5.Checked) sconn.Close();
				if (rbOracle9i.Checked) oconn.Close();
				if (rbMysql.Checked) mconn.Close();
				textError.AppendText("** Table: " + tableName + " done!\r\n ");
			}
			catch (System.Exception ex) {
				// cnt is incremented before each insert runs, so after a failure partway the
				// returned count includes the ID whose insert failed.
				textError.AppendText("** Table: " + tableName + ", Error: " + ex.Message + "\r\n");
				if (sconn != null) sconn.Close();
				if (oconn != null) oconn.Close();
				if (mconn != null) mconn.Close();
				if (reader != null) reader.Close();
				textError.Refresh();
			}
			pbar.Value = 100;
			return cnt;
		}

		/// <summary>
		/// Dimension tables must be filled first. The counts stored here are the highest keys that
		/// generateFacts draws, so a table that failed to load leaves its count at 0.
		/// </summary>
		private void generateDims() {
			// Each call truncates and reloads its table, and its return value becomes the key
			// range for the facts.
			cntCity = writeInTable("City", "cities");
			cntAgeGroup = writeInTable("AgeGroup", "agegroups");
			cntHomeOwner = writeInTable("HomeOwner", "homeowners");
			cntIncomeGrp = writeInTable("IncomeGroup", "incomegroups");
			cntPayScore = writeInTable("PaymentScore", "paymentscores");
			cntPurchScore = writeInTable("PurchaseScore", "purchasescores");
			cntPurchType = writeInTable("PurchaseType", "purchasetypes");
			cntPromotion = writeInTable("Promotion", "promotions");
			cntStore = writeInTable("Store", "stores");
			// Product is the only table read from an industry-specific file.
			cntProduct = writeInTable("Product", "products", false);
			cntCompany = writeInTable("Company", "companies");
			// An exception from generateNames' XML loads is not caught there. It leaves this
			// method, and the click handler then skips generateFacts.
			cntCustomer = generateNames();
		}

		/// <summary>
		/// The connection text is captured once per run. The lookup tables must be filled before
		/// the facts, because generateFacts reads the counts that generateDims sets.
		/// </summary>
		private void btnGenFactCustomer_Click(object sender, System.EventArgs e) {
			textError.Clear();
			connString = tbConnect.Text;
			generateDims();
			generateFacts();
			textError.AppendText("\r\n*** All Done ***");
			pbar.Value = 0;
		}

		private void btnHelp_Click(object sender, System.EventArgs e) {
			// Passes the relative file name connections.htm with the open verb.
			ShellApi.ShellExecute(this.Handle, "open", "connections.htm", "", "", ShellApi.ShowCommands.SW_SHOWNOACTIVATE);
		}

		/// <summary>
		/// Fires for both the button being cleared and the one being set. Only the checked server's
		/// default string is written, and it replaces any text the user typed.
		/// </summary>
		private void rbServer_CheckedChanged(object sender, System.EventArgs e) {
			if (rbSqlServer5.Checked) {
				tbConnect.Text = "Data Source=dbhost2.example\\sqlexpress;Initial Catalog=jalnefencrm;Integrated Security=True";
			}
			else if (rbOracle9i.Checked) {
				tbConnect.Text = "Data Source=orahost.example;Persist Security Info=True;User ID=scott;Password=tiger;Unicode=True";
			}
			else if (rbMysql.Checked) {
				tbConnect.Text = "Dsn=MySQL DataConn;database=jalnefencrm;option=0;port=0;server=localhost;uid=root";
			}
		}
	}
}
