/*
 * A single board cell; the tests set Alive to 0 or 1 and add the values up as a population.
 */
namespace Zallelin.Effect.Conway
{
	public struct Cell
	{
		public int Alive;
	}
}
