using System;

namespace solberen
{
    public class Solver
    {
        //veličina područja u kojem se izračun obavlja
            public int WIDTH;
            public int HEIGHT;

        //brzina, definirana na područjima između diskretnih točaka
            public double[, ,] vel;
            private double[, ,] oldVel;

        //tlak koji se računa u diskretnim točkama
            public double[,] p;
            private double[,] pCorrection;
            private double[,] oldPCorrection;

        //mapa prepreka u modelu
            public int[,] obstacleMap;

        //maksimalna korekcija tlaka i uvjet konvergencije
            private double maxPCorrection;
            public double convergenceCondition = 0.00001;
            /// <summary>
            /// Bounds both the outer loop and each pressure solve, so one step can run up to 100 x
            /// 100 sweeps.
            /// </summary>
            public int maxIteracija = 100;
            public double velUndRelax = 0.8;
            public double pUndRel = 0.5;

        //vremenski korak u simulaciji te prostorni koraci
            public double deltaT;
            public double deltaX;
            public double deltaY;

        //Reynoldsov broj
            public double Re;

        //inicijalizacija potrebnih varijabli i nul uvjeta
            public Solver(int WIDTH, int HEIGHT)
            {
                this.WIDTH = WIDTH;
                this.HEIGHT = HEIGHT;

                vel = new double[WIDTH+1,HEIGHT+1,2];
                oldVel = new double[WIDTH+1,HEIGHT+1,2];
                p = new double[WIDTH,HEIGHT];
                pCorrection = new double[WIDTH, HEIGHT];
                oldPCorrection = new double[WIDTH, HEIGHT];
                obstacleMap = new int[WIDTH, HEIGHT];

                deltaT = 0.01;
                deltaX = 1.0;
                deltaY = 1.0;

                Re = 400;

                setZeroInitialVelocities();
                setZeroInitialPressure();
                setNoInitialObstacles();
            }

            private void setZeroInitialVelocities()
            {
                for (int i = 0; i < vel.GetLength(0); i++)
                {
                    for (int j = 0; j < vel.GetLength(1); j++)
                    {
                        vel[i, j, 0] = 0;
                        vel[i, j, 1] = 0;
                        oldVel[i, j, 0] = 0;
                        oldVel[i, j, 1] = 0;
                    }
                }
            }
            private void setZeroInitialPressure()
            {
                for (int i = 0; i < p.GetLength(0); i++)
                {
                    for (int j = 0; j < p.GetLength(1); j++)
                    {
                        p[i, j] = 0;    
                        pCorrection[i, j] = 0;  
                    }
                }
            }
            private void setNoInitialObstacles()
            {
                for (int i = 0; i < obstacleMap.GetLength(0); i++)
                {
                    for (int j = 0; j < obstacleMap.GetLength(1); j++)
                        obstacleMap[i, j] = 0;
                }
            }
            /// <summary>
            /// Copies values, so later edits to the caller's array do not reach the solver. The
            /// argument must be at least WIDTH x HEIGHT.
            /// </summary>
            public void setObstacles(int[,] obstacleMap)
            {
                for (int i = 0; i < this.obstacleMap.GetLength(0); i++)
                {
                    for (int j = 0; j < this.obstacleMap.GetLength(1); j++)
                        this.obstacleMap[i, j] = obstacleMap[i, j];
                }
            }

        //glavna funkcija klase – rješava jedan vremenski korak
            public bool advanceTimeStep()
            {
                // Only references are swapped. Cells that calculateNewVelocities does not
                // recompute keep whatever the other buffer last held.
                switchVelocities(); //u p korekciji se koriste vrijednosti u_i - 1*,_j - 1* klasičnog segregiranog algoritma
                //pa je korisno prvo izvršiti prebacivanje u tom smjeru

                for (int iterMain = 0; iterMain < this.maxIteracija; iterMain++)
                {
                    //sada se računaju brzine u * klasičnog segregiranog algoritma
                    calculateNewVelocities();

                    //rješava se Poissonova jednadžba korekcije tlaka, pp = p - p*
                    calculatePCorrection();

                    //sada se p* + pp daje p* ------- > p
                    applyPCorrection();

                    // maxPCorrection is the largest |pCorrection| of the last pressure sweep.
                    // Velocity corrections are applied only once it drops below
                    // convergenceCondition.
                    if (maxPCorrection < this.convergenceCondition)
                    {
                        //sada se preračunaju stare brzine
                        applyVelocityCorrections();
                        return true;
                    }
                }

                //ne konvergira zadovoljavajuće brzo
                return false;
            }

