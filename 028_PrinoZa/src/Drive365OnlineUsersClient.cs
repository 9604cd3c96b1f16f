/*
 * Keeps a set of ids registered with an online-users SOAP service, sending connect requests for
 * them through an AsyncTimer or once at a time, and disconnects them on request. Each service call
 * follows one pattern: build a fresh client, subscribe to its Completed event, start the async
 * call on a worker task, then block for up to 30 seconds on a ManualResetEvent that the event
 * handler signals. The _mppIds set is shared by callers and the background tasks that snapshot it
 * with ToList. CanConnect, ConnectRequest and Disconnect read Credentials, so it must be set
 * before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrinoZa.OnlineUsersServiceReference;
using PrinoZa.Utils;

namespace PrinoZa
{
    public class Drive365OnlineUsersClient
    {
        /// <summary>
        /// Static, so it affects every instance; it is read on each CreateClient call, so changing
        /// it applies to clients created afterwards.
        /// </summary>
        public static bool UseBetaService = true;

        public Drive365OnlineUsersClient(bool useTimer = true)
        {
            _useTimer = useTimer;
            // Sent with every CanConnect, connect and disconnect call, so the service sees one
            // stable id for this object's lifetime.
            _guid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// A HashSet, so adding an id that is already present has no effect.
        /// </summary>
        private HashSet<string> _mppIds = new HashSet<string>();
        private readonly string _guid;
        private AsyncTimer _timer;
        private readonly bool _useTimer;

        public bool HasMppIds()
        {
            return _mppIds.Any();
        }

        public Drive365Consumer.Drive365Credentials Credentials { get; set; }

        private OnlineUsersServiceSoapClient CreateClient()
        {
            var client = new OnlineUsersServiceSoapClient();
            // The configured endpoint address is rewritten by substring replacement; an address
            // without that substring is left unchanged.
            if (!UseBetaService)
            {
                client.Endpoint.Address = new System.ServiceModel.EndpointAddress(
                        client.Endpoint.Address.ToString().Replace("drive365beta", "drive365service"));
            }
            
            return client;
        }
        
        public void SendConnectingRequests(string mppId)
        {
            // The old timer is disposed before a new one is made, so at most one timer per
            // instance keeps sending.
            if (_useTimer)
                _timer?.Dispose();

            _mppIds.Add(mppId);
            if (_useTimer)
            {
                // The lambda reads _mppIds on every tick, so ids added or removed later are picked
                // up without rebuilding the timer; the second argument is 0 here, while
                // StopSendingRequests passes 30 * 1000.
                _timer = new AsyncTimer(() => Task.Run(() =>
                {
                    ConnectRequest(_mppIds.ToList());
                }), 0, 30 * 1000);
            }
            else
            {
                // Without a timer this sends one round for every id in the set, not only the new
                // one.
                SendConnectRequestsNow();
            }
        }

        public void SendConnectRequestsNow()
        {
            Task.Run(() =>
            {
                ConnectRequest(_mppIds.ToList());
            });
        }

        public void StopSendingRequests(HashSet<string> mppIds)
        {
            if (_useTimer)
                _timer?.Dispose();

            // The caller's set is copied so that the background disconnect does not see changes
            // the caller makes to it afterwards.
            var cloneList = mppIds.Select(item => item).ToList();
            _mppIds.ExceptWith(mppIds);
           

            // If no ids remain, no new timer is made, so periodic sending stops. For example, with
            // {a, b} stored and {b} passed in, a keeps being sent and b is disconnected.
            if (_mppIds.Any())
            {
                if (_useTimer)
                {
                    _timer = new AsyncTimer(() => Task.Run(() =>
                    {
                        ConnectRequest(_mppIds.ToList());
                    }), 30 * 1000, 30 * 1000);
                }
                else
                {
                    SendConnectRequestsNow();
                }
            }


            // Runs after the remaining ids are rescheduled, and any exception from Disconnect is
            // dropped.
            Task.Run(() =>
            {
                try
                {
                    Disconnect(cloneList);
                }
                catch (Exception)
                {
                }
            });
        }

        public void StopSendingRequestsAndDisconnect()
        {
            if (_useTimer)
                _timer?.Dispose();

            var cloneList = _mppIds.Select(item => item).ToList();
            // The set is replaced rather than cleared, so a ToList already running in a timer
            // callback keeps its own snapshot; it is replaced here, not in the task, so an id
            // added right after this call stays.
            _mppIds = new HashSet<string>();
            Task.Run(() =>
            {
                try
                {
                    Disconnect(cloneList);
                }
                catch (Exception)
                {
                }
            });
        }

        public string GetConnectedUser(string mppId)
        {
            var client = CreateClient();
            var evt = new ManualResetEvent(false);
            // If no reply arrives within the 30 second wait, the method returns this empty string
            // rather than throwing.
            var result = "";
            Exception innerException = null;
            
            client.GetConnectedUserCompleted += (sender, args) =>
            {
                TryGetExceptionAndSetResetEvent(() =>
                {
                    result = args.Result;
                }, evt, out innerException);
            };

            // The call is started only after the handler is attached, so a fast completion still
            // signals the event.
            Task.Run((() =>
            {
                client.GetConnectedUserAsync(mppId);
            }));
            
            evt.WaitOne(30 * 1000);
            // An error raised while reading args.Result in the handler is rethrown here on the
            // calling thread.
            if (innerException != null)
                throw innerException;
            
            return result;
        }
        
        public bool CanConnect(string mppId)
        {
            var client = CreateClient();
            var evt = new ManualResetEvent(false);
            var result = false;
            Exception innerException = null;
            
            client.CanConnectCompleted += (sender, args) =>
            {
                TryGetExceptionAndSetResetEvent(() =>
                {
                    result = args.Result;
                }, evt, out innerException);
            };

            Task.Run((() =>
            {
                // Throws NullReferenceException on the worker task if Credentials has not been
                // set.
                client.CanConnectAsync(Credentials.Email, Credentials.Token, mppId, _guid);
            }));
            
            evt.WaitOne(30 * 1000);
            if (innerException != null)
                throw innerException;
            
            return result;
        }

        private void ConnectRequest(List<string> mppIds)
        {
            // Each id is sent in turn and waits up to 30 seconds. A failure or timeout for one id
            // is dropped so that the rest still get sent.
            foreach (var mppId in mppIds)
            {
                try

                {
                    var client = CreateClient();
                    var evt = new ManualResetEvent(false);
                    var result = false;
                    Exception innerException = null;

                    client.ConnectRequestCompleted += (sender, args) =>
                    {
                        TryGetExceptionAndSetResetEvent(() =>
                        {
                            result = args.Result;
                        }, evt, out innerException);
                    };

                    Task.Run((() =>
                    {
                        client.ConnectRequestAsync(Credentials.Email, Credentials.Token, mppId, _guid);
                    }));
                    
                    evt.WaitOne(30 * 1000);
                    if (innerException != null)
                        throw innerException;
                }
                catch (Exception)
                {
                }
            }
        }

        private void Disconnect(List<string> mppIds)
        {
            foreach(var mppId in mppIds)
            {
                // A new client is created for each id, so handlers from earlier iterations cannot
                // signal this event.
                var client = CreateClient();
                var evt = new ManualResetEvent(false);
                Exception innerException = null;


                client.DisconnectCompleted += (sender, args) =>
                {
                    TryGetExceptionAndSetResetEvent(() =>
                    {

                    }, evt, out innerException);
                };
                Task.Run((() => { client.DisconnectAsync(Credentials.Email, Credentials.Token, mppId, _guid); }));
                evt.WaitOne(30 * 1000);
                // Rethrowing here ends the loop, so ids after a failed one are not disconnected;
                // both callers drop the exception.
                if (innerException != null)
                    throw innerException;
            }
        }

        /// <summary>
        /// Runs the completion work, always signals the event even if reading the result throws,
        /// and hands any exception to the waiting thread, to rethrow, before signalling it.
        /// </summary>
        private void TryGetExceptionAndSetResetEvent(Action action, ManualResetEvent evt, out Exception innerException)
        {
            // Cleared first because an out parameter must be assigned on every path, including
            // when the action succeeds.
            innerException = null;
            try
            {
                action?.Invoke();
            }
            catch (Exception ex)
            {
                innerException = ex;
            }
            finally
            {
                evt.Set();
            }
        }
    }
}
