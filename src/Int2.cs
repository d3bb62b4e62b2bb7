/// <summary>
/// A plain pair of integers, X and Y, with a constructor that sets both.
/// </summary>
public struct int2
{
	public int X;
	public int Y;

	public int2(int x, int y)
	{
		X = x;
		Y = y;
	}
}