        //zamjena matrice trenutnih brzina i matrice starih brzina
        private void switchVelocities()
            {
                double[, ,] temp = vel;
                vel = oldVel;
                oldVel = temp;
            }

        //postavljanje ulaznih brzina na rubnim ćelijama
        public void setBoundaries()
            {
                //ćelije s oznakom 2, 3 ili 4 koje nisu na rubu područja postaju fluid
                for (int i = 0; i < WIDTH; i++)
                {
                    for (int j = 0; j < HEIGHT; j++)
                    {
                        // On the outer ring, codes 2, 3 and 4 fix one component at 0.5. Code 2
                        // points into the area, 3 points out of it, and 4 runs along the edge. The
                        // i tests come first, so corners take the i rule. Anywhere else the code
                        // is rewritten to 0, so the cell stays fluid afterwards.
                        if (obstacleMap[i, j] == 2)
                        {
                            if (i == 0) { vel[i, j, 0] = 0.5; continue; }
                            if (i == WIDTH - 1) { vel[i, j, 0] = -0.5; continue; }
                            if (j == 0) { vel[i, j, 1] = 0.5; continue; }
                            if (j == HEIGHT - 1) { vel[i, j, 1] = -0.5; continue; }

                            obstacleMap[i, j] = 0;
                        }

                        if (obstacleMap[i, j] == 3)
                        {
                            if (i == 0) { vel[i, j, 0] = -0.5; continue; }
                            if (i == WIDTH - 1) { vel[i, j, 0] = 0.5; continue; }
                            if (j == 0) { vel[i, j, 1] = -0.5; continue; }
                            if (j == HEIGHT - 1) { vel[i, j, 1] = 0.5; continue; }

                            obstacleMap[i, j] = 0;
                        }

                        if (obstacleMap[i, j] == 4)
                        {
                            if (i == 0) { vel[i, j, 1] = -0.5; continue; }
                            if (i == WIDTH - 1) { vel[i, j, 1] = 0.5; continue; }
                            if (j == 0) { vel[i, j, 0] = -0.5; continue; }
                            if (j == HEIGHT - 1) { vel[i, j, 0] = 0.5; continue; }

                            obstacleMap[i, j] = 0;
                        }
                    }
                }
            }

        //izračun brzina u fluidnom području
        //iterira funkciju za pojedinačne točke
            private void calculateNewVelocities()
            {
                for (int i = 0; i < vel.GetLength(0) - 1; i++)
                {
                    for (int j = 0; j < vel.GetLength(1) - 1; j++)
                    {
                        // Only cells marked 0 are updated. They read neighbours at i±1 and j±1, so
                        // every cell of the outer ring must be non-zero or the reads leave the
                        // arrays. Row WIDTH and column HEIGHT of vel are never written here.
                        if (obstacleMap[i, j] == 0) calculateOneElementNewVelocity(i, j);
                    }
                }
            }

