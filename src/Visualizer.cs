using System;
using System.Drawing;
using System.Windows.Forms;

namespace solberen
{
    /// <summary>
    /// Draws solver fields into its own bitmap shown by a PictureBox. Cell (i, j) covers zoom x
    /// zoom pixels starting at (offsetX + i*zoom, offsetY + j*zoom).
    /// </summary>
    public class Visualizer
    {
        //grafički objekt za crtanje po slici i referenca na solver
        private Graphics gr;
        private Solver solv;

        //slika u koju se iscrtava
        public System.Drawing.Bitmap slika;

        //koafcijenti zuma
        public double zoom;
        public int offsetX;     //pomak prikaza kako bi područje bilo centrirano na slici

        public int offsetY;

        Pen p = new Pen(Color.White);
        SolidBrush b = new SolidBrush(Color.Gray);
        /// <summary>
        /// Until a map is passed to obstacleVisualization, redraws read this 100 by 100 array, so a
        /// larger grid needs a map passed first.
        /// </summary>
        private int[,] obstacleMap = new int[100, 100];

        //položaji markera u jedinicama ćelija, postavljaju se pri prvom crtanju markera
        private double[, ,] markers;

        //referenca matrice boje u kojoj se spremaju spremne boje, da se olakša vizualizacija
        private Color[,] colorMap;

        public int problemWidth, problemHeight;

        //inicijalizacija varijabli na temelju veličine iscrtnog područja
        public Visualizer(PictureBox picBox, int problemWidth, int problemHeight, Solver solv)
        {
            //dozvola za iscrtavanje birane zone
                slika = new System.Drawing.Bitmap(picBox.Width, picBox.Height);
                picBox.Image = slika;
                this.gr = Graphics.FromImage(slika);

                this.solv = solv;

                this.problemWidth = problemWidth;
                this.problemHeight = problemHeight;

        colorMap = new Color[problemWidth, problemHeight];


        //minimalni zoom da se ne iskrivljuje zona
            if ((double)picBox.Width / problemWidth > (double)picBox.Height / problemHeight)
            {
                zoom = (double)picBox.Height / problemHeight;
                offsetX = (int)((picBox.Width - problemWidth * zoom) / 2);
                offsetY = 0;
            }
            else
            {
                zoom = (double)picBox.Width / problemWidth;
                offsetX = 0;
                offsetY = (int)((picBox.Height - problemHeight * zoom) / 2);
            }


        }


        public void canvasSizeChange(PictureBox picBox)
        {
            // The new bitmap starts empty, so nothing shows until a draw method runs again.
            gr.Dispose();
            slika.Dispose();
            slika = new System.Drawing.Bitmap(picBox.Width, picBox.Height);
            picBox.Image = slika;
            this.gr = Graphics.FromImage(slika);

            //minimalni zoom da se ne iskrivljuje zona
            if ((double)picBox.Width / problemWidth > (double)picBox.Height / problemHeight)
            {
                zoom = (double)picBox.Height / problemHeight;
                offsetX = (int)((picBox.Width - problemWidth * zoom) / 2);
                offsetY = 0;
            }
            else
            {
                zoom = (double)picBox.Width / problemWidth;
                offsetX = 0;
                offsetY = (int)((picBox.Height - problemHeight * zoom) / 2);
            }
        }

        //mrežasta podloga, razmak linija ovisi o zoomu, poziva se kod inicijalizacije
        //prikaza prepreka
        public void drawGrid()
        {
            // The loop is inclusive, so problemWidth + 1 lines also close the far edge.
            for (int i = 0; i <= problemWidth; i++)
                gr.DrawLine(p, (float)(offsetX + i * zoom), offsetY, (float)(offsetX + i * zoom), (float)(offsetY + problemHeight * zoom));

            for (int j = 0; j <= problemHeight; j++)
                gr.DrawLine(p, offsetX, (float)(offsetY + j * zoom), (float)(offsetX + problemWidth * zoom), (float)(offsetY + j * zoom));
        }

        //ponovno iscrtavanje zadnje zadane mape prepreka
            public void obstacleVisualization() { obstacleVisualization(obstacleMap, false); }

            //iscrtavanje prepreka i rubnih ćelija, uz inicijalizaciju se crta i fluidno područje i mreža
            public void obstacleVisualization(int[,] obstacleMap, bool initiating)
            {
                // Stores the reference, so later edits to the caller's array show on the next
                // redraw.
                this.obstacleMap = obstacleMap;
                if (initiating == true) gr.Clear(Color.LightGray);

                for (int i = 0; i < problemWidth; i++)
                {
                    for (int j = 0; j < problemHeight; j++)
                    {
                        // Outside initiation, fluid cells are skipped and the field picture under
                        // them stays.
                        if (obstacleMap[i, j] == 0 && initiating == false)
                        {
                            continue;
                        }
                        else if (obstacleMap[i, j] == 0)
                        {
                            if (initiating == true)
                                    b.Color = Color.LightGray;
                        }
                        // A code outside 0 to 4 is painted in the brush's last colour.
                        if (obstacleMap[i, j] == 1) b.Color = Color.Gray;
                        if (obstacleMap[i, j] == 2) b.Color = Color.Orange;
                        if (obstacleMap[i, j] == 3) b.Color = Color.Purple;
                        if (obstacleMap[i, j] == 4) b.Color = Color.Navy;

                        gr.FillRectangle(b, (float)(offsetX + i * zoom), (float)(offsetY + j * zoom), (float)zoom, (float)zoom);

                    }
                }

                if (initiating == true) drawGrid();
            }

