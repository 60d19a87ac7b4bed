// Stand-in for NGUI's EventDelegate: a callback kept in a List<EventDelegate> (UIButton.onClick, tween
// onFinished...). Execute runs a list in order; an entry marked oneShot is removed after it has run.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;
    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    // A Callback compares with the one held.
    public override bool Equals(object obj)
    {
        if (obj is Callback c) return mCallback != null && mCallback.Equals(c);
        return ReferenceEquals(obj, this);
    }

    public override int GetHashCode() { return mCallback == null ? 0 : mCallback.GetHashCode(); }

    // Runs every entry; a callback may change the list while it runs (remove itself, clear, add).
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate d = list[i];
            if (d == null) { i++; continue; }
            d.Execute();
            if (i >= list.Count || !ReferenceEquals(list[i], d)) continue;
            if (d.oneShot) list.RemoveAt(i); else i++;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    // A callback already in the list is not added twice; the existing entry is returned.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(callback)) return d;
        EventDelegate n = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(n);
        return n;
    }
}
