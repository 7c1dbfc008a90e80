using System;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// An analytics event's name and the names and types of its parameters.
    /// </summary>
    public interface IEventKey
    {
        string EventName { get; }
        int ParameterCount { get; }
        string[] ParameterNames { get; }
        Type[] ParameterTypes { get; }
        int MainParamIndex { get; set; }
    }
}