        //brisanje iscrtnog područja tako da nema artefakata
            public void clearPicBox(Color color) { gr.Clear(color); }

        //polovica najveće apsolutne vrijednosti brzine za određenu koordinatu
            private double getHalfMaxVelValue(int coor)
            {
                double maxVel = 0.0;

                for (int i = 0; i < problemWidth + 1; i++)
                {
                    for (int j = 0; j < problemHeight + 1; j++)
                        if (maxVel < Math.Abs(solv.vel[i, j, coor])) maxVel = Math.Abs(solv.vel[i, j, coor]);

                }

                return maxVel / 2;
            }

        //aritmetička sredina apsolutne vrijednosti
            private double getMeanPValue()
            {
                double meanP = 0.0;

                for (int i = 0; i < problemWidth; i++)
                {
                    for (int j = 0; j < problemHeight; j++)
                        meanP += Math.Abs(solv.p[i, j]);
                }

                return meanP / (problemHeight * problemWidth);
            }



        //iscrtavanje iz spremljene matrice interno izračunatih boja
        public void drawFromColorMap()
        {
            for (int i = 0; i < problemWidth; i++)
            {
                for (int j = 0; j < problemHeight; j++)
                {
                    b.Color = colorMap[i, j];
                    gr.FillRectangle(b, (float)(offsetX + i * zoom), (float)(offsetY + j * zoom), (float)zoom, (float)zoom);
                }
            }

            obstacleVisualization();
        }

        //vodi računa o vrijednosti brzine
        //nema više jednostavnih provjera jer se pri maksimalnoj vrijednosti boja postavlja na maksimum
        public void drawVelocities(bool xVel, bool yVel)
            {
                double halfMaxXVel = 1.0;
                double halfMaxYVel = 1.0;

                // The 0.001 keeps the divisor above zero on a resting field. Only the drawn
                // components enter velMax. For example, x alone with max |u| 0.6 gives 0.301.
                if (xVel == true) halfMaxXVel = this.getHalfMaxVelValue(0) + 0.001;
                if (yVel == true) halfMaxYVel = this.getHalfMaxVelValue(1) + 0.001;

                //aritmetička sredina svih x i y najvećih vrijednosti
                double velMax = (halfMaxXVel + halfMaxYVel) / 2;
                if (xVel != yVel) velMax = (xVel == true) ? halfMaxXVel : halfMaxYVel;

                int rgbval;
                for (int i = 0; i < problemWidth; i++)
                {
                    for (int j = 0; j < problemHeight; j++)
                    {
                        if (xVel == true)
                        {
                            // Averages the faces vel[i,j] and vel[i,j+1]. A mean equal to velMax
                            // gives 127, and from about twice velMax the value is clamped to 255.
                            // The sign is lost. Red carries x and green carries y.
                            rgbval = (int)Math.Abs(127 * ((solv.vel[i, j, 0] + solv.vel[i, j + 1, 0]) / (2 * velMax)));
                            colorMap[i, j] = Color.FromArgb((rgbval > 255) ? 255 : rgbval, 0, 0);
                        }
                        else colorMap[i, j] = Color.FromArgb(0, 0, 0);

                        if (yVel == true)
                        {
                            rgbval = (int)Math.Abs(127 * ((solv.vel[i, j, 1] + solv.vel[i + 1, j, 1]) / (2 * velMax)));
                            colorMap[i, j] = Color.FromArgb(colorMap[i, j].R, rgbval > 255 ? 255 : rgbval, 0);
                        }
                        else colorMap[i, j] = Color.FromArgb(colorMap[i, j].R, 0, 0);


                    }
                }

                drawFromColorMap();
            }


        //vodi računa o vrijednosti tlaka po analognoj metodi kao i vektori
        public void drawPressure()
            {
                double pMax = this.getMeanPValue() + 0.001;

                int rgbval;
                for (int i = 0; i < problemWidth; i++)
                {
                    for (int j = 0; j < problemHeight; j++)
                    {
                        rgbval = (int)Math.Abs(127 * (solv.p[i, j] / pMax));
                        // Pressure equal to the mean |p| gives blue 127, clamped at 255 from about
                        // twice that.
                        colorMap[i, j] = Color.FromArgb(0, 0, rgbval > 255 ? 255 : rgbval);
                    }
                }

                drawFromColorMap();
            }

