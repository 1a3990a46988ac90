/// <summary>
/// A number of items of one level, as ItemConfig.ConvertCoin hands them out.
/// </summary>
public class LevelCount
{
    private int _level;
    private int _count;

    public LevelCount(int level, int count)
    {
        _level = level;
        _count = count;
    }

    public int Level { get { return _level; } }
    public int Count { get { return _count; } }
}
