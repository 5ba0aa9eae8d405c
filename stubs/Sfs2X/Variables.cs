// Stand-in for the SmartFox client library: user, room and buddy variables (a name and a typed value).
using System;

namespace Sfs2X.Entities.Variables
{
    public class UserVariable
    {
        public string Name { get; internal set; }
        public object Value { get; internal set; }

        public int GetIntValue() { return Value == null ? 0 : Convert.ToInt32(Value); }
        public double GetDoubleValue() { return Value == null ? 0 : Convert.ToDouble(Value); }
        public string GetStringValue() { return Value as string; }
        public bool GetBoolValue() { return Value is bool b && b; }
    }

    public class RoomVariable : UserVariable { }

    public class BuddyVariable : UserVariable { }
}
