// Stand-in for the built-in commands of Opencoding's in-game console (Opencoding.CommandHandlerSystem.Handlers).
namespace Opencoding.CommandHandlerSystem.Handlers
{
    public class BuiltInCommandHandlers
    {
        [CommandHandler(Description = "Lists every command with its parameters and description.")]
        public void Help()
        {
            CommandHandlers.PrintHelp();
        }
    }
}
