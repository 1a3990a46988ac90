namespace Cydavia.Shapes
{
    /// <summary>
    /// Stored in scenes by number: Line 0, Rectangle 1.
    /// </summary>
    public enum ShapeType
    {
        Line = 0,
        Rectangle = 1,
    }
}
