// When a chapter runs its special check; BERRY_UP (0) is the default.
public enum CheckTime
{
    BERRY_UP,
    REMOVE_BERRY,
    BERRY_SORT,
    CHECK_AGAIN,
    FINISH_CHECK
}
