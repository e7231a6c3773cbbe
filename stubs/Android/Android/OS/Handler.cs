// Stand-in for the Android platform: Android.OS.Handler of Mono.Android.
namespace Android.OS
{
    /// <summary>
    /// Sends messages to the UI thread's queue; subclasses handle them in HandleMessage, which
    /// runs on the UI thread.
    /// </summary>
    public class Handler : Java.Lang.Object
    {
        private readonly Looper _Looper;

        /// <summary>
        /// Creates a handler on the main looper, the stand-in's only one.
        /// </summary>
        public Handler()
        {
            _Looper = Looper.MainLooper;
        }

        /// <summary>
        /// Handles a message sent to this handler; does nothing unless overridden.
        /// </summary>
        public virtual void HandleMessage(Message msg)
        {
        }

        /// <summary>
        /// A message with the given code, targeted at this handler.
        /// </summary>
        public Message ObtainMessage(int what)
        {
            return new Message(this) { What = what };
        }

        /// <summary>
        /// A message with the given code and arguments, targeted at this handler.
        /// </summary>
        public Message ObtainMessage(int what, int arg1, int arg2)
        {
            return new Message(this) { What = what, Arg1 = arg1, Arg2 = arg2 };
        }

        /// <summary>
        /// A message with the given code, arguments and object, targeted at this handler.
        /// </summary>
        public Message ObtainMessage(int what, int arg1, int arg2, Java.Lang.Object obj)
        {
            return new Message(this) { What = what, Arg1 = arg1, Arg2 = arg2, Obj = obj };
        }

        /// <summary>
        /// Queues the message for HandleMessage on the UI thread; returns true.
        /// </summary>
        public bool SendMessage(Message msg)
        {
            msg.Target = this;
            _Looper.Post(() => HandleMessage(msg), 0);
            return true;
        }
    }
}