            /// <summary>
            /// Reads only oldVel and p, so the result does not depend on cell order. Here i+1 is
            /// named up and j+1 right. The x component uses the i neighbours with deltaX, and the y
            /// component uses the j neighbours with deltaY.
            /// </summary>
            private void calculateOneElementNewVelocity(int i, int j)
            {
                //lokalne varijable
                    //tlakovi u okolnim točkama
                        double P_right = p[i, j + 1];
                        double P_left = p[i, j - 1];
                        double P_up = p[i + 1,j];
                        double P_down = p[i-1, j];

                    //vrijednosti brzina u u formulacijama iz metode, mogu odstupati zbog prigodnog zapisa
                        double un = oldVel[i, j, 0];
                        double un_left = oldVel[i - 1, j, 0];
                        double un_up = oldVel[i + 1, j, 0];
                        double un_right = oldVel[i, j + 1, 0];
                        double un_down = oldVel[i, j - 1, 0];

                        double vn = oldVel[i, j, 1];
                        double vn_down = oldVel[i, j - 1, 1];
                        double vn_right = oldVel[i, j + 1, 1];
                        double vn_up = oldVel[i + 1, j, 1];
                        double vn_left = oldVel[i - 1, j, 1];

                //korekcije na tlakove ukoliko je tlak na prepreci
                    if (obstacleMap[i + 1, j] == 1)
                    {
                        P_up = p[i, j];
                        un = 0;
                        un_up = 0;
                        vn_up = 0;
                    }

                    if (obstacleMap[i - 1, j] == 1)
                    {
                        P_down = p[i, j];
                        un_left = 0;
                        vn_left = 0;
                    }
        
                    if (obstacleMap[i, j + 1] == 1)
                    {
                        P_right = p[i, j];
                        vn = 0;
                        vn_right = 0;
                        un_right = 0;
                    }

                    if (obstacleMap[i, j - 1] == 1)
                    {
                        P_left = p[i, j];
                        vn_down = 0;
                        un_down = 0;
                    }

                    if (obstacleMap[i - 1, j + 1] == 1)
                    {
                        vn_left = 0;
                    }

                    if (obstacleMap[i + 1, j - 1] == 1)
                    {
                        un_down = 0;
                    }

                    if (obstacleMap[i + 1, j + 1] == 1)
                    {
                        un_right = 0;
                        vn_up = 0;
                    }
        

                //provjera nalazi li se točka pri dnu ili vrhu zone
                    if (i + 2 < obstacleMap.GetLength(0))
                    {
                        if (obstacleMap[i + 2, j] == 1) un_up = 0;
                    }
                    else if (obstacleMap[i + 1, j] == 1) un_up = 0;
                    else un_up = un;

                //provjera nalazi li se točka na rubovima zone
                    if (j + 2 < obstacleMap.GetLength(1))
                    {
                        if (obstacleMap[i, j + 2] == 1) vn_right = 0;
                    }
                    else if (obstacleMap[i, j + 1] == 1) vn_right = 0;
                    else vn_right = vn;

                //izračun brzina u određenoj točki
                    //po njuhovim x komponentama
                        vel[i, j, 0] = oldVel[i, j, 0] - velUndRelax * deltaT * (un * (un - un_left) / deltaX + vn * (un_right - un) / deltaY + (P_up - p[i, j]) / deltaX - (1.0 / Re) * ((un_up - 2 * un + un_left) / (deltaX * deltaX) + (un_right - 2 * un + un_down) / (deltaY * deltaY)));
                    //po njuhovim y komponentama
                        vel[i, j, 1] = oldVel[i, j, 1] - velUndRelax * deltaT * (un * (vn_up - vn) / deltaX + vn * (vn - vn_down) / deltaY + (P_right - p[i, j]) / deltaY - (1.0 / Re) * ((vn_up - 2 * vn + vn_left) / (deltaX * deltaX) + (vn_right - 2 * vn + vn_down) / (deltaY * deltaY)));
                    //stranica prema prepreci ne propušta fluid
                        if (obstacleMap[i + 1, j] == 1) vel[i, j, 0] = 0;
                        if (obstacleMap[i, j + 1] == 1) vel[i, j, 1] = 0;
            }

