using System;

namespace Torrimex.Navsuite.EventMediatorInterface
{
	/// <summary>
	/// Marks a method that the event mediator calls with the events of the given type.
	/// </summary>
	public class EventHandlerAttribute : Attribute
	{
		/// <summary>
		/// Publish compares EventType with the event's exact runtime type, so a handler for a base
		/// type gets no derived events.
		/// </summary>
		public EventHandlerAttribute(Type prEventType)
		{
			EventType = prEventType;
		}

		public Type EventType { get; private set; }
	}
}
