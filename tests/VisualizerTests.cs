/*
 * Tests the Visualizer against small solvers whose fields are either set by hand or stepped. The
 * checks cover how the velocity colour is scaled, how markers move with the flow, and whether the
 * zoomed grid fits inside the picture box as its size changes.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace solberen.Tests
{
    public class VisualizerTests
    {
        [Fact]
        public void BrzinaX_SkaliraSeSamoNacrtanomKomponentom()
        {
            Solver solver = new Solver(4, 3);
            Visualizer visualizer = new Visualizer(new PictureBox { Width = 40, Height = 30 }, 4, 3, solver);
            visualizer.obstacleVisualization(new int[4, 3], true);
            solver.vel[1, 1, 0] = 0.6;
            solver.vel[1, 2, 0] = 0.6;

            // Only the x component is drawn, so the colour scaling must consider that component
            // alone.
            visualizer.drawVelocities(true, false);

            //127 * 0.6 / 0.301, a ne 127 * 0.6 / 0.6505
            Assert.Equal(Color.FromArgb(253, 0, 0).ToArgb(), visualizer.slika.GetPixel(15, 15).ToArgb());
        }

        [Fact]
        public void Markeri_PutujuNizvodnoBrzinomToka()
        {
            Solver solver = new Solver(20, 10);
            solver.deltaT = 0.1;
            solver.Re = 2;
            int[,] mapa = SolverTests.Kanal(20, 10, false);
            solver.setObstacles(mapa);
            Visualizer visualizer = new Visualizer(new PictureBox { Width = 400, Height = 200 }, 20, 10, solver);
            visualizer.obstacleVisualization(mapa, true);
            for (int k = 0; k < 5; k++)
            {
                solver.setBoundaries();
                solver.advanceTimeStep();
            }
            // markers is private, so it is read through reflection. Index [i, j, 0] holds the x
            // position of the marker that started in cell (i, j), and [i, j, 1] holds its y
            // position.
            FieldInfo markeri = typeof(Visualizer).GetField("markers", BindingFlags.NonPublic | BindingFlags.Instance);

            visualizer.drawMarkers();
            double[,,] marker = (double[,,])markeri.GetValue(visualizer);
            double x = marker[10, 5, 0], y = marker[10, 5, 1];
            // The second draw moves every marker once. The marker in cell (10,5) must travel about
            // u * deltaT in x, within 20%, and almost nothing in y.
            visualizer.drawMarkers();

            double u = solver.vel[10, 5, 0] * solver.deltaT;
            Assert.True(u > 0.02);
            Assert.InRange(marker[10, 5, 0] - x, 0.8 * u, 1.2 * u);
            Assert.InRange(marker[10, 5, 1] - y, -0.1 * u, 0.1 * u);
            // The moved marker must be drawn as a white pixel at its new position.
            Color tocka = visualizer.slika.GetPixel((int)(visualizer.offsetX + marker[10, 5, 0] * visualizer.zoom), (int)(visualizer.offsetY + marker[10, 5, 1] * visualizer.zoom));
            Assert.Equal(Color.White.ToArgb(), tocka.ToArgb());
        }

        [Fact]
        public void Zoom_ZonaStajeUSliku()
        {
            // The odd sizes 105 by 109 and 215 by 219 check that the 10 by 10 grid, from offsetX
            // to offsetX + 10 * zoom, stays inside the picture width both at creation and after
            // canvasSizeChange.
            PictureBox picBox = new PictureBox { Width = 105, Height = 109 };
            Visualizer visualizer = new Visualizer(picBox, 10, 10, new Solver(10, 10));
            Assert.True(visualizer.offsetX >= 0 && visualizer.offsetX + 10 * visualizer.zoom <= 105);

            picBox.Size = new Size(215, 219);
            visualizer.canvasSizeChange(picBox);
            Assert.True(visualizer.offsetX >= 0 && visualizer.offsetX + 10 * visualizer.zoom <= 215);
        }
    }
}
