/*
 * Exercises MessageHelper between two endpoints made by MessageHelperFactory. A message sent to a
 * registered name arrives with its download list, sending to a name nobody registered raises
 * MessageNotSended, and a second receiver on a live name raises AlreadyRunning. Each test uses a
 * fresh "test-" name built from a new Guid, so tests never meet each other's receivers. Events are
 * captured in TaskCompletionSource objects, and Wait blocks on them.
 */
using System;
using System.Threading.Tasks;
using PlayerOOB.Helper;
using Xunit;

namespace PlayerOOB.Tests
{
    /// <summary>
    /// MessageHelper between two endpoints, as the page and the desktop app use it.
    /// </summary>
    public class MessagingTests
    {
        /// <summary>
        /// Fails the test after 10 seconds without a result; TrySetResult in the handlers keeps
        /// only the first event's result.
        /// </summary>
        private static T Wait<T>(TaskCompletionSource<T> done)
        {
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(10)), "timed out");
            return done.Task.Result;
        }

        [Fact]
        public void HandshakeWithItsDownloadsReachesTheReceiver()
        {
            string name = "test-" + Guid.NewGuid().ToString("N");
            IMessageHelper receiver = MessageHelperFactory.CreateMessageHelper();
            var received = new TaskCompletionSource<IMessage>();
            receiver.MessageReceived += (s, e) => received.TrySetResult(e.Message);
            receiver.RegisterReceiver(name);
            try
            {
                IMessageHelper sender = MessageHelperFactory.CreateMessageHelper();
                var sent = new TaskCompletionSource<bool>();
                sender.SendCompleted += (s, e) => sent.TrySetResult(true);
                // sent is set to true or false by whichever of the two events comes first.
                sender.MessageNotSended += (s, e) => sent.TrySetResult(false);
                var hand = new MessageHandWeb { User_Id = "42" };
                hand.MessageContainer.Add(new MessageDownload("42", "hash", "900", "901", "ES", "HD"));
                sender.SendMessage(name, hand);

                // The received message must keep its type, MessageHandWeb, its user id, and its
                // single download, whose content id is the fourth constructor argument.
                var message = Assert.IsType<MessageHandWeb>(Wait(received));
                Assert.Equal("42", message.User_Id);
                Assert.Equal("901", Assert.Single(message.MessageContainer.Download).Content_Id);
                Assert.True(Wait(sent));
            }
            finally
            {
                // Disposing the receiver frees the name even when an assertion fails.
                receiver.Dispose();
            }
        }

        [Fact]
        public void SendingWithNoReceiverIsNotSended()
        {
            IMessageHelper sender = MessageHelperFactory.CreateMessageHelper();
            var sent = new TaskCompletionSource<bool>();
            sender.SendCompleted += (s, e) => sent.TrySetResult(true);
            sender.MessageNotSended += (s, e) => sent.TrySetResult(false);
            sender.SendMessage("test-" + Guid.NewGuid().ToString("N"), new MessageHandOOB());
            // false means MessageNotSended fired before any SendCompleted.
            Assert.False(Wait(sent));
        }

        [Fact]
        public void SecondReceiverOnALiveNameIsAlreadyRunning()
        {
            string name = "test-" + Guid.NewGuid().ToString("N");
            IMessageHelper first = MessageHelperFactory.CreateMessageHelper();
            first.RegisterReceiver(name);
            try
            {
                IMessageHelper second = MessageHelperFactory.CreateMessageHelper();
                bool alreadyRunning = false;
                second.AlreadyRunning += (s, e) => alreadyRunning = true;
                second.RegisterReceiver(name);
                // The assertion directly after the call requires AlreadyRunning to be raised
                // before RegisterReceiver returns.
                Assert.True(alreadyRunning);
            }
            finally
            {
                first.Dispose();
            }
        }
    }
}
