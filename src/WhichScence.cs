/// <summary>
/// Which lock the child-lock shapes answer: the home page's network lock or the play-time lock.
/// </summary>
public enum WhichScence
{
    Home,
    chirenLock
}
