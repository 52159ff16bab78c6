/*
 * Runs an incompressible flow simulation on a grid that the user paints with the mouse. The int
 * map holds the cell codes and decides which cells are solid or boundary. Start passes Re, the
 * time step and the map to the Solver, and the timer then advances one time step per tick. After
 * each step the Visualizer redraws the chosen field into the picture box. The mouse, timer and
 * view handlers all use mapa, solver and visualizer, so button1_Click must have built them first.
 * Images are saved every ucestalost steps, but only once the save dialog has set a format.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

namespace solberen
{
	/// <summary>
	/// Glavni prozor: crtanje područja, pokretanje solvera korak po korak i prikaz rezultata.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numericUpDown2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown numericUpDown3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown numericUpDown4;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		//mapa prepreka koju korisnik crta, solver i prikaz
		private int[,] mapa;
		private Solver solver;
		private Visualizer visualizer;
		/// <summary>
		/// Count of completed time steps. While it is 0, crtaj shows the cell map with its grid
		/// instead of a field. A new area resets it.
		/// </summary>
		private int korak;

		//postavke pohrane slika i redni broj zadnje spremljene slike
		private FormSnimanje formSnimanje = new FormSnimanje();
		/// <summary>
		/// Reset to 0 when the dialog closes and incremented before each save, so the files are
		/// numbered 1, 2, 3 and so on.
		/// </summary>
		private int brojSlike;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Index 1 makes walls the default paint code. button1_Click must run before comboBox2
			// is set, because setting comboBox2 raises SelectedIndexChanged, which calls crtaj,
			// and crtaj needs visualizer. Index 2 shows both velocity components.
			comboBox1.SelectedIndex = 1;
			button1_Click(this, EventArgs.Empty);
			comboBox2.SelectedIndex = 2;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			this.button1 = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.numericUpDown3 = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.numericUpDown4 = new System.Windows.Forms.NumericUpDown();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.comboBox2 = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.button4 = new System.Windows.Forms.Button();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.Location = new System.Drawing.Point(208, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(576, 448);
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Resize += new System.EventHandler(this.pictureBox1_Resize);
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.numericUpDown2);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.numericUpDown1);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(192, 104);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Područje";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Širina";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Location = new System.Drawing.Point(112, 24);
			this.numericUpDown1.Maximum = new System.Decimal(new int[] {
            400,
            0,
            0,
            0});
			this.numericUpDown1.Minimum = new System.Decimal(new int[] {
            3,
            0,
            0,
            0});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(72, 20);
			this.numericUpDown1.TabIndex = 1;
			this.numericUpDown1.Value = new System.Decimal(new int[] {
            40,
            0,
            0,
            0});
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "Visina";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numericUpDown2
			// 
			this.numericUpDown2.Location = new System.Drawing.Point(112, 48);
			this.numericUpDown2.Maximum = new System.Decimal(new int[] {
            400,
            0,
            0,
            0});
			this.numericUpDown2.Minimum = new System.Decimal(new int[] {
            3,
            0,
            0,
            0});
			this.numericUpDown2.Name = "numericUpDown2";
			this.numericUpDown2.Size = new System.Drawing.Size(72, 20);
			this.numericUpDown2.TabIndex = 3;
			this.numericUpDown2.Value = new System.Decimal(new int[] {
            20,
            0,
            0,
            0});
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 72);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(176, 23);
			this.button1.TabIndex = 4;
			this.button1.Text = "Novo područje";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.comboBox1);
			this.groupBox2.Location = new System.Drawing.Point(8, 120);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(192, 56);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Crtanje ćelija";
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Items.AddRange(new object[] {
			"0 - fluid",
			"1 - zid",
			"2 - ulaz",
			"3 - izlaz",
			"4 - tangencijalni rub"});
			this.comboBox1.Location = new System.Drawing.Point(8, 24);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(176, 21);
			this.comboBox1.TabIndex = 0;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.numericUpDown4);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Controls.Add(this.numericUpDown3);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Location = new System.Drawing.Point(8, 184);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(192, 80);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Parametri toka";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 20);
			this.label3.TabIndex = 0;
			this.label3.Text = "Reynoldsov broj";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numericUpDown3
			// 
			this.numericUpDown3.DecimalPlaces = 1;
			this.numericUpDown3.Location = new System.Drawing.Point(112, 24);
			this.numericUpDown3.Maximum = new System.Decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.numericUpDown3.Minimum = new System.Decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numericUpDown3.Name = "numericUpDown3";
			this.numericUpDown3.Size = new System.Drawing.Size(72, 20);
			this.numericUpDown3.TabIndex = 1;
			this.numericUpDown3.Value = new System.Decimal(new int[] {
            400,
            0,
            0,
            0});
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 48);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(96, 20);
			this.label4.TabIndex = 2;
			this.label4.Text = "Vremenski korak";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numericUpDown4
			// 
			this.numericUpDown4.DecimalPlaces = 3;
			this.numericUpDown4.Increment = new System.Decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.numericUpDown4.Location = new System.Drawing.Point(112, 48);
			this.numericUpDown4.Maximum = new System.Decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDown4.Minimum = new System.Decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.numericUpDown4.Name = "numericUpDown4";
			this.numericUpDown4.Size = new System.Drawing.Size(72, 20);
			this.numericUpDown4.TabIndex = 3;
			this.numericUpDown4.Value = new System.Decimal(new int[] {
            1,
            0,
            0,
            131072});
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(8, 272);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(88, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = "Start";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(112, 272);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(88, 23);
			this.button3.TabIndex = 4;
			this.button3.Text = "Stop";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.comboBox2);
			this.groupBox4.Location = new System.Drawing.Point(8, 304);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(192, 56);
			this.groupBox4.TabIndex = 5;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Prikaz";
			// 
			// comboBox2
			// 
			this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox2.Items.AddRange(new object[] {
			"brzina x",
			"brzina y",
			"brzina x i y",
			"tlak",
			"strujnice",
			"markeri"});
			this.comboBox2.Location = new System.Drawing.Point(8, 24);
			this.comboBox2.Name = "comboBox2";
			this.comboBox2.Size = new System.Drawing.Size(176, 21);
			this.comboBox2.TabIndex = 0;
			this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 368);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(192, 40);
			this.label5.TabIndex = 7;
			this.label5.Text = "Korak: 0";
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(8, 416);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(192, 23);
			this.button4.TabIndex = 8;
			this.button4.Text = "Pohrana...";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// timer1
			// 
			this.timer1.Interval = 10;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 464);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.pictureBox1);
			this.Name = "Form1";
			this.Text = "Strujanje nestlačivog fluida";
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		//novo područje: zidovi na vanjskom rubu, fluid unutra, novi solver i prikaz
		private void button1_Click(object sender, System.EventArgs e)
		{
			// Stops a running simulation so that it does not keep stepping on the new grid before
			// Start has given it parameters and the map.
			timer1.Stop();
			int sirina = (int)numericUpDown1.Value;
			int visina = (int)numericUpDown2.Value;

			// A 10 by 6 area gets walls in columns 0 and 9 and rows 0 and 5, which leaves an 8 by
			// 4 fluid interior.
			mapa = new int[sirina, visina];
			for (int i = 0; i < sirina; i++)
			{
				for (int j = 0; j < visina; j++)
					mapa[i, j] = (i == 0 || j == 0 || i == sirina - 1 || j == visina - 1) ? 1 : 0;
			}

			solver = new Solver(sirina, visina);
			visualizer = new Visualizer(pictureBox1, sirina, visina, solver);
			korak = 0;
			label5.Text = "Korak: 0";
			crtaj();
		}

		//iscrtavanje odabranog prikaza, prije prvog koraka mape prepreka s mrežom
		private void crtaj()
		{
			// The comboBox2 index picks the view: 0 is x velocity, 1 is y, 2 is both, 3 is
			// pressure, 4 is streamlines and 5 is markers. Any other index draws nothing but still
			// refreshes.
			if (korak == 0) visualizer.obstacleVisualization(mapa, true);
			else if (comboBox2.SelectedIndex == 0) visualizer.drawVelocities(true, false);
			else if (comboBox2.SelectedIndex == 1) visualizer.drawVelocities(false, true);
			else if (comboBox2.SelectedIndex == 2) visualizer.drawVelocities(true, true);
			else if (comboBox2.SelectedIndex == 3) visualizer.drawPressure();
			else if (comboBox2.SelectedIndex == 4) visualizer.drawStreamlines();
			else if (comboBox2.SelectedIndex == 5) visualizer.drawMarkers();
			pictureBox1.Refresh();
		}

		//crtanje ćelija lijevom tipkom miša
		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// MouseMove is wired to this same handler, so dragging with the left button down
			// paints every cell the pointer crosses.
			if (e.Button != MouseButtons.Left) return;

			// Converts a pixel to a cell by subtracting the offset and dividing by zoom. With
			// offset 8, zoom 14 and e.X 50, (50-8)/14 = 3, so i = 3. Floor turns a point left of
			// the offset into -1, which the next check rejects.
			int i = (int)Math.Floor((e.X - visualizer.offsetX) / visualizer.zoom);
			int j = (int)Math.Floor((e.Y - visualizer.offsetY) / visualizer.zoom);
			if (i < 0 || j < 0 || i >= mapa.GetLength(0) || j >= mapa.GetLength(1)) return;

			//vanjski rub nikad nije fluid, solver bi tamo čitao izvan matrica
			if (comboBox1.SelectedIndex == 0 && (i == 0 || j == 0 || i == mapa.GetLength(0) - 1 || j == mapa.GetLength(1) - 1)) return;

			// The combo index is the cell code itself. The map is redrawn with its grid even after
			// steps have run; the next tick shows the field view again.
			mapa[i, j] = comboBox1.SelectedIndex;
			visualizer.obstacleVisualization(mapa, true);
			pictureBox1.Refresh();
		}

		//start: solver dobiva parametre i mapu, a timer izvodi jedan vremenski korak po otkucaju
		private void button2_Click(object sender, System.EventArgs e)
		{
			// Re and the time step are read only here, so edits made while the timer runs take
			// effect at the next Start.
			solver.Re = (double)numericUpDown3.Value;
			solver.deltaT = (double)numericUpDown4.Value;
			solver.setObstacles(mapa);
			timer1.Start();
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			timer1.Stop();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			//advanceTimeStep zamjenjuje matrice brzina, pa se rubni uvjeti postavljaju prije svakog koraka
			solver.setBoundaries();
			bool konvergira = solver.advanceTimeStep();
			korak++;

			crtaj();
			label5.Text = "Korak: " + korak + (konvergira ? ", konvergira" : ", ne konvergira");

			// With ucestalost 2, steps 2, 4, 6 and so on are saved. A null format means saving is
			// off.
			if (formSnimanje.formatSlike != null && korak % formSnimanje.ucestalost == 0) spremiSliku();
		}

		private void comboBox2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			crtaj();
		}

		private void pictureBox1_Resize(object sender, System.EventArgs e)
		{
			// Resize can fire inside InitializeComponent, before visualizer exists, and a
			// minimised window has zero size.
			if (visualizer == null || pictureBox1.Width < 1 || pictureBox1.Height < 1) return;

			visualizer.canvasSizeChange(pictureBox1);
			crtaj();
		}

		//slike se nakon potvrde numeriraju od 1
		private void button4_Click(object sender, System.EventArgs e)
		{
			formSnimanje.ShowDialog();
			brojSlike = 0;
		}

		private void spremiSliku()
		{
			brojSlike++;
			// Any format other than Jpeg or Gif is written with a bmp extension.
			string ekstenzija = "bmp";
			if (formSnimanje.formatSlike.Equals(ImageFormat.Jpeg)) ekstenzija = "jpg";
			if (formSnimanje.formatSlike.Equals(ImageFormat.Gif)) ekstenzija = "gif";

			//kroz FileStream, jer Mono obrnutu kosu crtu u putanji zamjenjuje samo za System.IO (MONO_IOMAP=all)
			try
			{
				// For example, a name of "/tmp/slike\Tok" at image 3 in Jpeg gives
				// "/tmp/slike\Tok3.jpg".
				using (FileStream datoteka = File.Create(formSnimanje.imeDatoteke + brojSlike + "." + ekstenzija))
					visualizer.slika.Save(datoteka, formSnimanje.formatSlike);
			}
			catch (Exception ex)
			{
				// Stopping the timer keeps the error box from appearing again on every later tick.
				timer1.Stop();
				MessageBox.Show(ex.Message, "Pohrana rezultata");
			}
		}
	}
}
