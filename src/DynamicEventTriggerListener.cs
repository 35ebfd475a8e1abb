/*
 * A subclass of EventTriggerListener that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicEventTriggerListener : EventTriggerListener {
	
}
