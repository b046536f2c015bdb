// The side a berry would be swapped to make a line; NONE when there is none.
public enum DirectMove
{
    NONE,
    LEFT,
    RIGHT,
    UP,
    DOWN,
    ALL
}
