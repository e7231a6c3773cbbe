using SelleTia;
using Java.Util;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Util;
using System;
using Android.Graphics.Drawables;
using CalmeRo.Comm;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using GradingAssistDemo.Communication;
using GradingAssistDemo.Droid;
using GradingAssistDemo.Models;
using DrataNix;
using GradingAssistDemo.Mappers;
using GradingAssistDemo.Common;
namespace CaltaNo.Comms
{
    /// <summary>
    /// Enum UiMessage
    /// </summary>
    public enum UiMessage
    {
        STATE_CHANGE = 1,
        READ = 2,
        WRITE = 3,
        DEVICE_NAME = 4,
        TOAST = 5
    }

    /// <summary>
    /// Enum BlueToothState
    /// </summary>
    public enum BlueToothState
    {
        NONE = 0,
        LISTEN = 1,
        CONNECTING = 2,
        CONNECTED = 3
    }

}
