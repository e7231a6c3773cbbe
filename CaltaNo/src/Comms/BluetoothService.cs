using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using Android.OS;
using Android.Bluetooth;
using Android.Util;
using Android.Runtime;
using Android.Content;

using Java.Util;
using Java.IO;
using Java.Lang;

using IOException = Java.IO.IOException;
using Thread = Java.Lang.Thread;
using SelleTia;
using Android.App;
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
	/// This class does all the work for setting up and managing Bluetooth
	/// connections with other devices. It has a thread for connecting with
	/// a device, and a thread for performing data transmissions when connected.
	/// </summary>
    public class BluetoothService
    {
        private const string TAG = "BluetoothService";
        private const bool Debug = true;
        private const string NAME = "BluetoothService";
       
        protected BluetoothAdapter _Adapter;
        protected Handler _Handler;
        protected ConnectThread connectThread;
        private ConnectedThread connectedThread;
        protected BlueToothState _State;

		/// <summary>
		/// The context argument is not used. All state reports go out through the handler.
		/// </summary>
		public BluetoothService(Context context, Handler handler)
		{
            _Adapter = BluetoothAdapter.DefaultAdapter;
			_State = BlueToothState.NONE;
            _Handler = handler;
		}

		/// <summary>
		/// Sets the state of the connection.
		/// </summary>
		/// <param name="state">The current connection state.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
		private void SetState(BlueToothState state)
		{
			Log.Debug(TAG, "setState() " + _State + " -> " + state);
			this._State = state;
            // Every state change is posted to the UI handler as STATE_CHANGE with the new state in
            // arg1.
            _Handler.ObtainMessage((int)UiMessage.STATE_CHANGE, (int)state, -1).SendToTarget();

		}

		/// <summary>
		/// Return the current connection state.
		/// </summary>
		/// <returns>The current connection state.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
		public BlueToothState GetState()
		{
			return _State;
		}

		/// <summary>
		/// Cancel any thread attempting or running a connection.
		/// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
		public void Start()
		{
			Log.Debug(TAG, "start");


			// Cancel any thread attempting to make a connection
			if (connectThread != null)
			{
				connectThread.Cancel();
				connectThread = null;
			}

			// Cancel any thread currently running a connection
			if (connectedThread != null)
			{
				connectedThread.Cancel();
				connectedThread = null;
			}

		}

		/// <summary>
		/// Start the ConnectThread to initiate a connection to a remote device.
		/// </summary>
		/// <param name="device">The BluetoothDevice to connect</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Connect(BluetoothDevice device)
		{
			Log.Debug(TAG, "connect to: " + device);

			// Cancel any thread attempting to make a connection
			if (_State == BlueToothState.CONNECTING)
			{
				if (connectThread != null)
				{
					connectThread.Cancel();
					connectThread = null;
				}
			}

			// Cancel any thread currently running a connection
			if (connectedThread != null)
			{
				connectedThread.Cancel();
				connectedThread = null;
			}
			// Start the thread to connect with the given device
			connectThread = new ConnectThread(device, this);
			connectThread.Start();
			SetState(BlueToothState.CONNECTING);
		}

		/// <summary>
		/// Start the ConnectedThread to begin managing a Bluetooth connection
		/// </summary>
		/// <param name="socket">The BluetoothSocket on which the connection was made</param>
		/// <param name="device">The BluetoothDevice that has been connected</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Connected(BluetoothSocket socket, BluetoothDevice device)
		{

			Log.Debug(TAG, "connected");

			// Cancel the thread that completed the connection
			if (connectThread != null)
			{
				connectThread.Cancel();
				connectThread = null;
			}

			// Cancel any thread currently running a connection
			if (connectedThread != null)
			{
				connectedThread.Cancel();
				connectedThread = null;
			}
			//Start thec thread to manage the connection and perform transmission
			connectedThread = new ConnectedThread(socket, this);
			connectedThread.Start();

			//Send Device name back to UI Activity
			var msg = _Handler.ObtainMessage((int)UiMessage.DEVICE_INFORMATION);
			var bundle = new Bundle();
			bundle.PutString(UiMessage.DEVICE_NAME.ToString(), device.Name);
			msg.Data = bundle;
			_Handler.SendMessage(msg);

			// Set after the device-name message, so the UI receives the name before the CONNECTED
			// state change.
			SetState(BlueToothState.CONNECTED);

		}

		/// <summary>
		/// Stop all threads
		/// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Stop()
		{
			Log.Debug(TAG, "stop");

			if (connectThread != null)
			{
				connectThread.Cancel();
				connectThread = null;
			}

			if (connectedThread != null)
			{
				connectedThread.Cancel();
				connectedThread = null;
			}

			SetState(BlueToothState.NONE);
		}

		/// <summary>
		/// Write to the ConnectedThread in an unsynchronized manner
		/// </summary>
		/// <param name="out">The bytes that need to be sent through the network</param>
		public void Write(byte[] @out)
		{
			// Create temporary object
			ConnectedThread r;
			// Synchronize a copy of the ConnectedThread
			lock (this)
			{
				if (_State != BlueToothState.CONNECTED)
				{
					// Writes while not connected are dropped without any notice.
					return;
				}
				r = connectedThread;
			}
			// Perform the write unsynchronized
			r.Write(@out);
		}

		/// <summary>
		/// Indicate that the connection attempt failed and notify the UI Activity.
		/// </summary>
		private void ConnectionFailed()
		{

			//Send a failure message back to the Activity
			var msg = _Handler.ObtainMessage((int)UiMessage.CONNECTION_FAILED);
			var bundle = new Bundle();
			bundle.PutString(UiMessage.TOAST.ToString(), "Unable to connect device");
			msg.Data = bundle;

			_Handler.SendMessage(msg);
			SetState(BlueToothState.NONE);
		}

		/// <summary>
		/// Indicate that the connection was lost and notify the UI Activity.
		/// </summary>
		public void ConnectionLost()
		{
			//Send a failure message back to the Activity
			var msg = _Handler.ObtainMessage((int)UiMessage.CONNECTION_FAILED);
			var bundle = new Bundle();
			bundle.PutString(UiMessage.TOAST.ToString(), "Device connection Terminated");
			msg.Data = bundle;
			_Handler.SendMessage(msg);

			// A link that drops while connected leaves the service not connected, so writes stop
			// and the dead thread is let go.
			lock (this)
			{
				if (_State == BlueToothState.CONNECTED)
				{
					connectedThread = null;
					SetState(BlueToothState.NONE);
				}
			}
		}


		/// <summary>
		/// This thread runs while attempting to make an outgoing connection
		/// with a device. It runs straight through; the connection either
		/// succeeds or fails.
		/// </summary>
		protected class ConnectThread : Thread
		{
			private BluetoothSocket _Socket;
			private BluetoothDevice _Device;
            private BluetoothService _Service;

			public ConnectThread(BluetoothDevice device, BluetoothService service)
			{
				try
				{
					if (device == null) Log.Debug(TAG, "ConnectThread: Device is null");
					if (service == null) Log.Debug(TAG, "ConnectThread: Service is null");
					// Get a BluetoothSocket for a connection with the
					// given BluetoothDevice
					_Device = device;
					_Service = service;

					BluetoothSocket tmp = null;
					{
							// Uses the first service UUID the device reports, or the Serial Port
							// Profile's when the device has no cached UUIDs.
							tmp = device.CreateRfcommSocketToServiceRecord(device.GetUuids()?.FirstOrDefault()?.Uuid ?? UUID.FromString("00001101-0000-1000-8000-00805F9B34FB"));
					}
					_Socket = tmp;

					Log.Debug(TAG, "BlueTooth:ConnectThread Cleared");
				}
				catch (IOException e)
				{
					Log.Error(TAG, "create() failed", e);
				}
			}

			public override void Run()
			{
				Log.Info(TAG, "BEGIN mConnectThread");
				Name = "ConnectThread";

				// Always cancel discovery because it will slow down a connection
				_Service._Adapter.CancelDiscovery();

				// Make a connection to the BluetoothSocket
				try
				{
					// This is a blocking call and will only return on a
					// successful connection or an exception. A socket that could not be
					// created fails as a failed connection does.
					if (_Socket == null) throw new IOException("socket not created");
					_Socket.Connect();
				}
				catch (IOException)
				{
					// Close the socket
					_Service.ConnectionFailed();
					try
					{
						_Socket?.Close();
					}
					catch (IOException e2)
					{
						Log.Error(TAG, "unable to close() socket during connection failure", e2);
					}
					// Reset the service's connection threads
					_Service.Start();
					return;
				}

				// Reset the ConnectThread because we're done
				lock (this)
				{
					_Service.connectThread = null;
				}

				// Start the connected thread
				_Service.Connected(_Socket, _Device);
			}

			public void Cancel()
			{
				try
				{
					_Socket?.Close();
				}
				catch (IOException e)
				{
					Log.Error(TAG, "close() of connect socket failed", e);
				}
			}
		}

		/// <summary>
		/// This thread runs during a connection with a remote device.
		/// It handles all incoming and outgoing transmissions.
		/// </summary>
		private class ConnectedThread : Thread
		{
			private BluetoothSocket _Socket;
			private Stream _InStream;
			private Stream _OutStream;
			private BluetoothService _Service;

			public ConnectedThread(BluetoothSocket socket, BluetoothService service)
			{
				Log.Debug(TAG, "create ConnectedThread: ");
				_Socket = socket;
				_Service = service;

				Stream tmpIn = null;
				Stream tmpOut = null;

				// Get the BluetoothSocket input and output streams
				try
				{
					tmpIn = socket.InputStream;
					tmpOut = socket.OutputStream;
				}
				catch (IOException e)
				{
					Log.Error(TAG, "temp sockets not created", e);
				}

				_InStream = tmpIn;
				_OutStream = tmpOut;
			}

			public override void Run()
			{
				Log.Info(TAG, "BEGIN mConnectedThread");
				// One buffer is reused for every read and passed to the handler by reference. A
				// later read can overwrite it before the UI handles the message, so the receiver
				// should copy the first arg1 bytes.
				var buffer = new byte[1024];

				// Keep listening to the InputStream while connected
				while (true)
				{
					try
					{
						// Read from the InputStream
						var bytes = _InStream.Read(buffer, 0, buffer.Length);
						// Send the obtained bytes to the UI Activity
                        _Service._Handler.ObtainMessage((int)UiMessage.READ_DATA, bytes, -1, buffer)
								.SendToTarget();

					}
					catch (System.Exception e) when (e is IOException || e is System.IO.IOException)
					{
						Log.Error(TAG, "disconnected: " + e.Message);
						_Service.ConnectionLost();
						break;
					}
				}
			}

			/// <summary>
			///  Write to the connected OutStream.
			/// </summary>
			/// <param name="buffer">The bytes to write</param>
			public void Write(byte[] buffer)
			{
				try
				{
					_OutStream.Write(buffer, 0, buffer.Length);

					// Share the sent message back to the UI Activity
                    _Service._Handler.ObtainMessage((int)UiMessage.SEND_DATA, -1, -1, buffer)
							.SendToTarget();
				}
				catch (System.Exception e) when (e is IOException || e is System.IO.IOException)
				{
					Log.Error(TAG, "Exception during write: " + e.Message);
				}
			}

			public void Cancel()
			{
				try
				{
					_Socket.Close();
				}
				catch (IOException e)
				{
					Log.Error(TAG, "close() of connect socket failed", e);
				}
			}
		}
	}

    /// <summary>
    /// Enum UiMessage
    /// </summary>
    public enum UiMessage
    {
        STATE_CHANGE = 1,
        READ = 2,
        WRITE = 3,
        DEVICE_NAME = 4,
        TOAST = 5,

        // The service posts and MainActivity2's handler reads the same messages under these names.
        READ_DATA = READ, SEND_DATA = WRITE, DEVICE_INFORMATION = DEVICE_NAME, CONNECTION_FAILED = TOAST,
        MESSAGE_STATE_CHANGE = STATE_CHANGE, MESSAGE_READ = READ, MESSAGE_WRITE = WRITE, MESSAGE_DEVICE_NAME = DEVICE_NAME, MESSAGE_TOAST = TOAST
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
