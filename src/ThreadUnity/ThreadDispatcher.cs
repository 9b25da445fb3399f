/*
 * Delegate shapes for dispatched work, with or without an object argument and a return value.
 */
namespace ThreadUnity
{
    public delegate void ThreadDispatchDelegate();
    public delegate object ThreadDispatchDelegateReturn();
    public delegate void ThreadDispatchDelegateArg(object arg);
    public delegate object ThreadDispatchDelegateArgReturn(object arg);
}
