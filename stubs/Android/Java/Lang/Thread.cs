// Stand-in for the Android platform: java.lang.Thread as Mono.Android binds it.
namespace Java.Lang
{
    /// <summary>
    /// A thread that runs its Run method once started; subclasses override Run. It is a
    /// background .NET thread, so it does not keep the process alive.
    /// </summary>
    public class Thread : Object
    {
        private string _Name = "Thread";

        /// <summary>
        /// Creates an unstarted thread.
        /// </summary>
        public Thread()
        {
        }

        /// <summary>
        /// The thread's name, given to the .NET thread when it starts.
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Starts a new thread that calls Run.
        /// </summary>
        public virtual void Start()
        {
            System.Threading.Thread thread = new System.Threading.Thread(Run);
            thread.IsBackground = true;
            thread.Name = _Name;
            thread.Start();
        }

        /// <summary>
        /// The thread's work; does nothing unless overridden.
        /// </summary>
        public virtual void Run()
        {
        }
    }
}
