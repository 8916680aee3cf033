/*
 * Base class for pipelines: it logs lifecycle alerts through an optional logger and owns a
 * cancellation source that each connect replaces and each disconnect cancels. Subclasses report
 * the connection state through IsConnected, and Disconnect does nothing unless that state is true.
 * Disposing calls Disconnect once, and a second Dispose does nothing.
 */
using System.Threading;
using System;
using System.Threading.Tasks;
using RENDALOR.Alerts;

namespace RENDALOR.Communication.Pipelines;

public abstract class Pipeline : IPipeline
{
    /// <summary>
    /// Replaced by every ConnectAsync, so a token taken from an earlier source does not follow the
    /// new one.
    /// </summary>
    protected CancellationTokenSource Cancel = new();

    protected readonly ILogger? Logger;

    protected virtual Alert PipelineCreatedAlert { get; } = new CommunicationAlert(AlertLevel.Info,
        "Created pipeline", "Created by construction.");
    protected virtual Alert PipelineConnectedAlert => new CommunicationAlert(AlertLevel.Info,
        "Connected pipeline", "Connected via explicit connection method.");
    protected virtual Alert PipelineConnectingAlert { get; } = new CommunicationAlert(AlertLevel.Info,
        "Connecting pipeline", "Connecting via explicit connection method.");
    protected virtual Alert PipelineDisconnectingAlert { get; } = new CommunicationAlert(AlertLevel.Info,
        "Disconnecting pipeline", "Disconnecting via explicit disconnection method.");
    protected virtual Alert PipelineDisconnectedAlert => new CommunicationAlert(AlertLevel.Info,
        "Disconnected pipeline", "Disconnected via explicit disconnection method.");

    protected Pipeline(ILogger? logger = null)
    {
        Logger = logger;
        // Runs inside the base constructor, so an override of PipelineCreatedAlert runs before the
        // subclass constructor body.
        Logger?.Log(PipelineCreatedAlert);
    }

    public abstract bool IsConnected { get; }

    public virtual Task ConnectAsync()
    {
        Logger?.Log(PipelineConnectingAlert);
        // A source that Disconnect has cancelled cannot be reset, so connecting makes a new one.
        Cancel = new();
        return Task.CompletedTask;
    }

    public virtual void Disconnect()
    {
        // Disconnecting a pipeline that is not connected logs nothing and leaves the current token
        // uncancelled.
        if (!IsConnected)
        {
            return;
        }

        Logger?.Log(PipelineDisconnectingAlert);
        Cancel.Cancel();
    }

    #region Dispose Pattern

    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // Only explicit disposal disconnects, and disposedValue keeps it to the first
                // call.
                Disconnect();
            }

            disposedValue = true;
        }
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
