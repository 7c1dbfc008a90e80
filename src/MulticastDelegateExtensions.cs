/*
 * True when a delegate is null or has no invocation targets.
 */
using System;

public static class MulticastDelegateExtensions
{
    public static bool IsNullOrEmpty(this MulticastDelegate self) =>
        self == null ||
        self.GetInvocationList() == null ||
        self.GetInvocationList().Length == 0;
}
