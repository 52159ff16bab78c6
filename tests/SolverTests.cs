/*
 * Tests the Solver directly, without the form, on channel maps built by hand. Each step calls
 * setBoundaries and then advanceTimeStep, the same order the form's timer uses. The checks cover
 * mass conservation, a closed box staying at rest, the convergence flag under a single iteration,
 * and the velocities that each boundary code sets.
 */
using System;
using Xunit;

namespace solberen.Tests
{
    public class SolverTests
    {
        //kanal: zidovi na rubu, ulaz (2) lijevo, izlaz (3) desno, po želji zid preko srednjih redaka
        public static int[,] Kanal(int sirina, int visina, bool zidUSredini)
        {
            int[,] mapa = new int[sirina, visina];
            for (int i = 0; i < sirina; i++)
                for (int j = 0; j < visina; j++)
                    mapa[i, j] = (i == 0 || j == 0 || i == sirina - 1 || j == visina - 1) ? 1 : 0;
            for (int j = 1; j < visina - 1; j++) { mapa[0, j] = 2; mapa[sirina - 1, j] = 3; }
            if (zidUSredini)
                for (int j = visina / 2 - 3; j < visina / 2 + 3; j++) mapa[sirina / 2, j] = 1;
            return mapa;
        }

        public static Solver Pokreni(int[,] mapa, int koraka)
        {
            // Re and deltaT keep the Solver's own defaults here.
            Solver solver = new Solver(mapa.GetLength(0), mapa.GetLength(1));
            solver.setObstacles(mapa);
            for (int k = 0; k < koraka; k++)
            {
                solver.setBoundaries();
                solver.advanceTimeStep();
            }
            return solver;
        }

        [Fact]
        public void Kanal_ProtokKrozSvakiStupacJednakUlazu()
        {
            int[,] mapa = Kanal(40, 20, true);
            Solver solver = Pokreni(mapa, 50);

            for (int i = 0; i < 39; i++)
            {
                double protok = 0;
                for (int j = 0; j < 20; j++)
                    if (mapa[i, j] != 1 && mapa[i + 1, j] != 1) protok += solver.vel[i, j, 0];
                Assert.InRange(protok, 9 * 0.99, 9 * 1.01);
            }
            foreach (double v in solver.vel) Assert.False(double.IsNaN(v));
            foreach (double p in solver.p) Assert.False(double.IsNaN(p));
            //stranice prema zidu ne propuštaju fluid
            Assert.Equal(0, solver.vel[19, 9, 0]);
            Assert.Equal(0, solver.vel[10, 18, 1]);
            //uz zid u sredini tok je brži nego na ulazu
            Assert.True(solver.vel[20, 2, 0] > 0.5);
            Assert.True(solver.vel[20, 17, 0] > 0.5);
        }

        [Fact]
        public void ZatvorenaPosuda_OstajeUMiru()
        {
            Solver solver = new Solver(10, 6);
            solver.setObstacles(Kanal(10, 6, false));
            // Turning the inlets and outlets into walls closes the box completely. With no flow
            // entering, every velocity and pressure must stay exactly 0 and every step must
            // converge.
            for (int j = 1; j < 5; j++) { solver.obstacleMap[0, j] = 1; solver.obstacleMap[9, j] = 1; }

            for (int k = 0; k < 3; k++)
            {
                solver.setBoundaries();
                Assert.True(solver.advanceTimeStep());
            }
            foreach (double v in solver.vel) Assert.Equal(0, v);
            foreach (double p in solver.p) Assert.Equal(0, p);
        }

        [Fact]
        public void JednaIteracija_NeKonvergiraOdDrugogKoraka()
        {
            Solver solver = new Solver(20, 10);
            // The first step is not checked. From the second step on, a single iteration must
            // report no convergence.
            solver.maxIteracija = 1;
            solver.setObstacles(Kanal(20, 10, true));

            solver.setBoundaries();
            solver.advanceTimeStep();
            for (int k = 0; k < 3; k++)
            {
                solver.setBoundaries();
                Assert.False(solver.advanceTimeStep());
            }
            //i bez konvergencije stranice prema zidu ne propuštaju fluid
            Assert.Equal(0, solver.vel[9, 5, 0]);
            Assert.Equal(0, solver.vel[5, 8, 1]);
        }

        [Fact]
        public void RubneCelije_DajuBrzinuPremaKoduIRubu_AUnutraPostajuFluid()
        {
            // The map has a 2 (inlet) on the left and right borders, a 3 (outlet) on the left and
            // top, and a 4 (tangential) on the bottom and right. Cells (2,2) and (1,1) hold
            // boundary codes but lie inside. The asserts expect inward signs for inlets, outward
            // signs for outlets and 0.5 along the edge for tangential cells. The two interior
            // cells must turn into fluid with zero velocity.
            int[,] mapa = new int[5, 4];
            mapa[0, 1] = 2;
            mapa[4, 1] = 2;
            mapa[0, 2] = 3;
            mapa[2, 0] = 3;
            mapa[2, 3] = 4;
            mapa[4, 2] = 4;
            mapa[2, 2] = 3;
            mapa[1, 1] = 4;
            Solver solver = new Solver(5, 4);
            solver.setObstacles(mapa);
            solver.setBoundaries();

            Assert.Equal(0.5, solver.vel[0, 1, 0]);
            Assert.Equal(-0.5, solver.vel[4, 1, 0]);
            Assert.Equal(-0.5, solver.vel[0, 2, 0]);
            Assert.Equal(-0.5, solver.vel[2, 0, 1]);
            Assert.Equal(0.5, solver.vel[2, 3, 0]);
            Assert.Equal(0.5, solver.vel[4, 2, 1]);
            Assert.Equal(0, solver.obstacleMap[2, 2]);
            Assert.Equal(0, solver.obstacleMap[1, 1]);
            Assert.Equal(0, solver.vel[2, 2, 0] + solver.vel[2, 2, 1] + solver.vel[1, 1, 0] + solver.vel[1, 1, 1]);
        }
    }
}
