/*
 * Event keys describe an analytics event's name and, for the generic forms, up to four typed
 * parameters. Each constructor records the raw names, then replaces the event name and every
 * parameter name with the corrected form from EventKeyValidator, discarding the reported errors.
 * ParameterTypes lists the generic arguments in the same order as ParameterNames, and
 * ParameterCount is fixed by the arity.
 */
using System;

namespace HyperCasual.Analytics
{
    public class EventKey : IEventKey
    {
        public EventKey(string eventName)
        {
            EventName = eventName;
            // The parameterless key still exposes empty arrays rather than null, so callers can
            // iterate without checks.
            ParameterNames = new string[0];
            ParameterTypes = new Type[0];
            // The validator's errors are ignored here; e.g. "level start" is stored as
            // level_start, and an empty name as Invalid.
            EventName = EventKeyValidator.Validate(eventName).validName;
        }

        public string EventName { get; private set; }
        public int ParameterCount => 0;
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        /// <summary>
        /// Not set by the constructor, so it stays 0 unless a caller assigns it.
        /// </summary>
        public int MainParamIndex { get; set; }
    }

    public class EventKey<T, T2, T3, T4> : IEventKey
    {
        public EventKey(string eventName, string paramName1, string paramName2, string paramName3, string paramName4)
        {
            EventName = eventName;
            // Names are positional: index i in ParameterNames pairs with index i in
            // ParameterTypes, i.e. paramName1 with T.
            ParameterNames = new string[] {paramName1, paramName2, paramName3, paramName4};
            ParameterTypes = new Type[] {typeof(T), typeof(T2), typeof(T3), typeof(T4)};
            EventName = EventKeyValidator.Validate(eventName).validName;
            // Each parameter name gets the same correction, e.g. "player-id" becomes player_id;
            // duplicate names are not detected.
            for (int i = 0; i < ParameterNames.Length; i++)
                ParameterNames[i] = EventKeyValidator.Validate(ParameterNames[i]).validName;
        }

        public string EventName { get; private set; }
        /// <summary>
        /// Constant per arity, matching the length of both arrays.
        /// </summary>
        public int ParameterCount => 4;
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
    }

    public class EventKey<T, T2, T3> : IEventKey
    {
        public EventKey(string eventName, string paramName1, string paramName2, string paramName3)
        {
            EventName = eventName;
            ParameterNames = new string[] {paramName1, paramName2, paramName3};
            ParameterTypes = new Type[] {typeof(T), typeof(T2), typeof(T3)};
            EventName = EventKeyValidator.Validate(eventName).validName;
            for (int i = 0; i < ParameterNames.Length; i++)
                ParameterNames[i] = EventKeyValidator.Validate(ParameterNames[i]).validName;
        }

        public string EventName { get; private set; }
        public int ParameterCount => 3;
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
    }

    public class EventKey<T, T2> : IEventKey
    {
        public EventKey(string eventName, string paramName1, string paramName2)
        {
            EventName = eventName;
            ParameterNames = new string[] {paramName1, paramName2};
            ParameterTypes = new Type[] {typeof(T), typeof(T2)};
            EventName = EventKeyValidator.Validate(eventName).validName;
            for (int i = 0; i < ParameterNames.Length; i++)
                ParameterNames[i] = EventKeyValidator.Validate(ParameterNames[i]).validName;
        }

        public string EventName { get; private set; }
        public int ParameterCount => 2;
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
    }

    public class EventKey<T> : IEventKey
    {
        public EventKey(string eventName, string paramName)
        {
            EventName = eventName;
            ParameterNames = new string[] {paramName};
            ParameterTypes = new Type[] {typeof(T)};
            EventName = EventKeyValidator.Validate(eventName).validName;
            for (int i = 0; i < ParameterNames.Length; i++)
                ParameterNames[i] = EventKeyValidator.Validate(ParameterNames[i]).validName;
        }

        public string EventName { get; private set; }
        /// <summary>
        /// Keys of this single-parameter form are the ones OneArgFilter accepts.
        /// </summary>
        public int ParameterCount => 1;
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
    }
}
