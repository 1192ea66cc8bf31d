/*
 * Ties a step to a named event found by reflection from className and eventName. A handler bound
 * to EndTutorialStep is built once in Start. It is subscribed when the step starts and
 * unsubscribed with the same delegate when the step ends.
 */
using System.Reflection;
using UnityEngine;

public class TutorialOnEvent : Tutorial
{
    public string className;
    public string eventName;
    public string fieldCheckName;
    public string fieldValue;
    public GameObject mask;
    private System.Type type;
    private EventInfo eventInfo;
    private FieldInfo fieldInfo;
    private object[] eventHandlerArgs;

    private void Start()
    {
        // className must resolve through Type.GetType and name a public event, and the event's
        // handler type must fit a method that takes no parameters and returns void.
        type = System.Type.GetType(className);
        eventInfo = type.GetEvent(eventName);
        if (!string.IsNullOrEmpty(fieldCheckName))
        {
            fieldInfo = type.GetField(fieldCheckName);
        }
        var handlerType = eventInfo.EventHandlerType;
        MethodInfo eventHandlerRunTutorial = GetType().GetMethod("EndTutorialStep",
        BindingFlags.Instance | BindingFlags.NonPublic);
        var eventHandler = System.Delegate.CreateDelegate(handlerType, this, eventHandlerRunTutorial);
        eventHandlerArgs = new System.Delegate[] { eventHandler };

        onTutorialStart += () => {
            MethodInfo addHandler = eventInfo.GetAddMethod();
            // Invoking the accessor with a null target requires the event to be static.
            addHandler.Invoke(null, eventHandlerArgs);
            if (mask)
            {
                mask.SetActive(true);
            }
        };
        onTutorialEnd += () => {
            MethodInfo addHandler = eventInfo.GetRemoveMethod();
            addHandler.Invoke(null, eventHandlerArgs);
            if (mask)
            {
                mask.SetActive(false);
            }
        };
    }

    public override void Check()
    {
    }

    private void EndTutorialStep()
    {
        // When a field is configured, it must be a static string field whose value equals
        // fieldValue at the moment the event fires.
        if (string.IsNullOrEmpty(fieldCheckName) || (string)fieldInfo.GetValue(null) == fieldValue)
        {
            base.Check();
        }
    }
}
