// Stand-in for Opencoding's in-game console (Opencoding.CommandHandlerSystem): registers [CommandHandler] methods and runs typed command lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Opencoding.CommandHandlerSystem.Handlers;
using UnityEngine;

namespace Opencoding.CommandHandlerSystem
{
    public static class CommandHandlers
    {
        private class Command
        {
            public object target;
            public MethodInfo method;
            public string description;
        }

        private static readonly Dictionary<string, Command> commands =
            new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);

        static CommandHandlers()
        {
            RegisterCommandHandlers(new BuiltInCommandHandlers());
        }

        public static void RegisterCommandHandlers(object obj)
        {
            foreach (MethodInfo method in obj.GetType().GetMethods())
            {
                CommandHandlerAttribute attribute = method.GetCustomAttribute<CommandHandlerAttribute>();
                if (attribute == null) continue;

                commands[method.Name] = new Command
                {
                    target = obj,
                    method = method,
                    description = attribute.Description
                };
            }
        }

        public static void UnregisterCommandHandlers(object obj)
        {
            foreach (string name in commands.Where(c => ReferenceEquals(c.Value.target, obj)).Select(c => c.Key).ToList())
            {
                commands.Remove(name);
            }
        }

        // Runs a typed line "Name arg1 arg2"; double quotes group an argument that holds spaces.
        public static bool Execute(string line)
        {
            List<string> tokens = Tokenize(line);
            if (tokens.Count == 0) return false;

            Command command;
            if (!commands.TryGetValue(tokens[0], out command))
            {
                Debug.LogError("Unknown command '" + tokens[0] + "'. Type 'help' for a list of commands.");
                return false;
            }

            ParameterInfo[] parameters = command.method.GetParameters();
            int given = tokens.Count - 1;
            int required = parameters.Count(p => !p.HasDefaultValue);
            if (given < required || given > parameters.Length)
            {
                Debug.LogError("Wrong number of arguments for " + command.method.Name + ". Usage: " + Usage(command));
                return false;
            }

            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i >= given)
                {
                    arguments[i] = parameters[i].DefaultValue;
                    continue;
                }

                string error;
                if (!TryParseArgument(tokens[i + 1], parameters[i].ParameterType, out arguments[i], out error))
                {
                    Debug.LogError("Bad argument '" + tokens[i + 1] + "' for parameter " + parameters[i].Name + " of " +
                                   command.method.Name + ": " + error + ". Usage: " + Usage(command));
                    return false;
                }
            }

            object result;
            try
            {
                result = command.method.Invoke(command.target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return false;
            }

            if (command.method.ReturnType != typeof(void))
            {
                Debug.Log(result);
            }

            return true;
        }

        internal static void PrintHelp()
        {
            foreach (Command command in commands.Values.OrderBy(c => c.method.Name, StringComparer.OrdinalIgnoreCase))
            {
                Debug.Log(Usage(command) + " - " + command.description);
            }
        }

        private static string Usage(Command command)
        {
            StringBuilder usage = new StringBuilder(command.method.Name);
            foreach (ParameterInfo parameter in command.method.GetParameters())
            {
                string text = TypeName(parameter.ParameterType) + " " + parameter.Name;
                if (parameter.HasDefaultValue)
                {
                    usage.Append(" [").Append(text).Append(" = ")
                        .Append(Convert.ToString(parameter.DefaultValue, CultureInfo.InvariantCulture)).Append(']');
                }
                else
                {
                    usage.Append(" <").Append(text).Append('>');
                }
            }

            return usage.ToString();
        }

        private static string TypeName(Type type)
        {
            if (type == typeof(string)) return "string";
            if (type == typeof(int)) return "int";
            if (type == typeof(float)) return "float";
            return type.Name;
        }

        private static List<string> Tokenize(string line)
        {
            List<string> tokens = new List<string>();
            StringBuilder current = new StringBuilder();
            bool inQuotes = false;
            bool hasToken = false;

            foreach (char c in line ?? string.Empty)
            {
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    hasToken = true;
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    if (hasToken) tokens.Add(current.ToString());
                    current.Clear();
                    hasToken = false;
                }
                else
                {
                    current.Append(c);
                    hasToken = true;
                }
            }

            if (hasToken) tokens.Add(current.ToString());
            return tokens;
        }

        private static bool TryParseArgument(string text, Type type, out object value, out string error)
        {
            value = null;
            error = null;

            if (type == typeof(string))
            {
                value = text;
                return true;
            }

            if (type.IsEnum)
            {
                string name = Enum.GetNames(type).FirstOrDefault(n => string.Equals(n, text, StringComparison.OrdinalIgnoreCase));
                if (name == null)
                {
                    error = "expected one of " + string.Join(", ", Enum.GetNames(type));
                    return false;
                }

                value = Enum.Parse(type, name);
                return true;
            }

            if (type == typeof(int))
            {
                int i;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) value = i;
            }
            else if (type == typeof(float))
            {
                float f;
                if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) value = f;
            }
            else
            {
                // Only string, enum, int and float parameters parse in this stub, so a bool
                // parameter is refused here, though the console itself accepts bool arguments.
                error = "parameters of type " + type.Name + " are not supported";
                return false;
            }

            if (value == null) error = "expected a " + TypeName(type);
            return value != null;
        }
    }
}
