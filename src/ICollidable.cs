/// <summary>
/// Per-side checks for whether the top, bottom, right or left side can collide.
/// </summary>
public interface ICollidable
{
    bool IsCollidableTop();
    bool IsCollidableBottom();
    bool IsCollidableRight();
    bool IsCollidableLeft();
}
