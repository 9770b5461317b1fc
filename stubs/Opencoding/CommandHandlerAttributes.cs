// Stand-in for the attributes of Opencoding's in-game console (Opencoding.CommandHandlerSystem).
using System;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandHandlerAttribute : Attribute
    {
        public string Description { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class AutocompleteAttribute : Attribute
    {
        /// <summary>
        /// Both arguments are ignored here, so no suggestions come from them, unlike the console,
        /// which offers autocomplete values from that method.
        /// </summary>
        public AutocompleteAttribute(Type type, string methodName)
        {
        }
    }
}
