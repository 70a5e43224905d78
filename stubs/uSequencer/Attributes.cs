// Stands in for uSequencer (WellFired): the attributes that name an event in the editor's menus.
// They only label the event classes.
using System;

namespace WellFired
{
    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerEventAttribute : Attribute
    {
        public string EventPath;

        public USequencerEventAttribute(string eventPath)
        {
            EventPath = eventPath;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerFriendlyNameAttribute : Attribute
    {
        public string FriendlyName;

        public USequencerFriendlyNameAttribute(string friendlyName)
        {
            FriendlyName = friendlyName;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerEventHideDurationAttribute : Attribute
    {
    }
}
