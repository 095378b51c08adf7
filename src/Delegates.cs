/// <summary>
/// Callback types for reporting progress, native error messages and event codes.
/// </summary>
public delegate void ProgressDelegate(int progress);
public unsafe delegate void MessageDelegate(sbyte * error);
public delegate void EventDelegate(int @event);
