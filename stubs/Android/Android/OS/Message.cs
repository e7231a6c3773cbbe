// Stand-in for the Android platform: Android.OS.Message of Mono.Android.
namespace Android.OS
{
    /// <summary>
    /// A message for a Handler: a code, two integer arguments, an object and a bundle of data.
    /// </summary>
    public sealed class Message : Java.Lang.Object
    {
        private Bundle _Data;

        internal Message(Handler target)
        {
            Target = target;
        }

        /// <summary>
        /// The handler that receives the message.
        /// </summary>
        internal Handler Target { get; set; }

        /// <summary>
        /// The message code.
        /// </summary>
        public int What { get; set; }

        /// <summary>
        /// The first integer argument.
        /// </summary>
        public int Arg1 { get; set; }

        /// <summary>
        /// The second integer argument.
        /// </summary>
        public int Arg2 { get; set; }

        /// <summary>
        /// The object argument.
        /// </summary>
        public Java.Lang.Object Obj { get; set; }

        /// <summary>
        /// The data bundle; an empty one is created when first read, as on Android.
        /// </summary>
        public Bundle Data
        {
            get
            {
                if (_Data == null)
                {
                    _Data = new Bundle();
                }
                return _Data;
            }
            set
            {
                _Data = value;
            }
        }

        /// <summary>
        /// Sends the message to its target handler.
        /// </summary>
        public void SendToTarget()
        {
            Target.SendMessage(this);
        }
    }
}
