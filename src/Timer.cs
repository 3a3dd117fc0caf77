using System;

using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Lives on the root game object so Unity's InvokeRepeating can drive the timer.
	/// </summary>
	public class TimerInternComponent : MonoBehaviour  // grrr unity funktionert so nur wenn unity-Componnente , ein Object wäre doch viel schöner als ein GameObject --> dann kann man das lösen , siehe package-save-Manager-Warten Variante Loader , der arbeitet mit Coroutinen lässt sich so sicher nciht händlen
	{
		public Timer.TimerEventDelegate callBackToParent ;

		protected void InternalIntervalFunction()
		{
			// Passes null; Timer replaces it with itself before calling onTimer.
			callBackToParent(null) ; 
		}
	}
	
	/**
	 * Der Timer macht intern nichts weiter als eine Coroutine anzuwerfen die künstlich eine schleife bildet die in where yield return new WaitForSeconds(delayInSeconds) ist
	 * danach wird er neu angwöeorfen und wieder ausgelöst 
	 * 
	 * Wenn man in dieser callback-Funktion wieder natürlich den Timer mit Stop stoppt und mit neuer Intervallzeit neu startet , so ist das natürlich immer auch möglich
	 * 
	 * Allerdings wäre das auch mit Timer möglich , ist aber dennoch etwas bedenklich , da somit der Timer ein anderes Laufzeitverhalten aufweist
	 * Darum versuche ich bisher vonInterval auf event umzusteigen um ein getestetes sauberes Methodenverhaltne zu haben  
	 */
	public class Timer
	{
		protected float _delayInSeconds ;
		public float delayInSeconds 
		{
			get { return _delayInSeconds ; }  
			// Changing the delay on a running timer restarts the interval, so the next tick is a
			// full new delay away.
			set {
				if (_delayInSeconds != value)
				{
					_delayInSeconds = value ;
					if (internComponent != null)
					{
						internComponent.CancelInvoke();
						internComponent.InvokeRepeating ("InternalIntervalFunction", _delayInSeconds, _delayInSeconds);
					}
				} 		
			}
		}
		

		public delegate void TimerEventDelegate (Timer sendingTimer);		
		public TimerEventDelegate onTimer ;
		
		protected TimerInternComponent internComponent ;
		/// <summary>
		/// Shared by all timers; InitRootGameObject must be called before any Start.
		/// </summary>
		protected static GameObject rootGameObject = null ;
		
		protected void onTimerInternFunction(Timer notSetValue)
		{
			if (onTimer != null)
			{
				onTimer(this)  ;
			}
		}
		
		/**
		 * wichtig um dem Timer einen Container zu geben 
		 * hier wird einfach ein statischer container gewählt ,am besten aber ist es einen Container auf der Stage zu starten
		 */
		public static void InitRootGameObject(GameObject timerRootGameObject)
		{
			rootGameObject = timerRootGameObject ;
		}
		
		/// <summary>
		/// timerName is not used.
		/// </summary>
		public Timer(float delayInSeconds , string timerName = null)
		{
			_delayInSeconds = delayInSeconds ;
		}

		public bool IsRunning()
		{
			return internComponent != null ;
		}
		
		public void Start()  // von mir aus in Start umbenennen , das hӕtte aber potentiell zu Konflikten führen können bzgl. Vererbung
		{
			// Starting a running timer does nothing.
			if (internComponent != null)
			{
				return ;
			}
			
			internComponent = rootGameObject.AddComponent<TimerInternComponent>() ;
			internComponent.callBackToParent += onTimerInternFunction ;
			// The first tick comes after one full delay, then every delay.
			internComponent.InvokeRepeating ("InternalIntervalFunction", _delayInSeconds, _delayInSeconds);			
		}
		
		public void Stop()
		{
			if (internComponent == null)
			{
				return ;
			}
			
			// Cancels before destroying, because Destroy only takes effect at the end of the frame
			// and a tick could still fire.
			internComponent.CancelInvoke();
			
			GameObject.Destroy(internComponent);
			internComponent = null ;
		}
	}
}
