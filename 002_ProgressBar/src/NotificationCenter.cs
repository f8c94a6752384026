using System;
using System.Collections.Generic;

/// <summary>
/// 通知消息: the name it was posted under and the object it carries.
/// </summary>
public class Notification
{
    public string Name { get; private set; }
    public object Object { get; private set; }
    public object UserInfo { get; private set; }

    public Notification(string name, object obj, object userInfo)
    {
        Name = name;
        Object = obj;
        UserInfo = userInfo;
    }
}

/// <summary>
/// 通知中心: observers register a handler under a name, PostNotification calls every handler of
/// that name. An observer has at most one handler per name, since panels register again each time
/// they are reactivated.
/// </summary>
public class NotificationCenter
{
    private static NotificationCenter _instance;

    private class Observer
    {
        public object target;
        public Action<Notification> handler;
        public string name;
    }

    private List<Observer> _observers = new List<Observer>();

    public static NotificationCenter GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NotificationCenter();
        }
        return _instance;
    }

    /// <summary>
    /// Registering the same observer for the same name again replaces its handler.
    /// </summary>
    public void AddObserver(object observer, Action<Notification> handler, string name)
    {
        Observer old = _observers.Find(o => o.target == observer && o.name == name);
        if (old != null)
        {
            old.handler = handler;
            return;
        }
        _observers.Add(new Observer { target = observer, handler = handler, name = name });
    }

    /// <summary>
    /// 移除该对象的所有监听
    /// </summary>
    public void RemoveObserver(object observer)
    {
        _observers.RemoveAll(o => o.target == observer);
    }

    public void PostNotification(string name, object obj)
    {
        // Destroyed components are dropped. Handlers may add or remove observers, so a copy is
        // walked.
        _observers.RemoveAll(o => o.target is UnityEngine.Object && (UnityEngine.Object)o.target == null);
        Notification notification = new Notification(name, obj, null);
        foreach (Observer o in _observers.FindAll(x => x.name == name))
        {
            o.handler(notification);
        }
    }
}
