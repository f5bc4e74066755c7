// Stand-in for Silverlight 5's local messaging (System.Windows.Messaging): a receiver listens on a name
// shared by every application on this machine (a Unix domain socket named after it), a sender delivers
// one string and gets the receiver's response.
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace System.Windows.Messaging
{
    /// <summary>
    /// A receiver binds a Unix socket in the temp folder named after ReceiverName alone and answers
    /// each connection with one length-prefixed UTF-8 message and one reply. Unlike Silverlight,
    /// NameScope, AllowedSenderDomains and the sender's ReceiverDomain are only stored and never
    /// checked. Domain and Global names therefore share one namespace, and any sender that can open
    /// the socket reaches the receiver whatever its domain.
    /// </summary>
    public enum ReceiverNameScope
    {
        Domain,
        Global
    }

    public class ListenFailedException : InvalidOperationException
    {
        public ListenFailedException(string message) : base(message) { }
    }

    public class SendFailedException : InvalidOperationException
    {
        public SendFailedException(string message, Exception inner) : base(message, inner) { }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        internal MessageReceivedEventArgs(string message, string receiverName)
        {
            Message = message;
            ReceiverName = receiverName;
        }

        public string Message { get; }
        public string ReceiverName { get; }
        public string Response { get; set; }
    }

    public sealed class SendCompletedEventArgs : EventArgs
    {
        internal SendCompletedEventArgs(string message, string receiverName, string response, Exception error)
        {
            Message = message;
            ReceiverName = receiverName;
            Response = response;
            Error = error;
        }

        public string Message { get; }
        public string ReceiverName { get; }
        public string Response { get; }
        public Exception Error { get; }
    }

    internal static class Channel
    {
        /// <summary>The socket for a receiver name, shared by every process of this user.</summary>
        public static string PathFor(string receiverName) =>
            Path.Combine(Path.GetTempPath(), "silverlight-messaging", receiverName);

        public static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            stream.Write(bytes, 0, bytes.Length);
        }

        public static string Read(Stream stream)
        {
            byte[] length = ReadExactly(stream, 4);
            return Encoding.UTF8.GetString(ReadExactly(stream, BitConverter.ToInt32(length, 0)));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            stream.ReadExactly(buffer, 0, count);
            return buffer;
        }

        /// <summary>Where events go: the caller's synchronization context, else the UI thread.</summary>
        public static Action<Action> Poster()
        {
            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null) return a => context.Post(_ => a(), null);
            return a => Threading.Dispatcher.Main.BeginInvoke(a);
        }
    }

    public sealed class LocalMessageReceiver : IDisposable
    {
        public static readonly IEnumerable<string> AnyDomain = new[] { "*" };

        // Silverlight keeps a listening receiver alive as long as the application runs.
        private static readonly List<LocalMessageReceiver> listening = new List<LocalMessageReceiver>();
        private Socket socket;

        public LocalMessageReceiver(string receiverName)
            : this(receiverName, ReceiverNameScope.Domain, null)
        {
        }

        public LocalMessageReceiver(string receiverName, ReceiverNameScope nameScope, IEnumerable<string> allowedSenderDomains)
        {
            ReceiverName = receiverName;
            NameScope = nameScope;
            AllowedSenderDomains = allowedSenderDomains;
        }

        public string ReceiverName { get; }
        public ReceiverNameScope NameScope { get; }
        public IEnumerable<string> AllowedSenderDomains { get; }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public void Listen()
        {
            string path = Channel.PathFor(ReceiverName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (File.Exists(path))
            {
                using (var probe = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified))
                {
                    try
                    {
                        probe.Connect(new UnixDomainSocketEndPoint(path));
                        throw new ListenFailedException("A receiver already listens on " + ReceiverName);
                    }
                    catch (SocketException)
                    {
                        File.Delete(path);
                    }
                }
            }
            socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            try
            {
                socket.Bind(new UnixDomainSocketEndPoint(path));
            }
            catch (SocketException ex)
            {
                throw new ListenFailedException(ex.Message);
            }
            socket.Listen(16);
            lock (listening) listening.Add(this);
            Action<Action> post = Channel.Poster();
            Socket listener = socket;
            Task.Run(() => Accept(listener, post));
        }

        private void Accept(Socket listener, Action<Action> post)
        {
            while (true)
            {
                Socket connection;
                try
                {
                    connection = listener.Accept();
                }
                catch (Exception)
                {
                    return;
                }
                Task.Run(() =>
                {
                    using (var stream = new NetworkStream(connection, true))
                    {
                        var args = new MessageReceivedEventArgs(Channel.Read(stream), ReceiverName);
                        using (var handled = new ManualResetEventSlim())
                        {
                            post(() =>
                            {
                                try { MessageReceived?.Invoke(this, args); }
                                finally { handled.Set(); }
                            });
                            handled.Wait();
                        }
                        Channel.Write(stream, args.Response);
                    }
                });
            }
        }

        internal static void ReleaseAll()
        {
            LocalMessageReceiver[] all;
            lock (listening) all = listening.ToArray();
            foreach (LocalMessageReceiver receiver in all) receiver.Dispose();
        }

        public void Dispose()
        {
            if (socket == null) return;
            lock (listening) listening.Remove(this);
            socket.Dispose();
            socket = null;
            File.Delete(Channel.PathFor(ReceiverName));
        }
    }

    public sealed class LocalMessageSender
    {
        public const string Global = "*";

        public LocalMessageSender(string receiverName)
            : this(receiverName, null)
        {
        }

        public LocalMessageSender(string receiverName, string receiverDomain)
        {
            ReceiverName = receiverName;
            ReceiverDomain = receiverDomain;
        }

        public string ReceiverName { get; }
        public string ReceiverDomain { get; }

        public event EventHandler<SendCompletedEventArgs> SendCompleted;

        public void SendAsync(string message)
        {
            Action<Action> post = Channel.Poster();
            Task.Run(() =>
            {
                string response = null;
                Exception error = null;
                try
                {
                    using (var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified))
                    {
                        socket.Connect(new UnixDomainSocketEndPoint(Channel.PathFor(ReceiverName)));
                        using (var stream = new NetworkStream(socket))
                        {
                            Channel.Write(stream, message);
                            response = Channel.Read(stream);
                        }
                    }
                }
                catch (Exception ex)
                {
                    error = new SendFailedException("No receiver listens on " + ReceiverName, ex);
                }
                post(() => SendCompleted?.Invoke(this, new SendCompletedEventArgs(message, ReceiverName, response, error)));
            });
        }
    }
}