        //Poissonova jednadžba, rješava se po pCorrection koja predstavlja dogovornu razliku p* i p
            private bool calculatePCorrection()
            {
                double maxCorrectionDif = 0;

                //postavljanje matrica korekcija na nulu
                    for (int i = 0; i < WIDTH; i++)
                    {
                        for (int j = 0; j < HEIGHT; j++)
                        {
                            pCorrection[i, j] = 0;
                            oldPCorrection[i, j] = 0;
                        }
                    }

                //iterativni proces, ponavlja se sve dok nova vrijednost korekcije tlaka uvjetuje konvergenciju ili iteracije nadmašu zadane
                    for (int iterMain = 0; iterMain < maxIteracija; iterMain++)
                    {
                        maxCorrectionDif = 0;
                        // Both maxima describe only the latest sweep. If no cell is fluid, both
                        // stay 0 and the first sweep counts as converged.
                        maxPCorrection = 0;

                        //za svaku točku zone se računa korekciju tlaka
                        for (int i = 1; i < p.GetLength(0) - 1; i++)
                        {
                            for (int j = 1; j < p.GetLength(1) - 1; j++)
                            {
                                //preskačemo prepreku tj. točke na preprekama
                                    if (obstacleMap[i, j] != 0) continue;

                                //izračun korekcionog tlaka
                                calculateOneElementNewPressure(i, j);

                                //tekuća razlika korekcsije tlaka
                                    if(Math.Abs(pCorrection[i,j] - oldPCorrection[i,j]) > maxCorrectionDif)
                                        maxCorrectionDif = Math.Abs(pCorrection[i, j] - oldPCorrection[i, j]);

                                //najveća vrijednost korekcije tlaka za tu iteraciju
                                    if (Math.Abs(pCorrection[i, j]) > maxPCorrection)
                                        maxPCorrection = Math.Abs(pCorrection[i, j]);
                            }
                        }

                        //uvjet konvergencije kojim se procesna razlika između novih i starih korekcija tlaka svodi na minimum
                        if (maxCorrectionDif < convergenceCondition)
                            return true;

                        //priprema novih vrijednosti korekcije tlaka za sljedeću iteraciju
                            for (int i = 0; i < p.GetLength(0); i++)
                            {
                                for (int j = 0; j < p.GetLength(1); j++)
                                    oldPCorrection[i, j] = pCorrection[i, j];
                            }
                    }

                //indikator divergencije
                return false;
            }

        //jedna relaksacija jednadžbe korekcije tlaka u fluidnoj točki
        //stranica prema prepreci ne propušta fluid, a prepreka ne ulazi u sumu susjeda
            private void calculateOneElementNewPressure(int i, int j)
            {
                double c = velUndRelax * deltaT;

                //divergencija brzina u * na stranicama ćelije
                    double u_up = obstacleMap[i + 1, j] == 1 ? 0 : vel[i, j, 0];
                    double u_down = obstacleMap[i - 1, j] == 1 ? 0 : vel[i - 1, j, 0];
                    double v_right = obstacleMap[i, j + 1] == 1 ? 0 : vel[i, j, 1];
                    double v_left = obstacleMap[i, j - 1] == 1 ? 0 : vel[i, j - 1, 1];
                    double div = (u_up - u_down) / deltaX + (v_right - v_left) / deltaY;

                //suma korekcija susjednih točaka i njihovih koeficijenata
                    double sum = 0;
                    double a = 0;
                    if (obstacleMap[i + 1, j] != 1) { sum += pCorrection[i + 1, j] / (deltaX * deltaX); a += 1 / (deltaX * deltaX); }
                    if (obstacleMap[i - 1, j] != 1) { sum += pCorrection[i - 1, j] / (deltaX * deltaX); a += 1 / (deltaX * deltaX); }
                    if (obstacleMap[i, j + 1] != 1) { sum += pCorrection[i, j + 1] / (deltaY * deltaY); a += 1 / (deltaY * deltaY); }
                    if (obstacleMap[i, j - 1] != 1) { sum += pCorrection[i, j - 1] / (deltaY * deltaY); a += 1 / (deltaY * deltaY); }

                //ćelija zatvorena preprekama nema korekciju
                pCorrection[i, j] = a > 0 ? (sum - div / c) / a : 0;
            }

        //p* + pp daje p*
            private void applyPCorrection()
            {
                for (int i = 0; i < WIDTH; i++)
                {
                    for (int j = 0; j < HEIGHT; j++)
                        if (obstacleMap[i, j] == 0) p[i, j] += pUndRel * pCorrection[i, j];
                }
            }

        //korekcija brzina u * na stranicama prema i + 1 i j + 1, stranica prema prepreci ostaje nula iz calculateOneElementNewVelocity
            private void applyVelocityCorrections()
            {
                double c = velUndRelax * deltaT;

                for (int i = 1; i < WIDTH - 1; i++)
                {
                    for (int j = 1; j < HEIGHT - 1; j++)
                    {
                        if (obstacleMap[i, j] != 0) continue;

                        if (obstacleMap[i + 1, j] != 1) vel[i, j, 0] -= c * (pCorrection[i + 1, j] - pCorrection[i, j]) / deltaX;
                        if (obstacleMap[i, j + 1] != 1) vel[i, j, 1] -= c * (pCorrection[i, j + 1] - pCorrection[i, j]) / deltaY;
                    }
                }
            }
    }
}
