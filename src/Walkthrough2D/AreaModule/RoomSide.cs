namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// The two sides of a wall round a room, or of an opening in it: the one facing the room and
    /// the other; equal when both sides and the wall are.
    /// </summary>
    public sealed class RoomSide<T>
    {
        public T inside;
        public T outside;
        public Wall wall;

        public RoomSide(T inside, T outside, Wall wall)
        {
            this.inside = inside;
            this.outside = outside;
            this.wall = wall;
        }

        public override bool Equals(object obj)
        {
            RoomSide<T> other = obj as RoomSide<T>;
            return other != null && Equals(inside, other.inside) && Equals(outside, other.outside) && wall == other.wall;
        }

        public override int GetHashCode()
        {
            return (inside == null ? 0 : inside.GetHashCode()) ^ (outside == null ? 0 : outside.GetHashCode() * 7) ^ wall.GetHashCode() * 13;
        }
    }
}
