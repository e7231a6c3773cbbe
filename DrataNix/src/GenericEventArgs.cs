/*
 * Event-argument classes that carry one or two typed values, set once in the constructor and
 * read-only outside the class. IWifiInfo's SSID status event uses the single-value form with a
 * bool.
 */
using System;

namespace DrataNix
{
public class GenericEventArgs<T> : EventArgs
{
    public T EventData { get; private set; }

    public GenericEventArgs(T EventData)
    {
        this.EventData = EventData;
    }
}


//------------------------------------------------------------------------------------

public class GenericEventArgs<T1, T2> : EventArgs
{
    public T1 EventData1 { get; private set; }
    public T2 EventData2 { get; private set; }

    public GenericEventArgs(T1 EventData1, T2 EventData2)
    {
        this.EventData1 = EventData1;
        this.EventData2 = EventData2;
    }
}
}
