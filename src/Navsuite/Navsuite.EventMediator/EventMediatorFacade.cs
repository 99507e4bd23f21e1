/*
 * Keeps subscribers in a list, and Publish uses reflection to call each public subscriber method
 * whose EventHandlerAttribute names exactly the event's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediator
{
	/// <summary>
	/// Hands a published event to the subscribers' methods marked with its type, its properties as arguments.
	/// </summary>
	public static class EventMediatorFacade
	{
		private static List<object> _Subscribers = new List<object>();

		public static void Subscribe(object prSubscriber)
		{
			_Subscribers.Add(prSubscriber);
		}

		public static void Publish(EventArgs prEvent)
		{
			Type eventType = prEvent.GetType();
			foreach (object subscriber in _Subscribers)
			{
				foreach (MethodInfo method in subscriber.GetType().GetMethods())
				{
					EventHandlerAttribute attribute = method.GetCustomAttribute<EventHandlerAttribute>();
					if (attribute != null && attribute.EventType == eventType)
					{
						// One argument is passed per public property of the event, so the
						// handler's parameters must match them in count and type or Invoke throws.
						method.Invoke(subscriber, Array.ConvertAll(eventType.GetProperties(), p => p.GetValue(prEvent, null)));
					}
				}
			}
		}
	}
}
