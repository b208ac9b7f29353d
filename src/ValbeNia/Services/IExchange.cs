/*
 * Adds an ApplicationExit event to the ILogger contract, so one implementer supplies logging and
 * exit notification together.
 */
using System;

namespace ValbeNia.Services
{
    public interface IExchange : ILogger
    {
        event EventHandler ApplicationExit;
    }
}
