using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SocketIOClient;
using SocketIOClient.Messages;

namespace Dorrefen
{
	/// <summary>
	/// Wraps the SocketIO client. Its callbacks run on the socket's own thread and only enqueue
	/// messages. A coroutine on the main thread drains the queue, so all Unity-side handlers run on
	/// the main thread.
	/// </summary>
	public class WebSocketLibAdapter
	{
		public delegate void WebSocketJsonMessageDelegate (string eventName, string jsonString);

		public delegate void WebSocketEventDelegate (string eventName);

		public WebSocketJsonMessageDelegate onSocketJsonMessage;

		public WebSocketEventDelegate onSocketEvent;

		// client socket
		protected MonoBehaviour parent;

		protected string url;

		protected SocketIOClient.Client socket;

		public Queue<SocketIOClient.Messages.IMessage> messageQueue;

		protected object lockObjectQueue;

		/// <summary>
		/// Counts Disconnect messages since the last connect and is compared to the client's
		/// built-in retry limit.
		/// </summary>
		protected int connectRetryCounter;

		protected DateTime lastReconnectTry = DateTime.Now;

		// state of the queue loop coroutinue
		protected bool active = false;

		protected bool connected = false;

		public WebSocketLibAdapter (MonoBehaviour parent, string url)
		{
			this.url = url;
			this.parent = parent;
			// needed for the synchronous execution on our thread
			this.messageQueue = new Queue<SocketIOClient.Messages.IMessage> ();
			this.lockObjectQueue = new object ();
		}

		/// <summary>
		/// A Connect while the adapter is active does nothing: a lost connection is taken up by
		/// the socket's own retries and then by the event loop's reconnect.
		/// </summary>
		public void Connect ()
		{
			if (active) {
				return;
			}
			active = true;
			CreateAndConnectSocket ();
			parent.StartCoroutine (CoroutinueEventLoopMainThread ());
		}

		protected void CreateAndConnectSocket ()
		{
			socket = new SocketIOClient.Client (url);			
			socket.Message += OnWebSocketMessageOwnThread;
			socket.SocketConnectionClosed += OnWebSocketConnectionClosedOwnThread;
			socket.ConnectionRetryAttempt += OnWebSockeConnectionRetryAttemptOwnThread;
			socket.Error += OnWebSocketErrorOwnThread;
			
			// Resets the flag before connecting. Only a Connect message that comes through the
			// queue sets it back to true.
			connected = false;
			socket.Connect ();
		}

		protected void CloseAndDisposeSocket ()
		{
			if (socket != null) {
				socket.Message -= OnWebSocketMessageOwnThread;
				socket.SocketConnectionClosed -= OnWebSocketConnectionClosedOwnThread;
				socket.ConnectionRetryAttempt -= OnWebSockeConnectionRetryAttemptOwnThread;
				socket.Error -= OnWebSocketErrorOwnThread;
				socket.Close ();
				socket.Dispose ();
				
				socket = null;
				connected = false;
			}
		}

		/// <summary>
		/// Setting active to false ends the coroutine loop at its next iteration.
		/// </summary>
		public void CloseAndDisponse ()
		{
			CloseAndDisposeSocket ();
			active = false;
		}

		public void SendToServer (string eventName, object eventData)
		{
			// Messages sent while no socket exists are dropped, not buffered.
			if (socket != null) {
				socket.Emit (eventName, eventData);
			}
		}

		protected void TryToReconnect ()
		{
			lastReconnectTry = DateTime.Now;
			if (socket == null || !socket.IsConnected) {
				// SocketIOClient already has a retry connection logic built in, 
				// but there is not way to regain control, 
				// if the last retry fails and perhaps even give it all to first page
				// (possible later as an improvement)
				// thus we stop there retry and create a new socket from scratch
				connectRetryCounter = 0;
				CloseAndDisposeSocket ();
				CreateAndConnectSocket ();
			}
		}
		
		protected IEnumerator CoroutinueEventLoopMainThread ()
		{
			var newEvents = new CustomList<SocketIOClient.Messages.IMessage> ();
			while (active) {
				// only when there are events to process, we lock the queue
				// we do not know, how much events are sent to this event loop
				// thus we dequeue all into a newEvents list
				if (messageQueue.Count > 0) {
					lock (lockObjectQueue) {
						while (messageQueue.Count > 0) {
							newEvents.Add (messageQueue.Dequeue ());
						}
					}
					
					foreach (var newEvent in newEvents) {
						// try to detect disconnects
						if (newEvent.MessageType == SocketIOMessageTypes.Disconnect) {
							connectRetryCounter++;
							var oldState = connected;
							connected = false;
							// Pushes the next reconnect out while the built-in retries are still
							// running. This keeps our own rebuild from starting before they are
							// used up.
							if (connectRetryCounter <= socket.RetryConnectionAttempts) {
								lastReconnectTry = DateTime.Now;
							}
							if (oldState != connected) {
								// Invoked without a null check, unlike the connect case below.
								onSocketEvent.Invoke (WebSocketLibEvent.DISCONNECT_EVENT);
							}
						}
						// try to detect connects
						if (newEvent.MessageType == SocketIOMessageTypes.Connect) {
							// If no listener is set, connected stays false, and the loop keeps
							// rebuilding the socket every 30 seconds.
							if (onSocketEvent != null) {
								connectRetryCounter = 0;
								connected = true;
								onSocketEvent.Invoke (WebSocketLibEvent.CONNECT_EVENT);
							}
						}
						// messages are jsons => parse them
						if (newEvent.MessageType == SocketIOMessageTypes.Event) {
							if (newEvent.Json != null && newEvent.Json.args != null) {
								if (onSocketJsonMessage != null) {
									onSocketJsonMessage (newEvent.Json.name, newEvent.MessageText);
								}
							}
						}
					}
					newEvents.Clear ();
				}
				
				// if not connected try to reconnect
				if (!connected && DateTime.Now > lastReconnectTry.AddSeconds (30)) {
					TryToReconnect ();
				}
				
				// Polls every 0.1 s while connected and every 2 s while disconnected.
				if (connected) {
					yield return new WaitForSeconds (0.1f);
				} else {
					yield return new WaitForSeconds (2f);
				}
			}
			yield return new WaitForSeconds (0.1f);
		}
		
		protected void OnWebSockeConnectionRetryAttemptOwnThread (object sender, EventArgs e)
		{
			lock (lockObjectQueue) {
				messageQueue.Enqueue (new DisconnectMessage ());
			}
		}
		
		protected void OnWebSocketConnectionClosedOwnThread (object sender, EventArgs e)
		{
			lock (lockObjectQueue) {
				messageQueue.Enqueue (new DisconnectMessage ());
			}
		}
		
		protected void OnWebSocketErrorOwnThread (object sender, ErrorEventArgs error)
		{
		}
		
		protected void OnWebSocketMessageOwnThread (object sender, MessageEventArgs e)
		{
			lock (lockObjectQueue) {
				messageQueue.Enqueue (e.Message);
			}
		}
	}
}
