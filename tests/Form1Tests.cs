/*
 * Tests a live Form1 by driving its controls and reading its private state. Each test shows a
 * fresh form and disposes it afterwards. Helpers find controls by their designer names, read
 * private fields such as mapa, solver, visualizer and korak through reflection, and call the
 * private mouse handler with the pixel at a cell's centre. Simulation tests press Start, then pump
 * the message loop until korak reaches a target so that the timer ticks can run on the test
 * thread, and then press Stop.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace solberen.Tests
{
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so no form state carries over between
        /// tests.
        /// </summary>
        Form1 forma = new Form1();

        /// <summary>
        /// Showing the form creates its window handles, which the timer ticks and the anchored
        /// layout need.
        /// </summary>
        public Form1Tests() { forma.Show(); }

        public void Dispose() { forma.Dispose(); }

        /// <summary>
        /// Find with true also searches inside the group boxes. Indexing [0] throws if no control
        /// has that name.
        /// </summary>
        T Kontrola<T>(string ime) where T : Control { return (T)forma.Controls.Find(ime, true)[0]; }

        object Polje(string ime) { return typeof(Form1).GetField(ime, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(forma); }

        Visualizer Prikaz { get { return (Visualizer)Polje("visualizer"); } }

        /// <summary>
        /// Samples the pixel at the centre of cell (i, j), at offset + (i + 0.5) * zoom, which
        /// stays inside the cell and clear of the grid lines.
        /// </summary>
        Color Celija(int i, int j)
        {
            return Prikaz.slika.GetPixel((int)(Prikaz.offsetX + (i + 0.5) * Prikaz.zoom), (int)(Prikaz.offsetY + (j + 0.5) * Prikaz.zoom));
        }

        /// <summary>
        /// Sets the paint code first because the handler reads comboBox1. The sender is null
        /// because the handler does not use it.
        /// </summary>
        void Klik(int i, int j, int kod)
        {
            Kontrola<ComboBox>("comboBox1").SelectedIndex = kod;
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, (int)(Prikaz.offsetX + (i + 0.5) * Prikaz.zoom), (int)(Prikaz.offsetY + (j + 0.5) * Prikaz.zoom), 0);
            typeof(Form1).GetMethod("pictureBox1_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(forma, new object[] { null, e });
        }

        void NovoPodrucje(int sirina, int visina)
        {
            Kontrola<NumericUpDown>("numericUpDown1").Value = sirina;
            Kontrola<NumericUpDown>("numericUpDown2").Value = visina;
            Kontrola<Button>("button1").PerformClick();
        }

        //kanal s ulazom lijevo i izlazom desno, nacrtan mišem
        void NacrtajKanal(int sirina, int visina)
        {
            NovoPodrucje(sirina, visina);
            // Rows 1 to visina-2 get inlets on the left and outlets on the right, so the four
            // corners stay walls.
            for (int j = 1; j < visina - 1; j++) { Klik(0, j, 2); Klik(sirina - 1, j, 3); }
        }

        void Cekaj(Func<bool> uvjet, int ms)
        {
            Stopwatch sat = Stopwatch.StartNew();
            // Returns on either the condition or the timeout without failing, so a test that times
            // out fails only at its own asserts.
            while (!uvjet() && sat.ElapsedMilliseconds < ms) { Application.DoEvents(); System.Threading.Thread.Sleep(1); }
        }

        void Izvedi(int koraka)
        {
            Kontrola<Button>("button2").PerformClick();
            Cekaj(() => (int)Polje("korak") >= koraka, 20000);
            Kontrola<Button>("button3").PerformClick();
        }

        [Fact]
        public void NovoPodrucje_ZidoviNaRubuFluidUnutraIMreza()
        {
            NovoPodrucje(10, 6);

            Solver solver = (Solver)Polje("solver");
            Assert.Equal(10, solver.WIDTH);
            Assert.Equal(6, solver.HEIGHT);
            Assert.Equal(Color.Gray.ToArgb(), Celija(0, 0).ToArgb());
            Assert.Equal(Color.Gray.ToArgb(), Celija(9, 3).ToArgb());
            Assert.Equal(Color.LightGray.ToArgb(), Celija(5, 3).ToArgb());
            // The x coordinate offset + 5 * zoom falls on the boundary between columns 4 and 5,
            // where a white grid line is expected.
            Assert.Equal(Color.White.ToArgb(), Prikaz.slika.GetPixel((int)(Prikaz.offsetX + 5 * Prikaz.zoom), (int)(Prikaz.offsetY + 3.5 * Prikaz.zoom)).ToArgb());
        }

        [Fact]
        public void Crtanje_PostavljaKodCelije_AFluidNaRubuOdbija()
        {
            NovoPodrucje(10, 6);
            int[,] mapa = (int[,])Polje("mapa");

            Klik(0, 2, 2);
            Klik(4, 2, 1);
            Klik(0, 3, 0);
            // Painting fluid on the border cell (0,3) is refused, so that cell stays a wall (1).
            // Column -1 is outside the map and is ignored.
            Klik(-1, 3, 4);

            Assert.Equal(2, mapa[0, 2]);
            Assert.Equal(Color.Orange.ToArgb(), Celija(0, 2).ToArgb());
            Assert.Equal(1, mapa[4, 2]);
            Assert.Equal(Color.Gray.ToArgb(), Celija(4, 2).ToArgb());
            Assert.Equal(1, mapa[0, 3]);
        }

        [Fact]
        public void StartIStop_IzvodeKorakeSPostavkamaToka()
        {
            NacrtajKanal(10, 6);
            Kontrola<NumericUpDown>("numericUpDown3").Value = 2;
            Kontrola<NumericUpDown>("numericUpDown4").Value = 0.05m;

            // After Stop, the test waits 300 ms to confirm that korak no longer grows.
            Izvedi(3);
            int korak = (int)Polje("korak");
            Cekaj(() => (int)Polje("korak") > korak, 300);

            Solver solver = (Solver)Polje("solver");
            Assert.Equal(2, solver.Re);
            Assert.Equal(0.05, solver.deltaT);
            Assert.Equal(korak, (int)Polje("korak"));
            Assert.StartsWith("Korak: " + korak + ", ", Kontrola<Label>("label5").Text);
            Assert.EndsWith("konvergira", Kontrola<Label>("label5").Text);
            // With Re 2 and a time step of 0.05, the x velocity in the middle of the channel must
            // exceed 0.1 after about 3 steps.
            Assert.True(solver.vel[5, 3, 0] > 0.1);
        }

        [Fact]
        public void Prikazi_SvakiCrtaSvojePolje()
        {
            NacrtajKanal(10, 6);
            Izvedi(2);
            ComboBox prikaz = Kontrola<ComboBox>("comboBox2");

            prikaz.SelectedIndex = 0;
            Color x = Celija(5, 3);
            prikaz.SelectedIndex = 1;
            Color y = Celija(5, 3);
            prikaz.SelectedIndex = 3;
            Color tlak = Celija(2, 3);
            prikaz.SelectedIndex = 4;
            Color strujnice = Celija(5, 3);
            prikaz.SelectedIndex = 5;
            Color markeri = Celija(5, 3);

            // Each expectation is a colour signature: x velocity is red only, y velocity has no
            // red or blue, pressure is blue only, streamline cells are black and markers are
            // white.
            Assert.True(x.R > 100 && x.G == 0 && x.B == 0);
            Assert.True(y.R == 0 && y.B == 0);
            Assert.True(tlak.R == 0 && tlak.G == 0 && tlak.B > 0);
            Assert.Equal(Color.Black.ToArgb(), strujnice.ToArgb());
            Assert.Equal(Color.White.ToArgb(), markeri.ToArgb());
        }

        [Fact]
        public void PromjenaVelicine_SlikaSePrilagodiIPonovnoCrta()
        {
            NovoPodrucje(10, 6);
            double zoom = Prikaz.zoom;

            // The anchored picture box grows with the form, and its Resize handler rebuilds the
            // image at a larger zoom.
            forma.ClientSize = new Size(forma.ClientSize.Width + 200, forma.ClientSize.Height + 100);

            PictureBox slika = Kontrola<PictureBox>("pictureBox1");
            Assert.Equal(slika.Size, Prikaz.slika.Size);
            Assert.Same(Prikaz.slika, slika.Image);
            Assert.True(Prikaz.zoom > zoom);
            Assert.Equal(Color.Gray.ToArgb(), Celija(9, 5).ToArgb());
        }

        [Fact]
        public void Pohrana_SpremaNumeriraneSlikeUOdabranomFormatu()
        {
            string direktorij = Path.Combine(Path.GetTempPath(), "solberen-" + Guid.NewGuid());
            Directory.CreateDirectory(direktorij);
            NacrtajKanal(10, 6);

            //dijalog se ispunjava i potvrđuje dok je otvoren
            Timer dijalog = new Timer { Interval = 50 };
            dijalog.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (!(f is FormSnimanje)) continue;
                    dijalog.Stop();
                    f.Controls.Find("textBox1", true)[0].Text = direktorij;
                    ((ComboBox)f.Controls.Find("comboBox1", true)[0]).SelectedIndex = 2;
                    ((NumericUpDown)f.Controls.Find("numericUpDown1", true)[0]).Value = 2;
                    ((Button)f.Controls.Find("button2", true)[0]).PerformClick();
                    return;
                }
            };
            dijalog.Start();
            Kontrola<Button>("button4").PerformClick();
            // With frequency 2, steps 2, 4 and 6 save Pic1 to Pic3. The name field keeps its
            // default, which produces the Pic prefix.
            Izvedi(6);

            string[] slike = Directory.GetFiles(direktorij);
            Array.Sort(slike);
            Assert.Equal(new[] { "Pic1.gif", "Pic2.gif", "Pic3.gif" }, Array.ConvertAll(slike, Path.GetFileName));
            using (Image gif = Image.FromFile(slike[2]))
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Gif, gif.RawFormat);
            Directory.Delete(direktorij, true);
        }

        [Fact]
        public void FormSnimanje_OKSpajaImeIZadrzavaFormatIUcestalost()
        {
            // OK with no format chosen leaves formatSlike null, and Form1 reads that as saving
            // switched off.
            FormSnimanje bezFormata = new FormSnimanje();
            bezFormata.Show();
            ((Button)bezFormata.Controls.Find("button2", true)[0]).PerformClick();
            Assert.Null(bezFormata.formatSlike);

            FormSnimanje dijalog = new FormSnimanje();
            dijalog.Show();
            dijalog.Controls.Find("textBox1", true)[0].Text = "/tmp/slike";
            dijalog.Controls.Find("textBox2", true)[0].Text = "Tok";
            ((ComboBox)dijalog.Controls.Find("comboBox1", true)[0]).SelectedIndex = 1;
            ((NumericUpDown)dijalog.Controls.Find("numericUpDown1", true)[0]).Value = 3;
            ((Button)dijalog.Controls.Find("button2", true)[0]).PerformClick();

            // The folder and the name are joined with a backslash whatever the platform.
            Assert.Equal("/tmp/slike\\Tok", dijalog.imeDatoteke);
            Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, dijalog.formatSlike);
            Assert.Equal(3, dijalog.ucestalost);
        }
    }
}
