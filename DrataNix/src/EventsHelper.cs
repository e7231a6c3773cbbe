/*
 * Extension that calls each subscriber of a delegate in turn with the given sender and arguments,
 * doing nothing for a null delegate. Calls are late-bound through DynamicInvoke, and an exception
 * from one subscriber stops the rest.
 */
using System;

namespace DrataNix
{
    public static class EventsHelper
    {
        public static void Fire(this Delegate del, object sender, EventArgs e)
        {
            if (del == null)
            {
                return;
            }

            Delegate[] subscribers = del.GetInvocationList();
            foreach (Delegate d in subscribers)
            {
                d.DynamicInvoke(new Object[] { sender, e });
            }
        }
    }
}
