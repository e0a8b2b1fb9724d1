// Stand-in for the Unity engine (UnityEngine): editor and serialisation attributes, and types the code only names (WWW, Coroutine).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    public class Coroutine { }

    // Only named: nothing is fetched.
    public class WWW { }
}