        //crtaju se strujnice
        //skalabilne sa zoom koeficijentom zooma
        public void drawStreamlines()
            {
                double streamMax = 1;

                // The 0.001 keeps the divisor above zero on a resting field.
                double halfMaxXVel = this.getHalfMaxVelValue(0) + 0.001;
                double halfMaxYVel = this.getHalfMaxVelValue(1) + 0.001;

                // Clearing to black drops the previous colour map. Obstacles are redrawn at the
                // end.
                clearPicBox(Color.Black);
                for (int i = 0; i < problemWidth; i++)
                {
                    for (int j = 0; j < problemHeight; j++)
                    {
                        p.Color = Color.Red;
                        // Draws a red tail behind each grid corner and a white head ahead of it.
                        // Each is half a cell long when the velocity equals the mean of the two
                        // half-maxima (each plus 0.001), so 2 pixels at zoom 4.
                        gr.DrawLine(p,
                            (float)(offsetX + i * zoom
                                    - 1.0 / 2.0 * solv.vel[i, j, 0] / ((halfMaxXVel + halfMaxYVel) / 2) * zoom / streamMax),
                            (float)(offsetY + j * zoom
                                    - 1.0 / 2.0 * solv.vel[i, j, 1] / ((halfMaxYVel + halfMaxXVel) / 2) * zoom / streamMax),
                            (float)(offsetX + i * zoom),
                            (float)(offsetY + j * zoom)
                            );

                        // Leaves the shared pen white, the colour drawGrid draws with.
                        p.Color = Color.White;
                        gr.DrawLine(p,
                            (float)(offsetX + i * zoom),
                            (float)(offsetY + j * zoom),
                            (float)(offsetX + i * zoom
                                    + 1.0 / 2.0 * solv.vel[i, j, 0] / ((halfMaxYVel + halfMaxXVel) / 2) * zoom / streamMax),
                            (float)(offsetY + j * zoom
                                    + 1.0 / 2.0 * solv.vel[i, j, 1] / ((halfMaxYVel + halfMaxXVel) / 2) * zoom / streamMax));
                    }
                }

                this.obstacleVisualization();
            }


        //markeri koje nosi tok, na početku po jedan u sredini svake ćelije
        public void drawMarkers()
            {
                double[] markerVel = new double[2];

                if (markers == null)
                {
                    markers = new double[problemWidth, problemHeight, 2];
                    for (int i = 0; i < problemWidth; i++)
                    {
                        for (int j = 0; j < problemHeight; j++)
                        {
                            markers[i, j, 0] = i + 0.5;
                            markers[i, j, 1] = j + 0.5;
                        }
                    }
                }

                clearPicBox(Color.Black);
                b.Color = Color.White;
                for (int i = 0; i < problemWidth; i++)
                {
                    for (int j = 0; j < problemHeight; j++)
                    {
                        //pomak markera brzinom na njegovom mjestu kroz jedan vremenski korak
                        getMarkerVel(markers, i, j, markerVel);
                        markers[i, j, 0] += markerVel[0] * solv.deltaT / solv.deltaX;
                        markers[i, j, 1] += markerVel[1] * solv.deltaT / solv.deltaY;

                        gr.FillRectangle(b, (float)(offsetX + markers[i, j, 0] * zoom) - 1, (float)(offsetY + markers[i, j, 1] * zoom) - 1, 3, 3);
                    }
                }

                this.obstacleVisualization();
            }


        /// <summary>
        /// Bilinear interpolation at a fractional marker position. Marker (2.25, 3.5) gives cell
        /// (2, 3), weights 0.75/0.25 across x and 0.5/0.5 across y. xVel holds row yCoor and yVel
        /// holds row yCoor + 1.
        /// </summary>
        private void getMarkerVel(double[, ,] marker, int i, int j, double[] vel)
        {
            double[] xVel = new double[2];
            double[] yVel = new double[2];

            double xOffset, inv_xOffset, yOffset, inv_yOffset;
            int xCoor = (int)marker[i, j, 0];
            int yCoor = (int)marker[i, j, 1];

            xOffset = marker[i, j, 0] - xCoor;
            inv_xOffset = 1.0 - xOffset;

            yOffset = marker[i, j, 1] - yCoor;
            inv_yOffset = 1.0 - yOffset;

            // Any index outside vel lands in the catch and yields velocity 0.
            try
            {
                xVel[0] = inv_xOffset * solv.vel[xCoor, yCoor, 0] + xOffset * solv.vel[xCoor + 1, yCoor, 0];
                xVel[1] = inv_xOffset * solv.vel[xCoor, yCoor, 1] + xOffset * solv.vel[xCoor + 1, yCoor, 1];

                yVel[0] = inv_xOffset * solv.vel[xCoor, yCoor + 1, 0] + xOffset * solv.vel[xCoor + 1, yCoor + 1, 0];
                yVel[1] = inv_xOffset * solv.vel[xCoor, yCoor + 1, 1] + xOffset * solv.vel[xCoor + 1, yCoor + 1, 1];
            }
            catch
            {
                vel[0] = 0;
                vel[1] = 0;
                return;
            }

            vel[0] = inv_yOffset * xVel[0] + yOffset * yVel[0];
            vel[1] = inv_yOffset * xVel[1] + yOffset * yVel[1];
        }
    }
}
