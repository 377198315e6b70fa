/// <summary>
/// Whole-number grid cell.
/// </summary>
public struct IntVector2
{
    public int x;
    public int y;

    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// True for the four cells sharing an edge with this one.
    /// </summary>
    public bool IsImmediateNeighborOf(IntVector2 other)
    {
        return System.Math.Abs(x - other.x) + System.Math.Abs(y - other.y) == 1;
    }

    public override bool Equals(object obj)
    {
        return obj is IntVector2 && ((IntVector2)obj).x == x && ((IntVector2)obj).y == y;
    }

    public override int GetHashCode()
    {
        return x * 397 ^ y;
    }
}
