using System;
using System.Collections.Generic;
using System.Reflection;

using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediator
{
	/// <summary>
	/// Hands a published event to the subscribers' methods marked with its type, its properties as their arguments.
	/// </summary>
	public static class EventMediatorFacade
	{
		private static List<object> _Subscribers = new List<object>();
		private const BindingFlags _Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;

		public static void Subscribe(object prSubscriber)
		{
			_Subscribers.Add(prSubscriber);
		}

		public static void Publish(EventArgs prEvent)
		{
			Type eventType = prEvent.GetType();
			foreach (object subscriber in _Subscribers)
			{
				foreach (MethodInfo method in subscriber.GetType().GetMethods(_Members))
				{
					EventHandlerAttribute attribute = (EventHandlerAttribute)Attribute.GetCustomAttribute(method, typeof(EventHandlerAttribute));
					if (attribute != null && attribute.EventType == eventType)
					{
						method.Invoke(subscriber, Array.ConvertAll(method.GetParameters(), p => eventType.GetProperty(p.Name, _Members).GetValue(prEvent, null)));
					}
				}
			}
		}
	}
}
