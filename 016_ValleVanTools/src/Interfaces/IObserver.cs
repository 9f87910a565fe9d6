/*
 * Callback contracts: one reports the most recent exception, and the other receives named info,
 * error and exception notifications.
 */
using System;

namespace ValleVan.Tools.Interfaces
{
    public interface ILastException
    {
        Exception GetLastException();
    }

    public interface IObserver
    {

        string GetName();
        void OnInfo(string info);
        void OnError(string error);
        void OnException(string origin, Exception ex, string info);
    }
}
