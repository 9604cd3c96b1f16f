/*
 * Polls a trial-start endpoint in the background until it reports an email or thirty minutes pass.
 * It then keeps the returned email, token and flag and runs a callback. StartBackgroundTask saves
 * the trial guid and callback and launches RunBackgroundTask, which starts a five-second timer
 * calling MakeApiRequest and waits on the shared cancellation token. An email in the response
 * cancels that token, which ends the wait and disposes the timer. OnFinishSignIn brings a document
 * window forward and refreshes its account details, and DisposeOfTimer stops polling from outside.
 */
#nullable enable
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Velvario.ProjectMac;
using Newtonsoft.Json;
using SolroTro.src;
using SolroTro.src.Models;

namespace Velvario.ProjectMac
{
public class RefocusUtils
{
    /// <summary>
    /// Created once per instance and shared by the wait and every request. Once it is cancelled, a
    /// later StartBackgroundTask ends its wait at once, and after DisposeOfTimer reading its Token
    /// throws.
    /// </summary>
    CancellationTokenSource? _cancellationTokenSource;
    Timer? _timer;
    const int RequestInterval = 5000; // 5 seconds
    const int MaxDuration = 1800000; // 30 minutes
    string _trialGuid = null!;
    Action _callback;
    public string Email;
    public string Token;
    public bool IsTrialStarted;
    public RefocusUtils()
    {
        _cancellationTokenSource = new();
    }

    public void StartBackgroundTask(string? trialGuid, Action callback)
    {
        _trialGuid = trialGuid!;
        _callback = callback;
        Task.Run(async () => await RunBackgroundTask(_cancellationTokenSource!.Token));
    }

    async Task RunBackgroundTask(CancellationToken cancellationToken)
    {
        // The null check stops a second start from creating another timer while one is still
        // running.
        if (_timer is null)
        {
            HttpClient httpClient = new();
            // A due time of 0 fires the first request immediately. Timer callbacks can overlap if
            // a request takes longer than five seconds.
            _timer = new Timer(async _ => await MakeApiRequest(httpClient, cancellationToken), null, 0, RequestInterval);

            try
            {
                await Task.Delay(MaxDuration, cancellationToken);
            }
            catch (Exception ex) when (ex is not TaskCanceledException)
            {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }
            finally
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }

    async Task MakeApiRequest(HttpClient httpClient, CancellationToken cancellationToken)
    {
        try
        {
            // The body is the guid as a JSON string literal, so abc is sent as "abc" including the
            // quotes.
            var request = new StringContent($"\"{_trialGuid}\"", System.Text.Encoding.UTF8, "application/json");
            var responseMessage = await httpClient.PostAsync($"{TgfUrls.Portal.IsTrialStarted}", request, cancellationToken);
            
            if (responseMessage.IsSuccessStatusCode)
            {
                var content = await responseMessage.Content.ReadAsStringAsync();
                var response = JsonConvert.DeserializeObject<TrialApiResponse>(content);
            
                // A non-null email is the completion signal. Cancelling first ends the
                // thirty-minute wait before the fields are copied and the callback runs on this
                // timer thread.
                if (response.Email is not null)
                {
                    _cancellationTokenSource?.Cancel();
                    Email = response.Email;
                    Token = response.Token;
                    IsTrialStarted = response.IsTrialStarted;
                    _callback?.Invoke();
                }
            }
        }
        catch (Exception ex) when (ex is not TaskCanceledException)
        {
            ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
        }
    }

    /// <summary>
    /// Stops at the first document whose file ID matches, or at the first one with a window when
    /// the id is Guid.Empty. Account details are refreshed on the last document examined, which is
    /// the last in the list when none matched.
    /// </summary>
    public void OnFinishSignIn(Guid documentFileId)
    {
        NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
        MyDocument document = null;
        foreach (MyDocument documentItem in (NSDocumentController.SharedDocumentController as MyDocumentController).Documents)
        {
            document = documentItem;
            if (document != null)
            {
                if (document.mppFile.ID == documentFileId || documentFileId == Guid.Empty)
                {
                    if (document.WindowControllers.Length > 0)
                    {
                        if (document.WindowControllers[0] != null)
                        {
                            var windowController = document.WindowControllers[0];
                            if (windowController.Window != null)
                            {
                                windowController.Window.MakeKeyAndOrderFront(null);
                                break;
                            }
                        }
                    }
                }
            }
        }
        document?.BackStage?.RefreshAccountInformation();

    }

    /// <summary>
    /// The result is false in every case.
    /// </summary>
    public bool DisposeOfTimer()
    {
        _cancellationTokenSource?.Cancel();
        _cancellationTokenSource?.Dispose();
        _timer?.Dispose();
        return false;
    }
}
}
