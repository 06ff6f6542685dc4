using System;
using System.Linq;
using System.Drawing;
using SlimDX;

namespace Zallelin.Effect.Conway
{
	/// <summary>
	/// Key abstraction of GameOfLife is Life:
	///  - it is populated by Cells (live or dead)
	///  - has the concept of Generations (one cycle followed by next)
	/// </summary>
	public class Life
	{
		//region Constants

		/// Width of the life board (an amount of columns on the game field).
		public const int WIDTH = 64;

		/// Height of the life board (an amount of rows on the game field).
		public const int HEIGHT = 64;

		/// Amount of ticks between two generations.
		public const int TICKS_PER_GENERATION = 40;

		private static Func<Point, Point> modFunc;

		//endregion

		//region Properties

		/// Gets the previous game generation's cells.
		public Cell[,] PreviousGeneration { get; private set; }

		/// Gets the current game generation's cells.
		public Cell[,] CurrentGeneration { get; private set; }

		/// Gets the amount of current generation.
		public int Generation { get; private set; }

		/// Amount of ticks passed since the start.
		public int TickCounter { get; private set; }

		//endregion

		//region Constructors

		public void Init()
		{
			// Both generations receive identical random contents, so the first Lerp runs between
			// equal states.
			PreviousGeneration = new Cell[Life.WIDTH, Life.HEIGHT];
			CurrentGeneration = new Cell[Life.WIDTH, Life.HEIGHT];

			// A fixed seed gives the same starting board on every run.
			Random r = new Random(1415926535);

			// Randomly populate the two generation fields with alive/dead cells.
			for (int x = 0; x < WIDTH; x++)
				for (int y = 0; y < HEIGHT; y++)
					CurrentGeneration[x, y] = PreviousGeneration[x, y] = new Cell {
						Alive = r.Next(2),
					};
		}

		//endregion
		public float Lerp {
			get {
				// The fraction of the way through the current generation; for example, TickCounter
				// 50 gives 10 / 40 = 0.25. It drops back to 0 on the tick that computes a new
				// generation.
				float f = TickCounter % TICKS_PER_GENERATION;
				f /= TICKS_PER_GENERATION;
				return f;
			}
		}

		/// <summary>
		/// pos components must lie in [0, 1); a value of 1 indexes cell 64, which is out of range.
		/// A birth turns 0 → π, and a death continues from π → 2π, so cells always turn the same
		/// way. A cell that stays alive rests at π, and a dead one at 0.
		/// </summary>
		public float GetRot(Vector2 pos) {
			int x = (int)(pos.X*Life.WIDTH);
			int y = (int)(pos.Y*Life.HEIGHT);
			var lerp = Lerp;
			int previous = PreviousGeneration[x,y].Alive;
			int current = CurrentGeneration[x,y].Alive;
			float rot = ZallelinMath.Tau / 2 * ZallelinMath.Lerp(previous,current, lerp);
			if (previous==1 && current==0) {
				rot = ZallelinMath.Tau - rot;
			}
			return rot;
		}


		//region Methods

		/// <summary>
		/// Moves the world forward.
		/// Calculates the output of the game of life formula
		/// for the next generation based on present values.
		/// </summary>
		public void Tick()
		{
			TickCounter++;
			// A new generation is computed every 40 ticks.
			if (TickCounter % TICKS_PER_GENERATION == 0) {
				ComputeNextGeneration();
			}
		}
		
		public void ComputeNextGeneration() {
			// Swap the currentGeneration and the previousGeneration (which won't matter since we're only dealing
			// with repopulating the currentGeneration and swapping will save a for loop needed to copy the current
			// state of the game to the previousGeneration)
			Cell[,] tmp = CurrentGeneration;
			// After the swap, PreviousGeneration holds the state just shown, which Lerp and GetRot
			// still need. The old array is then overwritten with the next state.
			CurrentGeneration = PreviousGeneration;
			PreviousGeneration = tmp;
			
			ComputeNextGeneration(PreviousGeneration, CurrentGeneration);
		}

		/// <summary>
		/// Game rules implementation: calculates the next generation based on current generation.
		/// </summary>
		private static void ComputeNextGeneration(Cell[,] input, Cell[,] output) {
			// Offsets of cells peripheral to the master cell at (x, y) in this grid.
			Point[] offsets;

			// Counter of alive cells among the neighborhood of context cell at (x, y).
			int totalAlive;

			for (int x = 0; x < WIDTH; x++) {
				for (int y = 0; y < HEIGHT; y++) {
					// Determine which of the neighbors are alive in the input field.
					offsets = Enumerable.Range(0, 9)
						.Where(xy => xy != 4)
						.Select(xy => new Point(x - 1 + xy / 3, y - 1 + xy % 3))
						.ToArray();
					
					// Neighbours wrap around the edges, so the board is a torus.
					offsets = offsets.Where(p => input[Mod(p).X, Mod(p).Y].Alive == 1).ToArray();

					// With 2 live neighbours a cell keeps its state, and with 3 it lives. Any
					// other count leaves it dead.
					totalAlive = offsets.Count();

					// Any live cell with fewer than two live neighbors dies, as if caused by under-population.
					if (totalAlive < 2)
						output[x, y].Alive = 0;

					// Any live cell with two or three live neighbors lives on to the next generation.
					else if (totalAlive == 2)
						output[x, y].Alive = input[x, y].Alive;
					else if (totalAlive == 3)
						output[x, y].Alive = 1;
					else output[x, y].Alive = 0;
				}
			}
		}
		
		/// <summary>
		/// This only wraps values in [-WIDTH, 2*WIDTH), such as -1 → 63 and 64 → 0, which covers
		/// neighbour offsets of ±1.
		/// </summary>
		static private Point Mod(Point p) {
			Point wrapped = new Point();
			wrapped.X = (p.X + WIDTH) % WIDTH;
			wrapped.Y = (p.Y + HEIGHT) % HEIGHT;
			return wrapped;
		}

		//endregion

		//region Helpers

		//endregion
	}
}
