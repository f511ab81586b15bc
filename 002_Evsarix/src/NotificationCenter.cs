/*
 * Keeps, per notification name, a list of observer components, and on a post calls each one's
 * method of that name by reflection. AddObserver creates a name's list on first use and skips an
 * observer already in it. PostNotification prunes destroyed entries, then walks a copy of the
 * list, so an observer added during delivery does not break the loop. DefaultCenter is created on
 * first access and shared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Delivers notifications by name: each live observer of a name gets its method of that name
/// called, with the Notification when the method takes one, without when it takes none.
/// Destroyed observers are dropped.
/// </summary>
public class NotificationCenter
{
    static NotificationCenter defaultCenter;

    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null)
            {
                defaultCenter = new NotificationCenter();
            }
            return defaultCenter;
        }
    }

    Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public void AddObserver(Component observer, string name)
    {
        List<Component> list;
        if (!observers.TryGetValue(name, out list))
        {
            observers[name] = list = new List<Component>();
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void PostNotification(Component sender, string name)
    {
        PostNotification(new Notification(sender, name));
    }

    public void PostNotification(Component sender, string name, Hashtable data)
    {
        PostNotification(new Notification(sender, name, data));
    }

    public void PostNotification(Notification notification)
    {
        List<Component> list;
        if (!observers.TryGetValue(notification.name, out list))
        {
            return;
        }
        // Unity's overloaded equality makes destroyed components compare equal to null, so they
        // are dropped here.
        list.RemoveAll(o => o == null);
        foreach (Component observer in list.ToArray())
        {
            // Checked again because an earlier observer's method may destroy a later one.
            if (observer != null)
            {
                deliver(observer, notification);
            }
        }
    }

    static void deliver(Component observer, Notification notification)
    {
        MethodInfo plain = null;
        // Walks from the concrete type up through its base types, so private methods declared in a
        // base class are found too.
        for (Type type = observer.GetType(); type != null; type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name != notification.name)
                {
                    continue;
                }
                ParameterInfo[] args = method.GetParameters();
                if (args.Length == 1 && args[0].ParameterType.IsAssignableFrom(typeof(Notification)))
                {
                    // DoNotWrapExceptions lets the observer's own exception reach the poster
                    // unwrapped, which also stops delivery to the observers after it.
                    method.Invoke(observer, BindingFlags.DoNotWrapExceptions, null, new object[] { notification }, null);
                    return;
                }
                // Only the first parameterless match is kept, and it is called only when no method
                // of that name taking a Notification exists anywhere in the hierarchy.
                if (args.Length == 0 && plain == null)
                {
                    plain = method;
                }
            }
        }
        if (plain != null)
        {
            plain.Invoke(observer, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
