/*
 * Tests the Game of Life board: generation timing and interpolation, the neighbour rules with
 * wraparound on a board whose last index is 63, and how GetRot turns cells. The assembly attribute
 * here turns off xUnit's parallel runs for the whole test assembly, so tests that share static
 * state such as Engine.Instance run one at a time.
 */
using SlimDX;
using Xunit;
using Zallelin.Effect.Conway;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Phage.Tests
{
	public class LifeTests
	{
		/// <summary>
		/// Clears both generations that Init filled, so each test can place exactly the cells it
		/// needs.
		/// </summary>
		private static Life EmptyLife()
		{
			var life = new Life();
			life.Init();
			for (int x = 0; x < Life.WIDTH; x++)
				for (int y = 0; y < Life.HEIGHT; y++)
					life.PreviousGeneration[x, y].Alive = life.CurrentGeneration[x, y].Alive = 0;
			return life;
		}

		private static int Population(Cell[,] board)
		{
			int alive = 0;
			foreach (var cell in board)
				alive += cell.Alive;
			return alive;
		}

		[Fact]
		public void TickMakesANewGenerationEveryTicksPerGeneration()
		{
			var life = new Life();
			life.Init();
			var first = life.CurrentGeneration;
			var seeded = (Cell[,])first.Clone();

			// One tick short of a generation, the boards are unchanged and Lerp is (n-1)/n. The
			// next tick swaps them: the old current array becomes the previous one, a new
			// generation is computed, and Lerp returns to 0.
			for (int i = 1; i < Life.TICKS_PER_GENERATION; i++)
				life.Tick();

			Assert.Same(first, life.CurrentGeneration);
			Assert.Equal((Life.TICKS_PER_GENERATION - 1) / (float)Life.TICKS_PER_GENERATION, life.Lerp);

			life.Tick();

			Assert.Same(first, life.PreviousGeneration);
			Assert.Equal(seeded, life.PreviousGeneration);
			Assert.NotEqual(seeded, life.CurrentGeneration);
			Assert.Equal(0, life.Lerp);
		}

		[Fact]
		public void RulesWrapAroundTheEdgesOfTheBoard()
		{
			var life = EmptyLife();
			// A horizontal blinker across the board edge at x 63, 0 and 1 on row 0 turns vertical
			// in column 0 at rows 63, 0 and 1, which needs wrapping in both directions.
			life.CurrentGeneration[63, 0].Alive = 1;
			life.CurrentGeneration[0, 0].Alive = 1;
			life.CurrentGeneration[1, 0].Alive = 1;

			life.ComputeNextGeneration();

			var next = life.CurrentGeneration;
			Assert.Equal(1, next[0, 63].Alive);
			Assert.Equal(1, next[0, 0].Alive);
			Assert.Equal(1, next[0, 1].Alive);
			Assert.Equal(3, Population(next));
		}

		[Fact]
		public void CrowdedCellsDie()
		{
			var life = EmptyLife();
			// A plus shape: the centre has four live neighbours and dies, while (4,4) has three
			// and is born and (4,5) has three and survives.
			life.CurrentGeneration[5, 5].Alive = 1;
			life.CurrentGeneration[4, 5].Alive = 1;
			life.CurrentGeneration[6, 5].Alive = 1;
			life.CurrentGeneration[5, 4].Alive = 1;
			life.CurrentGeneration[5, 6].Alive = 1;

			life.ComputeNextGeneration();

			Assert.Equal(0, life.CurrentGeneration[5, 5].Alive);
			Assert.Equal(1, life.CurrentGeneration[4, 4].Alive);
			Assert.Equal(1, life.CurrentGeneration[4, 5].Alive);
		}

		[Fact]
		public void GetRotTurnsCellsBetweenGenerations()
		{
			var life = EmptyLife();
			// Half a generation of ticks puts Lerp halfway before the cells are set.
			for (int i = 0; i < Life.TICKS_PER_GENERATION / 2; i++)
				life.Tick();
			life.CurrentGeneration[1, 0].Alive = 1;
			life.PreviousGeneration[2, 0].Alive = 1;
			life.PreviousGeneration[3, 0].Alive = life.CurrentGeneration[3, 0].Alive = 1;

			// Row 0, cells 0 to 3: dead in both generations, born, dying, and alive in both, each
			// sampled at the cell centre; they are expected at 0, Tau/4, 3Tau/4 and Tau/2.
			float[] rot = new float[4];
			for (int x = 0; x < 4; x++)
				rot[x] = life.GetRot(new Vector2((x + .5f) / Life.WIDTH, .5f / Life.HEIGHT));

			Assert.Equal(0, rot[0], 4);
			Assert.Equal(ZallelinMath.Tau / 4, rot[1], 4);
			Assert.Equal(ZallelinMath.Tau * 3 / 4, rot[2], 4);
			Assert.Equal(ZallelinMath.Tau / 2, rot[3], 4);
		}
	}
}
